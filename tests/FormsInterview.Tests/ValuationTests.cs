/*
 * Checks that the donations step's valuation button runs the deduction valuation flow. A handler
 * registered on DeductionsValuationService plays the user's part: it opens the import dialog, adds
 * two catalogue items with quantities, records the category total and accepts. The test pushes the
 * button by its engine control id, registers null as the handler, and then checks the context
 * string, the total and the user data the service kept.
 */
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.DeductionValuation;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Xunit;

namespace FormsInterview.Tests
{
    public class ValuationTests : EngineFixture
    {
        [Fact]
        public void DonationsStepOpensTheValuationDialogWhichTotalsAndKeepsTheItems()
        {
            string context = null;
            double total = 0;
            // The handler runs during ButtonPush, which is why context and total are already set
            // when the asserts after the push run.
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(c =>
            {
                context = c.Context;
                using (DeductionsImportDialog dialog = new DeductionsImportDialog())
                {
                    dialog.Show();
                    dialog.Categories.SelectedIndex = 0;
                    Add(dialog, "Coat, adult", 2, 2);
                    Add(dialog, "Shoes, pair", 4, 3);
                    total = dialog.CategoryTotal;
                    // Worked: 40 × 2 + 12 × 3 = 116, shown in the dialog as currency in the
                    // current culture.
                    Assert.Equal("Total: " + 116.ToString("C"), dialog.Total.Text);
                    dialog.Accept();
                    // Returns true only if Accept set the dialog's result to OK.
                    return dialog.DialogResult == DialogResult.OK;
                }
            });
            InterviewPresenter presenter = new InterviewPresenter();
            presenter.StartEasyStep(EasyStepMode.Normal);
            presenter.Interview.JumpToEasyStep("EP_DEDUCTIONS.xml", "Donations");
            int valuation = Engine.Interview.Current.Controls.Single(c => c.Action == "Valuation").Id;
            presenter.Interview.ButtonPush(valuation, "");
            DeductionsValuationService.Instance.RegisterValuationRetrievalHandler(null);

            Assert.Equal("Invoked from TPS Interview", context);
            Assert.Equal(40 * 2 + 12 * 3, total);
            // The kept items must also sum to 116, which shows the accepted items were stored and
            // not just shown.
            Assert.Equal(116, DeductionsValuationService.Instance.GetUserData(1).Sum(d => d.Total));
        }

        /// <summary>Adds a catalogue item and types its quantity (grid column 2 high, 4 medium).</summary>
        private static void Add(DeductionsImportDialog dialog, string item, int column, int quantity)
        {
            // Single throws unless exactly one catalogue entry has that description.
            dialog.Items.SelectedItem = dialog.Items.Items.Cast<DeductionValuationData>().Single(d => d.Description == item);
            dialog.AddSelectedItem();
            // A grid that lets users add rows keeps an empty new row last, so Count - 2 is the
            // line AddSelectedItem just added.
            dialog.Details.Rows[dialog.Details.Rows.Count - 2].Cells[column].Value = quantity.ToString();
        }
    }
}
