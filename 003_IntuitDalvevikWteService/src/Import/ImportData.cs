namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// ImportData
    /// </summary>
    public class ImportData 
    {
        /// <summary>
        /// Stores Description
        /// </summary>
        private string myDescription;

        /// <summary>
        /// Stores Index
        /// </summary>
        private int myIndex;

        /// <summary>
        /// Stores Amount
        /// </summary>
        private string myAmount;

        /// <summary>
        /// Stores Value
        /// </summary>
        private string myValue;

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public string Description
        {
            // Description, Amount and Value are plain strings with no parsing, so Amount is never
            // checked as a number here.
            get { return myDescription; }
            set { myDescription = value; }
        }

        /// <summary>
        /// Gets or sets Index
        /// </summary>
        public int Index
        {
            // Index is stored as given; no uniqueness or range is enforced by this class.
            get { return myIndex; }
            set { myIndex = value; }
        }

        /// <summary>
        /// Gets or sets Amount
        /// </summary>
        public string Amount
        {
            get { return myAmount; }
            set { myAmount = value; }
        }

        /// <summary>
        /// Gets or sets Values
        /// </summary>
        public string Value
        {
            get { return myValue; }
            set { myValue = value; }
        }
    }
}
