/*
 * Plain holder of a payer's names and identifiers, with every property settable.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Used as read only Represention of a Payer
    /// </summary>
    public class TaxPayer
    {
        public string FirstName
        {
            get { return myFirstName; }
            set { myFirstName = value; }
        }
        /// <summary>
        /// First and last names start empty, while the business name and both IDs start null, so
        /// callers must check the latter for null.
        /// </summary>
        private string myFirstName=string.Empty;

        public string LastName
        {
            get { return myLastName; }
            set { myLastName = value; }
        }
        private string myLastName=string.Empty;

        public string BusinessName
        {
            get { return myBusinessName; }
            set { myBusinessName = value; }
        }
        private string myBusinessName;

        public string PrimaryId
        {
            get { return myPrimaryId; }
            set { myPrimaryId = value; }
        }
        private string myPrimaryId;

        public string SecondaryId
        {
            get { return mySecondaryId; }
            set { mySecondaryId = value; }
        }
        private string mySecondaryId;
    }
}
