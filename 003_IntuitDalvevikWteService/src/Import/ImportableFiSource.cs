namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// ImportableFiSource
    /// </summary>
    public class ImportableFiSource
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportableFiSource"/> class.
		/// </summary>
		public ImportableFiSource()
		{
		}

        /// <summary>
        /// Stores Description
        /// </summary>
        private string myDescription;

        /// <summary>
        /// Stores Key
        /// </summary>
        private string myKey;

        /// <summary>
        /// Stores Index
        /// </summary>
        private int myIndex;

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public string Description
        {
            // This type does not derive from ImportData, so it cannot be placed in an ImportData
            // collection such as ImportDetailsList.
            get { return myDescription; }
            set { myDescription = value; }
        }

        /// <summary>
        /// Gets or sets Key
        /// </summary>
        public string Key
        {
            // Key and Index are stored unchecked; duplicates across sources are not detected here.
            get { return myKey; }
            set { myKey = value; }
        }

        /// <summary>
        /// Gets or sets Index
        /// </summary>
        public int Index
        {
            get { return myIndex; }
            set { myIndex = value; }
        }
    }
}
