using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using SoldaRix;
using Xunit;

namespace FormsInterview.Tests
{
    public class FormsTests : EngineFixture
    {
        [Fact]
        public void FormShowsTheReturnsValuesAndAnEditChangesTheReturnAndTheErrorList()
        {
            Set("1040", "FirstName", "Ann");
            TaxForms forms = new TaxForms(null);
            FormErrorPresenter errors = new FormErrorPresenter(forms);
            Assert.Equal(new[] { "LastName is required.", "SSN is required." }, errors.Errors.Select(e => e.Description));
            int refreshes = 0;
            forms.RefreshFormErrors += (s, e) => refreshes++;

            using (FormPopup popup = new FormPopup(new CoreFormsViewControlAccessor(), "1040", Field("1040", "SSN"), 0, "Form 1040"))
            {
                popup.Show();
                FormFieldsView view = popup.Controls.OfType<FormFieldsView>().Single();
                Assert.Equal("Ann", view.FieldBox(Field("1040", "FirstName"), 0).Text);
                view.FieldBox(Field("1040", "SSN"), 0).Text = "12";
                popup.ValidateChildren();
            }
            Assert.Equal("12", Value("1040", "SSN"));
            AppManager.Instance().DoIdle();
            Assert.Equal(1, refreshes);
            Assert.Equal(new[] { "LastName is required.", "SSN must have 9 digits." }, errors.Errors.Select(e => e.Description));

            // The next error after the first name's field is the last name; after the last one it goes round.
            List<FormsDisplayEventArgs> shown = new List<FormsDisplayEventArgs>();
            errors.ShowForm += (s, e) => shown.Add(e);
            errors.GotoNextFormError(new FormsDisplayEventArgs { FormCopyAddress = "1040", FieldIndex = Field("1040", "FirstName") });
            errors.GotoNextFormError(new FormsDisplayEventArgs { FormCopyAddress = "1040", FieldIndex = Field("1040", "SSN") });
            Assert.Equal(new[] { Field("1040", "LastName"), Field("1040", "LastName") }, shown.Select(e => e.FieldIndex));
            Assert.Equal("1040", shown[0].FormCopyAddress);
        }

        [Fact]
        public void TaxSummaryAndHistoryReadTheReturn()
        {
            Set("1040", "FirstName", "Ann");
            Set("1040", "LastName", "Lee");
            Set("1040", "Wages", "50000");
            Set("1040", "Interest", "125.50");
            Set("1040", "Withholding", "6000");
            Set("TaxHistory", "Name", "Ann Lee");
            Return.SetValue("TaxHistory", TaxHistoryYear.RefundField, 4, "812");
            Return.SetValue("TaxHistory", TaxHistoryYear.FilingStatusField, 4, "Single");

            TaxForms forms = new TaxForms(null);
            TaxSummaryData summary = forms.TaxSummary;
            Assert.Equal("Ann Lee", summary.Name);
            Assert.Equal(50125.5, summary.TotalIncome);
            Assert.Equal(6000, summary.TotalPayments);

            TaxHistoryYear year2008 = forms.TaxHistory.GetTaxYear("2008");
            Assert.Equal(812, year2008.Refund);
            Assert.Equal("Single", year2008.FilingStatus);
            using (TaxHistoryForm window = new TaxHistoryForm(forms, null))
            {
                ListViewItem refund = window.Values.Items.Cast<ListViewItem>().Single(i => i.Text == "Refund");
                Assert.Equal("812", refund.SubItems[4].Text);
            }
        }

        [Fact]
        public void ItemizedFieldTotalsTheLinesOfItsStatement()
        {
            // As 004's forms controller asks for the itemization of a field a form view raised.
            Assert.Null(TaxDataModelService.Instance.CreateItemization(new ItemizationDisplayEventArgs { FormAddress = "1040", FieldIndex = Field("1040", "Wages") }));
            ItemizationDisplayEventArgs statement = TaxDataModelService.Instance.CreateItemization(new ItemizationDisplayEventArgs { FormAddress = "1040", FieldIndex = Field("1040", "Deductions") });
            Assert.Equal("DedStmt", statement.FormAddress);

            BrataNix.TpsFormInteractionModel model = new BrataNix.TpsFormInteractionModel();
            model.PushFinalValue("DedStmt", Field("DedStmt", "Amount"), 0, "1200");
            model.InsertTableRow("DedStmt", 0, -1);
            model.PushFinalValue("DedStmt", Field("DedStmt", "Amount"), 1, "350.50");
            Assert.Equal("1550.50", Value("1040", "Deductions"));
            model.DeleteTableRow("DedStmt", 0, 0);
            Assert.Equal(350.50m, Return.Total("deduction"));
        }
    }
}
