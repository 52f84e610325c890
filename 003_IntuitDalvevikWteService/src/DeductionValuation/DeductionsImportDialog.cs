/*
 * A dialog for building the list of donated goods per category. Choosing a category loads its rows
 * into the grid, either from this dialog's own cache or from the valuation service. Items come
 * from the category's children or from a catalogue search, and are added to the grid. Before
 * another category is shown, KeepGrid saves the grid's rows in myDetails by category id. On OK,
 * every cached category is written back through the service. The total is recomputed from the grid
 * whenever a cell changes or a row is removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    /// <summary>
    /// The deductions valuation dialog: pick a category of donated goods (or search the catalogue),
    /// add its items, say how many were in high and in medium condition, and see what they are
    /// worth. OK keeps each category's items in the return.
    /// </summary>
    public class DeductionsImportDialog : Form
    {
        private readonly DeductionsValuationService myService = DeductionsValuationService.Instance;
        /// <summary>
        /// The rows edited so far, by category id. Only categories shown in this dialog appear
        /// here.
        /// </summary>
        private readonly Dictionary<int, List<DeductionsUserData>> myDetails = new Dictionary<int, List<DeductionsUserData>>();
        private readonly Label myHeader = new Label { Dock = DockStyle.Top, Height = 40 };
        /// <summary>
        /// -1 means no category is shown yet. Until one is, nothing can be added and nothing is
        /// cached.
        /// </summary>
        private int myCategory = -1;

        public DeductionsImportDialog()
        {
            Text = "Donated goods";
            Width = 760;
            Height = 480;
            Categories = new ListBox { Dock = DockStyle.Left, Width = 150 };
            Items = new ListBox { Dock = DockStyle.Left, Width = 200 };
            Search = new TextBox { Dock = DockStyle.Top };
            Details = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
            foreach (string column in new[] { "Item", "High value", "High quantity", "Medium value", "Medium quantity" })
            {
                Details.Columns.Add(column, column);
            }
            Total = new Label { Dock = DockStyle.Bottom, Height = 24 };
            myHeader.Text = myService.GetHeaderText(null);

            // The top-level categories are the children of id 0.
            Categories.Items.AddRange(myService.GetChildren(0).Cast<object>().ToArray());
            Categories.SelectedIndexChanged += delegate { ShowCategory(); };
            Search.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    Items.Items.Clear();
                    // Pressing Enter replaces the item list with the search results, whatever
                    // category is shown.
                    Items.Items.AddRange(myService.Lookup(Search.Text).Cast<object>().ToArray());
                }
            };
            Items.DoubleClick += delegate { AddSelectedItem(); };
            Details.CellValueChanged += delegate { ShowTotal(); };
            Details.RowsRemoved += delegate { ShowTotal(); };

            Button add = new Button { Text = "Add >", Dock = DockStyle.Left, Width = 60 };
            add.Click += delegate { AddSelectedItem(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            ok.Click += delegate { Accept(); };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Panel catalogue = new Panel { Dock = DockStyle.Left, Width = 200 };
            catalogue.Controls.Add(Items);
            catalogue.Controls.Add(Search);
            Items.Dock = DockStyle.Fill;
            // WinForms docks controls in reverse order of addition. Details is added first so its
            // Fill takes the space left once the other docked controls are placed.
            Controls.Add(Details);
            Controls.Add(add);
            Controls.Add(catalogue);
            Controls.Add(Categories);
            Controls.Add(Total);
            Controls.Add(buttons);
            Controls.Add(myHeader);
            FormClosed += delegate { myService.Close(); };
        }

        public ListBox Categories { get; private set; }
        public ListBox Items { get; private set; }
        public TextBox Search { get; private set; }
        public DataGridView Details { get; private set; }
        public Label Total { get; private set; }

        /// <summary>The worth of the shown category's items (high and medium condition).</summary>
        public double CategoryTotal
        {
            // The sum is taken over the rows rebuilt from the grid's current cells, not over
            // cached or stored data.
            get { return RowsOfGrid().Sum(d => d.Total); }
        }

        /// <summary>Adds the catalogue item picked to the shown category, at its values.</summary>
        public void AddSelectedItem()
        {
            if (myCategory < 0 || !(Items.SelectedItem is DeductionValuationData))
            {
                return;
            }
            DeductionValuationData item = (DeductionValuationData)Items.SelectedItem;
            // Category entries in the item list are not added as rows.
            if (!item.IsCategory)
            {
                // A catalogue item starts with its values and empty quantities. Tag false marks it
                // as not custom.
                Details.Rows[Details.Rows.Add(item.Description, item.HighValue, string.Empty, item.MedValue, string.Empty)].Tag = false;
            }
        }

        /// <summary>Keeps the items of every category shown in this dialog in the return.</summary>
        public void Accept()
        {
            KeepGrid();
            // Each category's UpdateDetails call comes right after a GetUserData call for the same
            // id.
            foreach (KeyValuePair<int, List<DeductionsUserData>> category in myDetails)
            {
                myService.GetUserData(category.Key);
                myService.UpdateDetails(category.Value);
            }
            DialogResult = DialogResult.OK;
        }

        private void ShowCategory()
        {
            KeepGrid();
            DeductionValuationData category = (DeductionValuationData)Categories.SelectedItem;
            myCategory = category.Id;
            myHeader.Text = myService.GetHeaderText(category.Id.ToString(CultureInfo.InvariantCulture));
            Items.Items.Clear();
            Items.Items.AddRange(myService.GetChildren(category.Id).Cast<object>().ToArray());
            List<DeductionsUserData> rows;
            // Cached rows take precedence, so edits made before switching away survive a return to
            // that category.
            if (!myDetails.TryGetValue(myCategory, out rows))
            {
                rows = myService.GetUserData(myCategory).ToList();
            }
            Details.Rows.Clear();
            foreach (DeductionsUserData row in rows)
            {
                Details.Rows[Details.Rows.Add(row.Description, row.HighValue, row.HighQuantity, row.MedValue, row.MediumQuantity)].Tag = row.Custom;
            }
            ShowTotal();
        }

        /// <summary>Remembers the grid's rows as the shown category's items.</summary>
        private void KeepGrid()
        {
            if (myCategory >= 0)
            {
                // The cached list replaces the old one outright, so rows deleted in the grid are
                // gone from the cache too.
                myDetails[myCategory] = RowsOfGrid().ToList();
            }
        }

        /// <summary>The grid's rows; a row typed in rather than added from the catalogue is a custom item.</summary>
        private IEnumerable<DeductionsUserData> RowsOfGrid()
        {
            // The blank placeholder row that AllowUserToAddRows shows is skipped.
            return Details.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new DeductionsUserData
            {
                Description = Cell(r, 0),
                HighValue = Cell(r, 1),
                HighQuantity = Cell(r, 2),
                MedValue = Cell(r, 3),
                MediumQuantity = Cell(r, 4),
                Custom = !(r.Tag is bool) || (bool)r.Tag
            });
        }

        private static string Cell(DataGridViewRow row, int column)
        {
            // Convert.ToString turns an empty cell (null) into an empty string, so every field is
            // text.
            return Convert.ToString(row.Cells[column].Value, CultureInfo.CurrentCulture);
        }

        private void ShowTotal()
        {
            // "C" formats the total as currency in the user's culture.
            Total.Text = "Total: " + CategoryTotal.ToString("C", CultureInfo.CurrentCulture);
        }
    }
}
