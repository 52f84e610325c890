namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// The FiSearchList control
    /// </summary>
    public partial class FiSearchListBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The custom FiSearchList control constructor
        /// </summary>
        public FiSearchListBox()
        {
            this.InitializeComponent();
            myFiList = new SortedList<string, string>();
        }

        /// <summary>
        /// Gets or sets the myFiList
        /// </summary>
        public SortedList<string, string> FiList
        {
            get { return myFiList; }
            set { myFiList = value; }
        }

        /// <summary>
        /// Gets or sets the mySearchBox
        /// </summary>
        public TextBox SearchBox
        {
            get { return mySearchBox; }
            set { mySearchBox = value; }
        }

        /// <summary>
        /// Gets or sets the myFiListBox
        /// </summary>
        public ListBox FiListBox
        {
            get { return myFiListBox; }
            set { myFiListBox = value; }
        }

        /// <summary>
        /// Gets or sets the myListbox Fi Value
        /// </summary>
        public string SelectedFiValue
        {
            get { return mySelectedFi; }
            set { mySelectedFi = value; }
        }

        /// <summary>
        /// Gets or sets the myListbox fi name
        /// </summary>
        public string SelectedFiName
        {
            get { return mySelectedFiName; }
            set { mySelectedFiName = value; }
        }

        /// <summary>
        /// Method for populating the myFiList. The fi name is the Key and the fi id is the Value
        /// </summary>
        /// <param name="fiName">The Fi name</param>
        /// <param name="fiID">The Fi ID</param>
        public void AddFiInfo(string fiName, string fiID)
        {
            // Null or empty names are dropped. For a duplicate name the first id is kept and the
            // new one is ignored, so no exception is thrown.
            if (!string.IsNullOrEmpty(fiName) && !myFiList.ContainsKey(fiName))
            {
                myFiList.Add(fiName, fiID);
            }
        }

        /// <summary>
        /// Method for updating the FiListBox control
        /// </summary>
        /// <param name="selectedFI">The selected FI string</param>
        public void UpdateListBox(string selectedFI)
        {
            // The list is rebuilt from myFiList each time, in the SortedList's key order.
            myFiListBox.Items.Clear();

            foreach (KeyValuePair<string, string> goodKeyValuePair in myFiList)
            {
                string goodKey = goodKeyValuePair.Key;

                if (string.IsNullOrEmpty(goodKey))
                {
                    continue;
                }

                // An empty search shows every entry.
                if (string.IsNullOrEmpty(selectedFI))
                {
                    // with no search text, populate the list without looking for match
                    myFiListBox.Items.Add(goodKeyValuePair.Key);
                    continue;
                }

                // The match is a case-insensitive substring match. For example, "bank" matches
                // "First National Bank".
                string goodKeyLower = goodKey.ToLower();
                string selectedFiLower = selectedFI.ToLower();
                
                if (goodKeyLower.Contains(selectedFiLower))
                {
                    myFiListBox.Items.Add(goodKeyValuePair.Key);
                }
            }

            // if the fi was NOT found, add a "did not find" string to the listbox.
            if (myFiListBox.Items.Count == 0)
            {
                // The placeholder is not a key in myFiList. Setting SelectionMode to None stops it
                // from being selected as an institution.
                myFiListBox.Items.Add("No match found.");
                myFiListBox.SelectionMode = SelectionMode.None;
            }
            else
            {
                // Selection has to be turned back on here, because an earlier search with no match
                // may have set it to None.
                myFiListBox.SelectionMode = SelectionMode.One;
            }
        }

        /// <summary>
        /// Method for populating the FiListBox
        /// </summary>
        public void PopulateListBox()
        {
            // The labels stay empty until this method runs.
            mySearchBoxLabel.Text = "I'm looking for:";
            myListboxLabel.Text = "Select an item from below";
            myFiListBox.Items.Clear();    
                             
            foreach (KeyValuePair<string, string> goodKeyValuePair in myFiList)
            {
                if (!string.IsNullOrEmpty(goodKeyValuePair.Key))
                {
                    myFiListBox.Items.Add(goodKeyValuePair.Key);
                }
            }
        }           

        private void notFoundLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FiNotFound fiNotFound = new FiNotFound();
            fiNotFound.Show();
        }

        /// <summary>
        /// The typed text becomes the selected name, so free text the user types is reported as a
        /// name with no id.
        /// </summary>
        private void mySearchBox_TextChanged(object sender, EventArgs e)
        {
            this.mySelectedFiName = this.mySearchBox.Text;
            this.UpdateListBox(this.mySelectedFiName);
            // This runs after UpdateListBox, so the id is empty after every edit, even if
            // rebuilding the list changed the selection.
            this.mySelectedFi = string.Empty;
        }

        /// <summary>
        /// A selected item that is not a key in myFiList gives an empty id, while its text is still
        /// kept as the name.
        /// </summary>
        private void myFiListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (myFiListBox.SelectedItem == null)
                {
                    this.mySelectedFi = string.Empty;
                    return;
                }

                this.mySelectedFiName = myFiListBox.SelectedItem.ToString();

                if (string.IsNullOrEmpty(this.mySelectedFiName))
                {
                    this.mySelectedFi = string.Empty;
                }
                else if (myFiList.ContainsKey(this.mySelectedFiName))
                {
                    // The id is copied only for an exact key match.
                    this.mySelectedFi = myFiList[this.mySelectedFiName];
                }
                else
                {
                    this.mySelectedFi = string.Empty;
                }
            }
            catch (NullReferenceException)
            {
            }

        }

        private void FiSearchListBox_Load(object sender, EventArgs e)
        {
            mySearchBox.Focus();
        }
    }
}
