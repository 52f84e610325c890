/*
 * Shows a read-only summary of transferred tax data in a two-column grid and raises back or
 * continue events when the buttons are clicked. A caller passes a TransferReportData object to
 * SetTransferData. It first fills the body text placeholder with names, then appends rows in a
 * fixed order through helpers. The helpers format money amounts, split lists into one row per
 * entry and write "none" for missing values. List helpers label only the first row of a group, so
 * the rows after it read as continuations.
 */
namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    using System;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;
    using System.Windows.Forms;

    /// <summary>User control for showing transfer report.
    /// </summary>
    public partial class TransferReportDataUserControl : UserControl
    {
        #region Fields

        #region Public fields

        /// <summary>
        /// Raised by backButton_Click with this control as sender; TransferReportContinue is raised
        /// the same way by continueButton_Click.
        /// </summary>
        public event EventHandler TransferReportBack;
        public event EventHandler TransferReportContinue;

        #endregion

        #region Private fields

        private string myProductVariant = "";

        #endregion

        #endregion

        #region Construcotr

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferReportDataUserControl"/> class.
        /// </summary>
        public TransferReportDataUserControl()
        {
            InitializeComponent();
        }

        #endregion

        public void SetProductVariant(string variant)
        {
            this.myProductVariant = variant;
        }

        /// <summary>
        /// Adds one row. A non-null value is trimmed of whitespace and then of leading and trailing
        /// commas, then parsed as a double and shown as currency. For example, " 1234.5, " becomes
        /// "$1,234.50". Text that fails to parse or overflows is kept in its trimmed form, and null
        /// shows "none".
        /// </summary>
        private void SetValue(string item, string value)
        {
            int rowIndex = transferDataGridView.Rows.Add();
            transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
            string v;
            if (value != null)
            {
                char[] trim = new char[] { ',' };
                v = value.Trim().Trim(trim);
                try
                {
                    // double.Parse uses the current culture, so which group and decimal separators
                    // are accepted depends on the machine settings.
                    double d = double.Parse(v);
                    v = String.Format("{0,0:$#,##0.00}", d);
                }
                catch (FormatException)
                {
                    // Assume the value is textual and do nothing.
                }
                catch (OverflowException)
                {
                    // Assume the value is textual and do nothing.
                }
            }
            else
            {
                v = "none";
            }
            transferDataGridView.Rows[rowIndex].Cells["Value"].Value = v;
        }

        /// <summary>
        /// Adds one row with the value shown as given, or "none" when it is null.
        /// </summary>
        private void SetStringValue(string item, string value)
        {
            int rowIndex = transferDataGridView.Rows.Add();
            transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
            string v;
            if (value != null)
            {
                v = value;
            }
            else
            {
                v = "none";
            }
            transferDataGridView.Rows[rowIndex].Cells["Value"].Value = v;
        }

        /// <summary>
        /// Joins two parts with a space. If only value2 is non-null the result starts with a space,
        /// and "none" appears only when both parts yield an empty string.
        /// </summary>
        private void SetTwoValues(string item, string value1, string value2)
        {
            int rowIndex = transferDataGridView.Rows.Add();
            transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
            string v = "";
            if (value1 != null)
            {
                v = value1;
            }
            if (value2 != null)
            {
                v = v + " " + value2;
            }
            if (v.Length == 0)
            {
                v = "none";
            }
            transferDataGridView.Rows[rowIndex].Cells["Value"].Value = v;
        }

        /// <summary>
        /// Splits the value on separator and adds one row per non-empty trimmed entry; only the
        /// first row carries the item label. For example, "a; b;;c" with ';' gives rows a, b and c.
        /// If every entry is empty, no row is added at all, unlike the null case, which adds a
        /// "none" row.
        /// </summary>
        private void SetValueList(string item, string value, bool toLower, char separator)
        {
            if (value != null)
            {
                char[] trim = new char[] { separator };
                string v = value.Trim(trim);
                if (Map.Logger.Instance().IsDebugEnabled())
                    Map.Logger.Instance().Debug(String.Format("Setting value: {0} '{1}'", item, v));

                string[] split = v.Split(new char[] { separator });
                bool is_first = true;
                foreach (string s in split)
                {
                    string s2 = s.Trim().Trim(trim);
                    if (s2.Length > 0)
                    {
                        int rowIndex = transferDataGridView.Rows.Add();
                        if (is_first)
                        {
                            transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
                            is_first = false;
                        }
                        transferDataGridView.Rows[rowIndex].Cells["Value"].Value = (toLower) ? s2.ToLower() : s2;
                    }
                }
            }
            else
            {
                int rowIndex = transferDataGridView.Rows.Add();
                transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
                transferDataGridView.Rows[rowIndex].Cells["Value"].Value = "none";
            }
        }

        /// <summary>
        /// Reads the value as alternating name and amount entries separated by ';'. For example,
        /// "CA;120;NY;" is trimmed to "CA;120;NY" and split into three parts. That gives "CA -
        /// $120.00" and, because NY has no amount, "NY - $0.00".
        /// </summary>
        private void SetStateList(string item, string value)
        {
            if (value != null)
            {
                char[] trim = new char[] { ';' };
                string v = value.Trim(trim);
                if (Map.Logger.Instance().IsDebugEnabled())
                    Map.Logger.Instance().Debug(String.Format("Setting value: {0} '{1}'", item, v));

                string[] split = v.Split(new char[] { ';' });
                bool is_first = true;
                for (int i = 0; i < split.Length; i=i+2)
                {
                    string s1 = split[i].Trim().Trim(trim);
                    string s2 = "0.00";
                    if (i + 1 < split.Length)
                        s2 = split[i + 1].Trim().Trim(trim);

                    // Pairs with an empty name or empty amount are skipped, so they add no row.
                    if (s1.Length > 0 && s2.Length > 0)
                    {
                        try
                        {
                            double d = double.Parse(s2);
                            s2 = String.Format("{0,0:$#,##0.00}", d);
                        }
                        catch (FormatException)
                        {
                            // Assume the value is textual and do nothing.
                        }
                        catch (OverflowException)
                        {
                            // Assume the value is textual and do nothing.
                        }

                        int rowIndex = transferDataGridView.Rows.Add();
                        if (is_first)
                        {
                            transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
                            is_first = false;
                        }
                        transferDataGridView.Rows[rowIndex].Cells["Value"].Value = s1 + " - " + s2;
                    }
                }
            }
            else
            {
                int rowIndex = transferDataGridView.Rows.Add();
                transferDataGridView.Rows[rowIndex].Cells["Item"].Value = item;
                transferDataGridView.Rows[rowIndex].Cells["Value"].Value = "none";
            }
        }

        /// <summary>
        /// Shows the refund row only when the refund parses to a positive number; otherwise the
        /// balance due row is shown. An unparseable refund leaves d at 0 and so also falls to
        /// balance due. When federalRefund is null, neither row is added.
        /// </summary>
        private void SetFederalRefundOrBalanceDue(string federalRefund, string federalBalanceDue)
        {
            if (federalRefund != null)
            {
                double d = 0;
                try
                {
                    d = double.Parse(federalRefund);
                }
                catch (FormatException)
                {
                    // Assume the value is textual and do nothing.
                }
                catch (OverflowException)
                {
                    // Assume the value is textual and do nothing.
                }
                if (d > 0)
                {
                    SetValue("Federal refund:", federalRefund);
                }
                else
                {
                    SetValue("Federal balance due:", federalBalanceDue);
                }
            }
        }

        /// <summary>
        /// Builds a possessive name, e.g. "Ann and Bob's" or "Ann's". A spouse without a taxpayer
        /// name falls back to "your". The {0} placeholder in bodyText is replaced in place, so only
        /// the first call finds it to fill.
        /// </summary>
        private void SetBodyText(string taxpayer, string spouse)
        {
            string name = "";
            if (taxpayer != null && spouse != null)
            {
                name = taxpayer + " and " + spouse + "'s";
            }
            else if (taxpayer != null)
            {
                name = taxpayer + "'s";
            }
            else
            {
                name = "your";
            }
            string s = bodyText.Value as string;
            bodyText.Value = String.Format(s, name);
        }

        /// <summary>
        /// Rows are appended without clearing the grid, so calling this more than once repeats the
        /// rows.
        /// </summary>
        public void SetTransferData(Service.TaxDataModel.TransferReportData data)
        {
            SetBodyText(data.TaxPayerFirstName, data.SpouseFirstName);
            SetStringValue("Name:", data.TaxPayerFullName());
            if (data.HasSpouseName())
            {
                SetStringValue("Spouse's name:", data.SpouseFullName());
            }
            SetStringValue("Address: ", data.Address);
            // The empty label makes the city line read as a second line of the address.
            SetStringValue("", data.CityStateZip);
            if (data.FilingStatus != null)
            {
                // Lowercases FilingStatus on the caller's data object itself, not on a local copy.
                data.FilingStatus = data.FilingStatus.ToLower();
            }
            SetStringValue("Filing status:", data.FilingStatus);
            SetValueList("Dependents:", data.Dependents, false, ';');
            SetValueList("Forms from last year:", data.FormsEnteredOrImported, false, ',');
            SetValueList("Deductions:", data.DeductionsTaken, true, ',');
            SetValueList("Credits:", data.Credits, true, ',');
            SetFederalRefundOrBalanceDue(data.FederalRefund, data.FederalBalanceDue);
            SetStateList("State refund:", data.StateRefund);
            SetStateList("State balance due:", data.StateBalanceDue);
        }

        #region Event handlers
        /// <summary>
        /// Raises the event only when a handler is subscribed, since invoking a null delegate would
        /// throw.
        /// </summary>
        private void backButton_Click(object sender, EventArgs e)
        {
            if (TransferReportBack != null)
            {
                TransferReportBack(this, EventArgs.Empty);
            }
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            if (TransferReportContinue != null)
            {
                TransferReportContinue(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deselects the first selected cell whenever the selection changes, which keeps the
        /// read-only report from showing a highlighted cell.
        /// </summary>
        private void transferDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (transferDataGridView.SelectedCells.Count > 0)
                transferDataGridView.SelectedCells[0].Selected = false;
        }
        #endregion
    }
}
