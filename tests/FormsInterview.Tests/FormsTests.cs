/*
 * Tests the forms side against the fresh return that EngineFixture builds: field views and popups
 * that read and write return values, the error presenter that lists form errors and moves between
 * them, linked-form and itemization requests that the engine routes back through TaxForms events,
 * zoom through the event mediator, and the tax summary and history readers. Each test seeds values
 * with Set and builds the forms-side objects. It drives them the way a menu or view would and
 * checks both the UI objects and the return through Value or Return. Events such as ShowForm,
 * DisplayForm and DisplayItemization are gathered into lists so the test can assert what would
 * have been shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using SoldaRix;
using Xunit;

namespace FormsInterview.Tests
{
    /// <summary>
    /// Derives from EngineFixture, so xUnit's new class instance for each test gives that test its
    /// own engine, data folder and new return.
    /// </summary>
    public class FormsTests : EngineFixture
    {
        [Fact]
        public void FormShowsTheReturnsValuesAndAnEditChangesTheReturnAndTheErrorList()
        {
            // Only the first name is set, so LastName and SSN are missing and the presenter's
            // first list holds exactly those two required-field errors.
            Set("1040", "FirstName", "Ann");
            TaxForms forms = new TaxForms(null);
            FormErrorPresenter errors = new FormErrorPresenter(forms);
            Assert.Equal(new[] { "LastName is required.", "SSN is required." }, errors.Errors.Select(e => e.Description));
            int refreshes = 0;
            // Counts RefreshFormErrors raises so the test can check that the edit led to exactly
            // one refresh once idle processing has run.
            forms.RefreshFormErrors += (s, e) => refreshes++;

            // The popup opens the 1040 with SSN as its target field at element 0, and it is
            // disposed at the end of the using block.
            using (FormPopup popup = new FormPopup(new CoreFormsViewControlAccessor(), "1040", Field("1040", "SSN"), 0, "Form 1040"))
            {
                popup.Show();
                FormFieldsView view = popup.Controls.OfType<FormFieldsView>().Single();
                Assert.Equal("Ann", view.FieldBox(Field("1040", "FirstName"), 0).Text);
                view.FieldBox(Field("1040", "SSN"), 0).Text = "12";
                // ValidateChildren runs validation on the popup's controls, as leaving the field
                // would, before the popup is disposed; the assertion after the block expects the
                // typed value to be in the return by then.
                popup.ValidateChildren();
            }
            Assert.Equal("12", Value("1040", "SSN"));
            // The refresh count and the changed SSN error ("12" has two digits, not nine) are
            // checked only after the manager's idle processing has run.
            AppManager.Instance().DoIdle();
            Assert.Equal(1, refreshes);
            Assert.Equal(new[] { "LastName is required.", "SSN must have 9 digits." }, errors.Errors.Select(e => e.Description));

            // The next error after the first name's field is the last name; after the last one it goes round.
            List<FormsDisplayEventArgs> shown = new List<FormsDisplayEventArgs>();
            errors.ShowForm += (s, e) => shown.Add(e);
            // The current position is passed in as a FormsDisplayEventArgs and the presenter
            // answers through ShowForm, not a return value, so the two answers land in shown in
            // call order.
            errors.GotoNextFormError(new FormsDisplayEventArgs { FormCopyAddress = "1040", FieldIndex = Field("1040", "FirstName") });
            errors.GotoNextFormError(new FormsDisplayEventArgs { FormCopyAddress = "1040", FieldIndex = Field("1040", "SSN") });
            Assert.Equal(new[] { Field("1040", "LastName"), Field("1040", "LastName") }, shown.Select(e => e.FieldIndex));
            Assert.Equal("1040", shown[0].FormCopyAddress);
        }

        // The form view of forms mode (003 WpfFormView) and 004's controller are WPF: the tests
        // below go through the headless parts that its Forms menu, zoom and itemization take.

        [Fact]
        public void FindNextErrorMovesTheFormViewToTheFieldInError()
        {
            // The view raises the next error after its focused field; the controller shows the
            // presenter's answer in that view.
            Set("1040", "FirstName", "Ann");
            FormErrorPresenter errors = new FormErrorPresenter(new TaxForms(null));
            // The view is placed in a shown window before ShowForm so it is live when ActiveField
            // is read back.
            using (Form window = new Form())
            using (FormFieldsView view = new FormFieldsView(Ioc.TryResolve<IFormInteractionModel>()))
            {
                window.Controls.Add(view);
                window.Show();
                view.ShowForm("1040", Field("1040", "FirstName"), 0);
                errors.ShowForm += (s, e) => view.ShowForm(e.FormCopyAddress, e.FieldIndex, e.ElementIndex);
                // The assertion passes only if the ShowForm handler moved the view's active field
                // from FirstName to LastName.
                errors.GotoNextFormError(new FormsDisplayEventArgs { FormCopyAddress = view.FormAddress, FieldIndex = view.ActiveField.FieldIndex });
                Assert.Equal(Field("1040", "LastName"), view.ActiveField.FieldIndex);
            }
        }

        [Fact]
        public void LinkFieldOnALinkedFieldOpensTheLinkedForm()
        {
            // The view answers Link Field from the field's context; the controller creates the
            // linked copy, which the engine asks the forms side to show.
            TaxDataModelService service = TaxDataModelService.Instance;
            // Opens a runtime and a tax return project from the given group template on the
            // TaxDataModelService singleton, which the link and the field contexts below work
            // against.
            service.ActiveRuntime = service.CreateRuntime(new CreateRuntimeContext(true));
            CreateTaxReturnProjectContext created = new CreateTaxReturnProjectContext(service.ActiveRuntime.Id);
            created.GroupTemplateId = "S2009US1040PER";
            service.ActiveTaxReturnProject = service.CreateTaxReturnProject(created);
            IFormInteractionModel model = Ioc.TryResolve<IFormInteractionModel>();
            // Interest carries no dynamic link template, so the link rests on Wages, whose context
            // supplies one.
            Assert.Null(model.GetFieldContext("1040", Field("1040", "Interest"), 0).DynamicLinkFormTemplateAddress);
            FormsDisplayFieldContext wages = model.GetFieldContext("1040", Field("1040", "Wages"), 0);
            List<FormsDisplayEventArgs> shown = new List<FormsDisplayEventArgs>();
            // Only the handler is kept, not the TaxForms instance; the final assertion expects the
            // engine's show request to arrive through it.
            new TaxForms(null).DisplayForm += (s, e) => shown.Add(e);

            CreateContainerCopyContext link = new CreateContainerCopyContext(service.ActiveTaxReturnProject);
            link.ContainerTemplateId = wages.DynamicLinkFormTemplateAddress;
            // The dynamic link address ties the new copy to the Wages field of the 1040;
            // Assert.Single then requires exactly one DisplayForm raise, for the W2 copy.
            link.DynamicLinkAddress = new ValueAddress { CopyAddress = "1040", FieldIndex = wages.FieldIndex };
            service.CreateContainerCopy(link);
            Assert.Equal("W2", Assert.Single(shown).FormCopyAddress);
        }

        [Fact]
        public void ZoomRequestChangesTheFormViewsZoom()
        {
            using (FormFieldsView view = new FormFieldsView(Ioc.TryResolve<IFormInteractionModel>()))
            {
                view.ShowForm("1040", 0, 0);
                // The first field box's width at the starting zoom is the baseline for both checks
                // below.
                int width = view.FieldBox(0, 0).Width;
                // As the View menu's Zoom In and Zoom Reset publish it.
                ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, new ZoomEventArgs(ZoomEventArgs.In));
                // Zoom In must take the level to 1.1, compared to 3 decimal places, and widen the
                // box; Reset must bring the width back to exactly the baseline.
                Assert.Equal(1.1, view.ZoomLevel, 3);
                Assert.True(view.FieldBox(0, 0).Width > width);
                ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, new ZoomEventArgs(ZoomEventArgs.Reset));
                Assert.Equal(width, view.FieldBox(0, 0).Width);
            }
        }

        [Fact]
        public void ItemizationOfAnItemizedFieldOpensThroughTheEngineSide()
        {
            // The deductions step asks the engine for the statement of the itemized deductions;
            // the engine asks the forms side to show it (the controller's itemization window).
            List<ItemizationDisplayEventArgs> shown = new List<ItemizationDisplayEventArgs>();
            new TaxForms(null).DisplayItemization += (s, e) => shown.Add(e);
            InterviewPresenter presenter = new InterviewPresenter();
            presenter.StartEasyStep(EasyStepMode.Normal);
            presenter.Interview.JumpToEasyStep("EP_DEDUCTIONS.xml", "Donations");
            // Finds the control on the engine's current screen whose Action is the itemize action
            // for the 1040 Deductions field and pushes it by id; Single throws if the screen has
            // none or more than one.
            presenter.Interview.ButtonPush(Engine.Interview.Current.Controls.Single(c => c.Action == "Itemize:1040.Deductions").Id, "");
            Assert.Equal("DedStmt", Assert.Single(shown).FormAddress);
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
            // Element index 4 of the TaxHistory refund and filing-status fields is what
            // GetTaxYear("2008") reads back, and the same index selects the Refund row's sub-item
            // in the window below.
            Return.SetValue("TaxHistory", TaxHistoryYear.RefundField, 4, "812");
            Return.SetValue("TaxHistory", TaxHistoryYear.FilingStatusField, 4, "Single");

            TaxForms forms = new TaxForms(null);
            TaxSummaryData summary = forms.TaxSummary;
            Assert.Equal("Ann Lee", summary.Name);
            // Worked: wages 50000 plus interest 125.50 gives 50125.5; payments come from the 6000
            // of withholding.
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
            // Worked: 1200 in row 0 plus 350.50 in the inserted row 1 gives 1550.50 in the 1040
            // Deductions field.
            Assert.Equal("1550.50", Value("1040", "Deductions"));
            model.DeleteTableRow("DedStmt", 0, 0);
            // The expected total of 350.50 is the second line alone, so the DeleteTableRow call
            // must remove the 1200 line.
            Assert.Equal(350.50m, Return.Total("deduction"));
        }
    }
}
