namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The FiSearch control
    /// </summary>
    public partial class FiSearchBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Constructor for the FiSearch control
        /// </summary>
        public FiSearchBox()
        {
            // myFiList is created before InitializeComponent, so the list exists as soon as the
            // control does.
            myFiList = new SortedList<string, string>();
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the FiNameLink linklabel
        /// </summary>
        public LinkLabel FiNameLink
        {
            get { return myFiNameLink; }
            set { myFiNameLink = value; }
        }

        /// <summary>
        /// Gets or sets the searchbox
        /// </summary>
        public TextBox SearchBox
        {
            get { return mySearchBox; }
            set { mySearchBox = value; }
        }

        /// <summary>
        /// Gets or sets the name of an FI that was not found
        /// </summary>
        public string NotFoundFIName
        {
            get { return this.myNotFoundFIString; }
            set { this.myNotFoundFIString = value; }
        }

        /// <summary>
        /// Gets or sets the NotFoundLabel 
        /// </summary>
        public Label NotFoundLabel
        {
            get { return myNotFoundLabel; }
            set { myNotFoundLabel = value; }
        }

        /// <summary>
        /// Method for populating the FiSearchList with the Fi info Dictionary. The fi name is the Key and the fi id is the Value
        /// </summary>
        /// <param name="fiName">The Fi name</param>
        /// <param name="fiID">The Fi ID</param>
        public void AddFiInfo(string fiName, string fiID)
        {
            // SortedList.Add throws ArgumentException for a name that is already present. Null or
            // empty names are skipped.
            if (!string.IsNullOrEmpty(fiName))
            {
                myFiList.Add(fiName, fiID);
            }
        }

        /// <summary>
        /// Method for getting the FiListBox Key-Name
        /// </summary>
        /// <returns>Returns the FI id if the entered name matches exactly, otherwise an empty string</returns>
        public string GetFiKey()
        {
            string entryName = this.mySearchBox.Text;
            // The message is cleared on every call, so it only reflects the latest entry.
            this.NotFoundLabel.Text = string.Empty;

            // if nothing entered, return nothing
            if (string.IsNullOrEmpty(entryName))
            {
                return string.Empty;
            }

            // check for an exact match for the fi name.
            if (myFiList.ContainsKey(entryName))
            {
                return myFiList[entryName];
            }

            // if an fi name begins with the entered string, return nothing without the not found message.
            foreach (KeyValuePair<string, string> goodKeyValuePair in myFiList)
            {
                string goodKey = goodKeyValuePair.Key;
                // The prefix test ignores case. With "First Bank" in the list, "first" returns
                // empty with no message, while "Zeta" sets the not-found text.
                if (goodKey.StartsWith(entryName, StringComparison.OrdinalIgnoreCase))
                {
                    string goodValue = string.Empty;
                    return goodValue;
                }
            }

            this.NotFoundLabel.Text = "No match found.";
            return string.Empty;
        }

        /// <summary>
        /// Method for populating the search box
        /// </summary>
        public void PopulateSearchBox()
        {
            // A new collection is built on each call, so calling again replaces the previous
            // suggestions rather than adding to them.
            this.myKeywordCollection = new AutoCompleteStringCollection();
            foreach (KeyValuePair<string, string> goodKeyValuePair in myFiList)
            {
                if (!string.IsNullOrEmpty(goodKeyValuePair.Key))
                {
                    this.myKeywordCollection.Add(goodKeyValuePair.Key);
                }
            }

            this.mySearchBox.AutoCompleteCustomSource = this.myKeywordCollection;
            // Suggest mode shows a drop-down of matches without auto-completing the text in the
            // box.
            this.mySearchBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.mySearchBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }

        /// <summary>
        /// Method for displaying the not found string
        /// </summary>
        /// <returns>Returns the not found string</returns>
        public string GetNotFoundFiName()
        {
            // The dialog is modal and owned by this control.
            FiNotFound fiNotFound = new FiNotFound();
            fiNotFound.ShowDialog(this);
            fiNotFound.Dispose();
            
            return fiNotFound.FiName.Text;
        }
    }
}
