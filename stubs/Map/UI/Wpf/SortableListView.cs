// Stand-in for the outside framework's sortable list (…Dalvevik.Map.UI.Wpf.SortableListView): a
// ListView whose GridView column headers sort the items by the column's bound property, a second
// click reversing the order.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class SortableListView : ListView
    {
        private string mySortProperty;
        private ListSortDirection myDirection;

        public SortableListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnHeaderClick));
        }

        private void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            Binding binding = header == null || header.Column == null ? null : header.Column.DisplayMemberBinding as Binding;
            if (binding == null || binding.Path == null)
            {
                return;
            }
            string property = binding.Path.Path;
            myDirection = (property == mySortProperty && myDirection == ListSortDirection.Ascending)
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            mySortProperty = property;
            Items.SortDescriptions.Clear();
            Items.SortDescriptions.Add(new SortDescription(property, myDirection));
        }
    }
}
