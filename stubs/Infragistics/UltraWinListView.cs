// Stand-in for Infragistics.Win.UltraWinListView (list view with a main column and sub-item
// columns), on the WinForms ListView in details view.
namespace Infragistics.Win.UltraWinListView
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// This stub's style has only List and Details, and any value other than Details is shown as a
    /// WinForms list, unlike Infragistics, whose UltraListViewStyle also has Icons, Tiles and
    /// Thumbnails.
    /// </summary>
    public enum UltraListViewStyle
    {
        List,
        Details
    }

    public class UltraListView : ListView, ISupportInitialize
    {
        private readonly UltraListViewMainColumn mainColumn;
        private readonly UltraListViewSubItemColumnsCollection subItemColumns;

        public UltraListView()
        {
            base.View = System.Windows.Forms.View.Details;
            mainColumn = new UltraListViewMainColumn(Columns.Add(string.Empty, 150));
            subItemColumns = new UltraListViewSubItemColumnsCollection(this);
        }

        public UltraListViewMainColumn MainColumn
        {
            get { return mainColumn; }
        }

        public UltraListViewSubItemColumnsCollection SubItemColumns
        {
            get { return subItemColumns; }
        }

        public new UltraListViewStyle View
        {
            get { return base.View == System.Windows.Forms.View.Details ? UltraListViewStyle.Details : UltraListViewStyle.List; }
            set { base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : System.Windows.Forms.View.List; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// The first column, which shows the items' text.
    /// </summary>
    public class UltraListViewMainColumn
    {
        private readonly ColumnHeader header;

        internal UltraListViewMainColumn(ColumnHeader header)
        {
            this.header = header;
        }

        public string Text
        {
            get { return header.Text; }
            set { header.Text = value; }
        }
    }

    public class UltraListViewSubItemColumn
    {
        public UltraListViewSubItemColumn(string key)
        {
            Key = key;
            Width = 100;
        }

        public string Key { get; set; }

        public string Text { get; set; }

        public int Width { get; set; }
    }

    public class UltraListViewSubItemColumnsCollection
    {
        private readonly UltraListView owner;

        internal UltraListViewSubItemColumnsCollection(UltraListView owner)
        {
            this.owner = owner;
        }

        public void AddRange(UltraListViewSubItemColumn[] columns)
        {
            foreach (UltraListViewSubItemColumn column in columns)
            {
                owner.Columns.Add(column.Key, column.Text, column.Width);
            }
        }
    }

    /// <summary>
    /// An item: its key is the main column's text, the values fill the sub-item columns.
    /// </summary>
    public class UltraListViewItem : ListViewItem
    {
        public UltraListViewItem(string key, object[] subItemValues)
            : base(key)
        {
            Name = key;
            foreach (object value in subItemValues)
            {
                SubItems.Add(value == null ? string.Empty : value.ToString());
            }
        }
    }
}
