/*
 * Drives the tax-data model, authentication, print, filing, transfer and group-copy services over
 * a TaxEngine EngineApp rooted in a unique temporary folder. xUnit builds a new class instance for
 * each test, so the constructor gives every test its own engine, registered services and active
 * runtime, and Dispose closes the engine and deletes the folder. The helpers wrap the service
 * contexts: NewReturn creates and activates a project, SetValues and MainValue write and read the
 * first form of the engine's active return, Save and Open persist and reopen, and ShowModal
 * answers a dialog from a timer while the dialog's modal loop runs. Parallel runs are switched off
 * for the assembly because the services are reached through shared Instance properties and
 * EngineApp.Current is a single static value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.ServiceManagerInterop;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using TaxEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaxData.Tests
{
    /// <summary>
    /// The tax-data, password, print, filing and transfer services as folder 004's controllers
    /// call them, over a fresh engine in a temporary folder.
    /// </summary>
    public class TaxDataTests : IDisposable
    {
        /// <summary>
        /// A new path for each test instance, so no test sees another test's files.
        /// </summary>
        private readonly string myFolder = Path.Combine(Path.GetTempPath(), "taxdata-tests-" + Guid.NewGuid().ToString("N"));
        private readonly EngineApp myEngine;
        /// <summary>
        /// A shared instance: its ActiveRuntime and ActiveTaxReturnProject persist between tests,
        /// which is why the constructor assigns a fresh runtime.
        /// </summary>
        private readonly TaxDataModelService myService = TaxDataModelService.Instance;

        public TaxDataTests()
        {
            // The engine becomes current before the services are registered and the runtime is
            // created, and myEngine keeps a direct handle for engine-level calls.
            EngineApp.Current = myEngine = new EngineApp(myFolder);
            ServiceManager.RegisterServices();
            myService.ActiveRuntime = myService.CreateRuntime(new CreateRuntimeContext(true));
        }

        public void Dispose()
        {
            myEngine.Close();
            foreach (string file in Directory.GetFiles(myFolder, "*", SearchOption.AllDirectories))
            {
                // Directory.Delete fails on read-only files, and FileErrorsReachTheirCodes leaves
                // one behind, so every attribute is reset before the delete.
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(myFolder, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(myFolder, name);
        }

        /// <summary>A new return of the template as the New command makes it, with 1040 values set.</summary>
        private TaxReturnProject NewReturn(string templateId, params string[] fieldValues)
        {
            CreateTaxReturnProjectContext context = new CreateTaxReturnProjectContext(myService.ActiveRuntime.Id);
            context.GroupTemplateId = templateId;
            // The new project is made active at once because SetValues writes through the engine's
            // ActiveReturn.
            TaxReturnProject project = myService.ActiveTaxReturnProject = myService.CreateTaxReturnProject(context);
            SetValues(fieldValues);
            return project;
        }

        private void SetValues(params string[] fieldValues)
        {
            FormTemplate main = myEngine.ActiveReturn.Template.Forms[0];
            // Arguments come in name/value pairs: (a, 1, b, 2) gives writes at i = 0 and i = 2;
            // with an odd count, the last pair reads past the end of the array.
            for (int i = 0; i < fieldValues.Length; i += 2)
            {
                myEngine.ActiveReturn.SetValue(main.Address, main.FieldIndex(fieldValues[i]), 0, fieldValues[i + 1]);
            }
        }

        private TaxReturnProject Save(TaxReturnProject project, string file)
        {
            // Passing a null file re-saves under the project's recorded name, which is how the
            // tests use it; callers keep the returned project.
            return myService.PersistTaxReturnProject(new PersistTaxReturnProjectContext(project, file));
        }

        private TaxReturnProject Open(string file, string password)
        {
            // Open builds its context from the runtime object, where NewReturn passes the
            // runtime's Id; a null password is used for files without protection.
            CreateTaxReturnProjectContext context = new CreateTaxReturnProjectContext(myService.ActiveRuntime);
            context.PersistenceName = file;
            context.Credentials = new AuthenticationCredentialsData(password, string.Empty, -1);
            return myService.ActiveTaxReturnProject = myService.CreateTaxReturnProject(context);
        }

        private string MainValue(string field)
        {
            FormTemplate main = myEngine.ActiveReturn.Template.Forms[0];
            return myEngine.ActiveReturn.GetValue(main.Address, main.FieldIndex(field), 0);
        }

        /// <summary>Shows the dialog as 004 does (a dialog prompt) and runs act on it once it is up.</summary>
        private static object ShowModal(Form view, Action<Form> act)
        {
            // A WinForms timer runs on the UI thread, so it still ticks inside the modal loop that
            // ShowModal starts; it calls act once the form is visible, then stops.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                if (view.Visible)
                {
                    timer.Stop();
                    act(view);
                }
            };
            timer.Start();
            // Blocks until the dialog closes and returns its result.
            return new FormDialogPromptProxy(view).ShowModal();
        }

        private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            return parent.Controls.OfType<T>().First(match);
        }

        private static int CodeOf(Action act)
        {
            // Accepts ServiceOperationException or any subtype and returns its Code, which the
            // tests compare with an enum value cast to int.
            return Assert.ThrowsAny<ServiceOperationException>(act).Code;
        }

        [Fact]
        public void SavedReturnReopensWithItsFieldValuesAndTheSavePromptFollowsChanges()
        {
            string file = PathOf("Doe.tax14");
            TaxReturnProject project = NewReturn("S2009US1040PER", "FirstName", "Jane", "Wages", "52000");
            // A new return with values entered counts as unsaved.
            Assert.True(myService.ActiveTaxReturnProject.Dirty);

            project = Save(project, file);
            Assert.False(myService.ActiveTaxReturnProject.Dirty);
            // The project records the full path it was saved to.
            Assert.Equal(Path.GetFullPath(file), project.PersistenceName);
            SetValues("LastName", "Doe");
            Assert.True(myService.ActiveTaxReturnProject.Dirty);
            // A null file re-saves to the recorded path, so the LastName change reaches the file.
            Save(project, null);
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));
            // Deleting the project closes the engine's return, so nothing is active before the
            // file is reopened.
            Assert.Null(myEngine.ActiveReturn);

            Open(file, null);
            Assert.Equal("Jane", MainValue("FirstName"));
            Assert.Equal("Doe", MainValue("LastName"));
            Assert.Equal("52000", MainValue("Wages"));
            Assert.False(myService.ActiveTaxReturnProject.Dirty);
            TaxPayerInfo payer = myService.GetTaxPayer(new TaxReturnProjectContext(myService.ActiveTaxReturnProject));
            Assert.Equal("Doe", payer.Payer[0].LastName);
            // Payer holds the entered last name, and the tax year comes from the template.
            Assert.Equal("2009", payer.Payee.Template.TaxYear);
        }

        [Fact]
        public void ProtectedReturnOpensOnlyWithItsPasswordAndTheDialogAsksAgainWhenWrong()
        {
            string file = PathOf("Protected.tax14");
            TaxReturnProject project = NewReturn("S2009US1040PER", "FirstName", "Ann");
            // Credentials set on the shared authentication service before saving are what protect
            // the file.
            AuthenticationService.Instance.Credentials = new AuthenticationCredentialsData("s3cret", string.Empty, -1);
            Save(project, file);
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));

            AuthenticationServiceOperationException ex = Assert.Throws<AuthenticationServiceOperationException>(() => Open(file, null));
            Assert.Equal((int)AuthenticationResultCode.CredentialsRequired, ex.Code);
            ex = Assert.Throws<AuthenticationServiceOperationException>(() => Open(file, "wrong"));
            Assert.Equal((int)AuthenticationResultCode.InvalidPassword, ex.Code);
            // Missing and empty credentials both give CredentialsRequired; only a wrong password
            // gives InvalidPassword.
            Assert.Equal(AuthenticationResultCode.CredentialsRequired, AuthenticationService.Instance.Authenticate(file, new AuthenticationCredentialsData()));

            PromptForCredentialsPresenter presenter = new PromptForCredentialsPresenter(file, new AuthenticationCredentialsData());
            bool askedAgain = false;
            object result = ShowModal(new PromptForCredentialsView(presenter), view =>
            {
                TextBox password = Find<TextBox>(view, t => t.UseSystemPasswordChar);
                password.Text = "wrong";
                ((Button)view.AcceptButton).PerformClick();
                // Checked between the two attempts: after the wrong password the dialog must still
                // be showing, with no result.
                askedAgain = view.DialogResult == DialogResult.None && view.Visible;
                password.Text = "s3cret";
                ((Button)view.AcceptButton).PerformClick();
            });
            Assert.True(askedAgain);
            Assert.Equal(DialogResult.OK, result);

            // The presenter keeps the accepted password, and that password then opens the file.
            Open(file, presenter.Credentials.Password);
            Assert.Equal("Ann", MainValue("FirstName"));
            // Removing the password (through the engine's file protection) saves the file open.
            AuthenticationService.Instance.RemoveCredentials();
            Save(myService.ActiveTaxReturnProject, null);
            // Null credentials now pass, so the re-saved file is no longer protected.
            Assert.Equal(AuthenticationResultCode.OK, AuthenticationService.Instance.Authenticate(file, null));
        }

        [Fact]
        public void FileErrorsReachTheirCodes()
        {
            string notAReturn = PathOf("notes.tax14");
            File.WriteAllText(notAReturn, "just text");
            // Plain text in a return file gives InvalidFormat, and an unknown template id gives
            // InvalidGroupTemplateId.
            Assert.Equal((int)ExceptonCodes.InvalidFormat, CodeOf(() => Open(notAReturn, null)));
            Assert.Equal((int)ExceptonCodes.InvalidGroupTemplateId, CodeOf(() => NewReturn("NO_SUCH_TEMPLATE")));

            string priorYear = PathOf("LastYear.tax13");
            myEngine.NewReturn("S2008US1040PER");
            myEngine.SaveReturn(priorYear);
            myEngine.CloseReturn();
            // A prior-year file written directly through the engine is also expected to fail Open
            // with InvalidGroupTemplateId.
            Assert.Equal((int)ExceptonCodes.InvalidGroupTemplateId, CodeOf(() => Open(priorYear, null)));

            string readOnly = PathOf("ReadOnly.tax14");
            TaxReturnProject project = Save(NewReturn("S2009US1040PER", "FirstName", "Bo"), readOnly);
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            SetValues("LastName", "Lee");
            // The file is marked read-only after its first save, so re-saving the changed return
            // must fail with ReadOnly.
            Assert.Equal((int)ExceptonCodes.ReadOnly, CodeOf(() => Save(project, null)));
            // Runs only where that device exists; writes to it fail for lack of space, and that
            // failure must map to Full.
            if (File.Exists("/dev/full"))
            {
                Assert.Equal((int)ExceptonCodes.Full, CodeOf(() => Save(project, "/dev/full")));
            }
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));
            // Opening the read-only file is also expected to report ReadOnly.
            Assert.Equal((int)ExceptonCodes.ReadOnly, CodeOf(() => Open(readOnly, null)));
        }

        [Fact]
        public void ReturnListsFollowSavedFilesUseAndDelete()
        {
            string older = PathOf("Adams.tax14"), newer = PathOf("Baker.tax14"), prior = PathOf("Adams 2008.tax13");
            myEngine.NewReturn("S2008US1040PER");
            myEngine.SaveReturn(prior);
            TaxReturnProject project = Save(NewReturn("S2009US1040PER"), older);
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));
            project = Save(NewReturn("S2009STRES"), newer);
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));

            TaxReturnPresenter presenter = new TaxReturnPresenter();
            // Only the two current-year files are listed, and the default comparer puts the older
            // one first.
            Assert.Equal(new[] { "Adams", "Baker" }, presenter.GetExistingReturns(null).Select(r => r.DisplayName));
            // A list of template ids narrows the result to returns of those templates.
            Assert.Equal(new[] { "Baker" }, presenter.GetExistingReturns(new List<string> { "S2009STRES" }).Select(r => r.DisplayName));
            // The prior-year file shows up only as a transfer source.
            Assert.Equal(new[] { "Adams 2008" }, presenter.TransferableReturns.Select(r => r.DisplayName));
            presenter.ExistingReturnSortComparer = new MostRecentlyUsedExistingReturnComparer();
            Open(older, null);
            // With the most-recently-used comparer, opening a file moves it to the front: the
            // older file leads after its open, then the newer file after its own.
            Assert.Equal(new[] { "Adams", "Baker" }, presenter.GetExistingReturns(null).Select(r => r.DisplayName));
            Open(newer, null);
            Assert.Equal(new[] { "Baker", "Adams" }, presenter.GetExistingReturns(null).Select(r => r.DisplayName));

            // Deleting by path and template id reports success and drops the file from the list.
            Assert.True(TaxReturnService.Instance.DeleteReturn(older, "S2009US1040PER"));
            Assert.Equal(new[] { "Baker" }, presenter.GetExistingReturns(null).Select(r => r.DisplayName));

            presenter.AddGroupTemplateFilter(new AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType.Federal));
            presenter.AddGroupTemplateFilter(new SpecificGroupTemplateFilter(string.Empty));
            using (SelectGroupTemplateDialog dialog = new SelectGroupTemplateDialog(presenter))
            {
                // With a federal-scope filter and an empty specific filter, the dialog is expected
                // to offer the federal 1040 template.
                Assert.Equal("S2009US1040PER", dialog.Template.Id);
            }
        }

        [Fact]
        public void PrintWritesAPdfOfTheChosenFormsAndQueuesThePrinterJob()
        {
            NewReturn("S2009US1040PER", "FirstName", "Jane", "Wages", "52000");
            myEngine.ActiveReturn.AddForm("W2");
            myEngine.ActiveReturn.SetValue("W2", 0, 0, "Acme");
            string pdf = PathOf("Jane.pdf");

            object result = ShowModal(new SavePDFView(false, PrintBundle.None), view =>
            {
                // The dialog's first TextBox takes the target path before accept is clicked.
                Find<TextBox>(view, t => true).Text = pdf;
                ((Button)view.AcceptButton).PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            // The file's bytes are read as text so that the PDF's content operators can be
            // searched as strings.
            string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF-1.4", text);
            // Each field is written as a shown text string of label and value; the employer line
            // proves the added W2 form was included.
            Assert.Contains("(Wages: 52000) Tj", text);
            Assert.Contains("(Employer: Acme) Tj", text);

            PrintPresenter presenter = new PrintPresenter();
            Assert.True(presenter.SavePdf(PrintBundle.TaxReturnOnly, pdf));
            // The tax-return-only bundle leaves out the added W2, so its employer text disappears.
            Assert.DoesNotContain("Acme", Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(pdf)));
            Assert.True(presenter.Print(PrintBundle.AllOfficial, "Office", 2));
            // Two copies sent to the Office printer leave two files in that printer's folder under
            // the engine folder.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(myFolder, "Printers", "Office")).Length);
        }

        [Fact]
        public void TransferCopiesAPriorYearReturnAndReportsIt()
        {
            string prior = PathOf("Doe 2008.tax13");
            myEngine.NewReturn("S2008US1040PER");
            // A negative refund is set here; the report later shows it as a balance due of 300.
            SetValues("FirstName", "John", "LastName", "Doe", "Address", "1 Main St", "Wages", "40000", "Refund", "-300");
            myEngine.ActiveReturn.SetPassword("old");
            myEngine.SaveReturn(prior);
            myEngine.CloseReturn();

            NewReturn("S2009US1040PER", "Wages", "45000");
            Assert.Equal(AuthenticationResultCode.CredentialsRequired, AuthenticationService.Instance.Authenticate(prior, null));
            // Empty credentials must throw, and the prior year's own password must succeed.
            Assert.ThrowsAny<ServiceOperationException>(() => TaxReturnPresenter.TransferReturn(prior, new AuthenticationCredentialsData()));
            Assert.True(TaxReturnPresenter.TransferReturn(prior, new AuthenticationCredentialsData("old", string.Empty, -1)));
            // Calculations are completed before the transfer report is read.
            TaxReturnPresenter.CompleteCalculations();

            TransferReportData report = TaxReturnPresenter.TransferReport;
            Assert.Equal("John Doe", report.TaxPayerFullName());
            Assert.Equal("1 Main St", report.Address);
            Assert.False(report.HasSpouseName());
            Assert.Equal("Individual income tax return", report.FormsEnteredOrImported);
            Assert.Equal("300", report.FederalBalanceDue);
            Assert.True(myService.GroupCopyHasTransferredData(new TaxReturnProjectContext(myService.ActiveTaxReturnProject)));
            YearToYearComparisonData y2y = new TaxReturnPresenter().YearToYearComparison;
            // Last year's income is the transferred prior value, not the current return's own
            // wages.
            Assert.Equal("40000", y2y.LastYearIncome);
        }

        [Fact]
        public void RecoveryReopensTheUnsavedReturnOfACrashedSession()
        {
            string file = PathOf("Crash.tax14");
            TaxReturnProject project = Save(NewReturn("S2009US1040PER", "FirstName", "Kim"), file);
            SetValues("Wages", "7000");
            // This idle pass is expected to store the unsaved change for recovery.
            myEngine.OnIdle();

            // The session ends without closing the return; the next one finds its recovery copy.
            EngineApp.Current = new EngineApp(myFolder);
            // A second engine on the same folder, with the first never closed, finds the recovery
            // copy and its original file name.
            RecoveredTaxReturnProjectContext recovery = myService.GetRecoveryTaxReturnProjectContext();
            Assert.True(recovery.HasRecovery);
            Assert.Equal(file, recovery.OriginalFileName);

            CreateTaxReturnProjectContext context = new CreateTaxReturnProjectContext(myService.ActiveRuntime);
            context.RecoverContext = recovery;
            project = myService.ActiveTaxReturnProject = myService.CreateTaxReturnProject(context);
            // The recovered return holds the unsaved value and is dirty, while keeping the
            // original file name.
            Assert.Equal("7000", EngineApp.Current.ActiveReturn.GetValue("1040", 4, 0));
            Assert.True(myService.ActiveTaxReturnProject.Dirty);
            Assert.Equal(Path.GetFullPath(file), project.PersistenceName);
            // Once a recovery has been used, it is no longer offered.
            Assert.False(myService.GetRecoveryTaxReturnProjectContext().HasRecovery);
            // Only this second engine is closed here; Dispose closes the first.
            EngineApp.Current.Close();
        }

        [Fact]
        public void FirstFilingIsReportedOnceThroughTheFilingService()
        {
            NewReturn("S2009US1040PER");
            List<AgencyFilingStatus.AgencyFilingTypes> filed = new List<AgencyFilingStatus.AgencyFilingTypes>();
            EventHandler<AgencyFilingStatusEventArgs> handler = (sender, e) => filed.Add(e.Filings);
            FilingService.Instance.ReturnFiled += handler;
            try
            {
                FilingService.Instance.ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes.Printed);
                // A second report of the same filing type must not raise ReturnFiled again.
                FilingService.Instance.ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes.Printed);
            }
            finally
            {
                // The handler is removed in finally because FilingService is shared across tests.
                FilingService.Instance.ReturnFiled -= handler;
            }
            Assert.Equal(AgencyFilingStatus.AgencyFilingTypes.Printed, Assert.Single(filed));
            Assert.True(FilingService.Instance.HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes.Printed));
            // The filing is also recorded for the active project.
            Assert.Equal(AgencyFilingStatus.AgencyFilingTypes.Printed,
                FilingService.Instance.GetAgencyFilings(new AgencyFilingsContext(myService.ActiveTaxReturnProject)).Filings);
        }

        [Fact]
        public void AddedStateIsKeptInTheReturnAndRemoveStateTakesItOut()
        {
            string file = PathOf("Doe.tax14");
            TaxReturnProject project = NewReturn("S2009US1040PER");
            // A new return starts with copy scope None.
            Assert.Equal(GroupTemplate.AgencyScopeType.None, new GroupCopyPresenter(project).CopyAgencyScope);
            // The interview's state step adds the state's group, as the engine does.
            myEngine.Interview.Do("AddState:S2009STRES");
            project = Save(project, file);
            myService.DeleteTaxReturnProject(new TaxReturnProjectContext(project));
            // Saving and reopening shows that the added state group survives being saved.
            project = Open(file, null);

            // As 004's remove-state command: enabled by the copies' scope, then the dialog removes the chosen one.
            GroupCopyPresenter presenter = new GroupCopyPresenter(project);
            // After the reopen, the copies' scope is State and the state's form is present.
            Assert.Equal(GroupTemplate.AgencyScopeType.State, presenter.CopyAgencyScope);
            Assert.NotNull(myEngine.ActiveReturn.GetForm("ST1"));
            List<GroupCopy> removed = new List<GroupCopy>();
            myService.GroupCopyRemoved += (s, e) => removed.Add(e.Copy);
            ShowModal(new RemoveGroupCopyView(presenter), view =>
            {
                // The first list entry is chosen and removed through the dialog.
                Find<ListBox>(view, l => true).SelectedIndex = 0;
                Find<Button>(view, b => b.Text == "Remove").PerformClick();
            });
            // Exactly one copy, the added state group, is reported removed; none is left
            // removable, and its form is gone.
            Assert.Equal(new[] { "S2009STRES" }, removed.Select(c => c.Address));
            Assert.Empty(presenter.RemovableCopies);
            Assert.Null(myEngine.ActiveReturn.GetForm("ST1"));
        }
    }
}
