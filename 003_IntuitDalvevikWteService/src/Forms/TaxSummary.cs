/*
 * Shows a data record as a two-column details list, one property per row. TaxSummary reads every
 * public property of TaxSummaryData by reflection and adds one row for each. It passes the
 * property name through SummaryList.Caption for the first column and the value through
 * SummaryList.Format for the second. SummaryList is shared with the history window, so a change to
 * its widths or formats affects both windows.
 */
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The tax summary window: each value of the summary record on its own line.
    /// </summary>
    public class TaxSummary : Form
    {
        public TaxSummary(TaxSummaryData taxSummaryData)
        {
            Text = "Tax summary";
            Width = 420;
            Height = 520;
            Values = SummaryList.Create("Item", "Amount");
            // Rows follow the order in which reflection returns the properties, not an order set
            // here.
            foreach (PropertyInfo property in typeof(TaxSummaryData).GetProperties())
            {
                Values.Items.Add(new ListViewItem(new[] { SummaryList.Caption(property.Name), SummaryList.Format(property.GetValue(taxSummaryData, null)) }));
            }
            Controls.Add(Values);
        }

        public ListView Values { get; private set; }
    }

    /// <summary>
    /// The list the summary and history windows show their records in.
    /// </summary>
    internal static class SummaryList
    {
        internal static ListView Create(params string[] columns)
        {
            ListView list = new ListView();
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.FullRowSelect = true;
            foreach (string column in columns)
            {
                // The first heading gets a 180-pixel column and the rest get 100; a later heading
                // equal to the first also gets 180.
                list.Columns.Add(column, column == columns[0] ? 180 : 100);
            }
            return list;
        }

        /// <summary>"AdjustedGrossIncome" → "Adjusted Gross Income".</summary>
        internal static string Caption(string name)
        {
            // A space goes before each capital that follows a word character, so "TaxYear" becomes
            // "Tax Year" and "AGI" becomes "A G I".
            return Regex.Replace(name, "\\B([A-Z])", " $1");
        }

        internal static string Format(object value)
        {
            // A double is grouped with up to two decimals in the current culture (1234.567 gives
            // "1,234.57" in en-US); null gives an empty string.
            return value is double ? ((double)value).ToString("#,##0.##", CultureInfo.CurrentCulture) : (string)value ?? string.Empty;
        }
    }
}
