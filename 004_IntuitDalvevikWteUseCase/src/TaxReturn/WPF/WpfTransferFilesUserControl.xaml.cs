/*
 * Fills a WPF list view with tax return entries read from a TransferFilesViewModel in the
 * DataContext, and lets the user sort it by clicking column headers. When the control loads, a new
 * observable collection is bound as the list's ItemsSource and then filled, and the first entry is
 * passed back to the view model as the default selection. A header click picks a sort direction,
 * maps the header text to a property name and applies a single sort to the collection's default
 * view. The last clicked header and direction are kept in fields so the next click can flip the
 * direction and the arrow can move between headers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Linq;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    /// <summary>
    /// Interaction logic for WpfTransferFilesUserControl.xaml
    /// </summary>
    public partial class WpfTransferFilesUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Remembered between clicks: clicking the same header again flips the direction, while
        /// clicking a different header starts at Ascending.
        /// </summary>
        private GridViewColumnHeader myLastHeaderClicked;
        private ListSortDirection myLastDirection;

        private ObservableCollection<TaxReturnFilterInfo> myTaxFileCollection;

        /// <summary>
        /// These display strings must match the header text exactly, because the click handler
        /// compares them to choose the property name to sort by.
        /// </summary>
        private string myDisplayHeaderFileName = "File Name";
        private string myDisplayHeaderDate = "Last Modified";

        /// <summary>
        /// Property names of TaxReturnFilterInfo, which SortDescription looks up by name.
        /// </summary>
        private string myPropertyHeaderFileName = "FileName";
        private string myPropertyHeaderDate = "ModifiedDate";

        public WpfTransferFilesUserControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(WpfTransferFilesUserControl_Loaded); 
        }

        private void WpfTransferFilesUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded event creates and binds a new, empty collection, so entries are not
            // added twice if the event is raised again.
            TaxFileCollection = new ObservableCollection<TaxReturnFilterInfo>();
            TransferListView.ItemsSource = TaxFileCollection;
            PopulateTransferableReturnsList();           
        }

        private void PopulateTransferableReturnsList()
        {
            // If the DataContext is not a TransferFilesViewModel, the list is left empty and no
            // default selection is made.
            TransferFilesViewModel transferFilesViewModel = DataContext as TransferFilesViewModel;
            if (transferFilesViewModel != null)
            {
                if (transferFilesViewModel.ReturnInfo.Count > 0)
                {
                    foreach (ReturnInfo fileInfo in transferFilesViewModel.ReturnInfo)
                    {
                        // The return's DisplayName becomes the shown and sortable FileName, and
                        // its FileName is kept as FullFileName.
                        TaxFileCollection.Add(new TaxReturnFilterInfo(fileInfo.DisplayName,
                                                            fileInfo.ModDate, fileInfo.FileName));
                    }

                    //by default make the first item in the list as transfer file
                    transferFilesViewModel.UserSelectedTransferFileFromGridView = TaxFileCollection.First<TaxReturnFilterInfo>();                   
                }
                else
                {
                    // A placeholder row with empty date and path is shown instead, and no default
                    // selection is set in this case.
                    TaxFileCollection.Add(new TaxReturnFilterInfo("No Files Found", "", ""));
                }
            }
        }

        /// <summary>
        /// Sorts the grid view based on column headers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked =
                  e.OriginalSource as GridViewColumnHeader;
            ListSortDirection direction;

            // The Padding header is the filler area to the right of the last column and has no
            // column to sort, so its clicks are ignored.
            if (headerClicked != null &&
                headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                if (headerClicked != myLastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (myLastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }

                string headerString = headerClicked.Column.Header as string;
                
                // For example, clicking "Last Modified" sorts by "ModifiedDate", which holds a
                // string, so dates are ordered as text; any other header text is passed to Sort
                // unchanged.
                if (headerString.Equals(myDisplayHeaderFileName))
                {
                    headerString = myPropertyHeaderFileName;
                }
                else if (headerString.Equals(myDisplayHeaderDate))
                {
                    headerString = myPropertyHeaderDate;
                }

                Sort(headerString, direction);

                // The arrow templates are looked up in this control's Resources by key; the cast
                // yields null if a key holds something other than a DataTemplate.
                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate =
                        Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate =
                        Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Remove arrow from previously sorted header 
                if (myLastHeaderClicked != null && myLastHeaderClicked != headerClicked)
                {
                    // Setting the template to null returns the previous header to its default
                    // look, so only one column shows an arrow.
                    myLastHeaderClicked.Column.HeaderTemplate = null;
                }


                myLastHeaderClicked = headerClicked;
                myLastDirection = direction;
            }
        }

        /// <summary>
        /// Sorts the grid view based on header column clicked
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="direction"></param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // The sort is applied to the default view over the collection, so the order of
            // TaxFileCollection itself never changes.
            ICollectionView dataView =
              CollectionViewSource.GetDefaultView(TransferListView.ItemsSource);

            // Clearing first keeps exactly one sort key, so a new column replaces the old sort
            // instead of becoming a secondary key.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        #region Properties

        public ObservableCollection<TaxReturnFilterInfo> TaxFileCollection
        {
            get { return myTaxFileCollection; }
            set { myTaxFileCollection = value; }
        }

        #endregion
    }

    /// <summary>
    /// Class to store tax return file attributes
    /// </summary>
    public class TaxReturnFilterInfo
    {
        /// <summary>
        /// A plain data holder without change notification, so property changes made after the list
        /// is bound are not shown on screen.
        /// </summary>
        private string myFileName;
        private string myModifiedDate;
        private string myFullFileName;

        public string FileName
        {
            get { return myFileName; }
            set { myFileName = value; }
        }

        public string ModifiedDate
        {
            get { return myModifiedDate; }
            set { myModifiedDate = value; }
        }

        public string FullFileName
        {
            get { return myFullFileName; }
            set { myFullFileName = value; }
        }

        public TaxReturnFilterInfo(string filename, string date, string fullFileName)
        {
            myFileName = filename;
            myModifiedDate = date;
            myFullFileName = fullFileName;
        }
    }
}
