using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The tax history window: the history record's values of the five years side by side. The
    /// history is read-only here, so the form view accessor is not needed.
    /// </summary>
    public class TaxHistoryForm : Form
    {
        public TaxHistoryForm(IForms forms, IFormsViewControlAccessor formsViewAccessor)
        {
            TaxHistoryData history = forms.TaxHistory;
            List<TaxHistoryYear> years = Enumerable.Range(1, 5).Select(year => history.GetTaxYear(year)).ToList();
            Text = "Tax history" + (string.IsNullOrEmpty(history.Name) ? string.Empty : " - " + history.Name);
            Width = 720;
            Height = 560;
            Values = SummaryList.Create(new[] { "Item" }.Concat(years.Select(y => y.TaxYear)).ToArray());
            foreach (PropertyInfo property in typeof(TaxHistoryYear).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name != "TaxYear"))
            {
                Values.Items.Add(new ListViewItem(new[] { SummaryList.Caption(property.Name) }.Concat(years.Select(y => SummaryList.Format(property.GetValue(y, null)))).ToArray()));
            }
            Controls.Add(Values);
        }

        public ListView Values { get; private set; }
    }
}
