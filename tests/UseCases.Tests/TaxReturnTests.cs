/*
 * Drives the File menu's commands (new, open, save on exit, delete, print, PDF, transfer, import
 * removal) by publishing them on the use-case command mediator, the way the shell does, and checks
 * the controller and engine state afterwards. Dialogs are answered ahead of time: AlertAnswers is
 * queued for prompts, NextFile supplies a path, and WhenShown handlers click through views. Set,
 * Get and SaveReturn reach the engine's active return directly to seed or read single fields on
 * its first form. Each test starts from the constructor's reset, and tests that change shared
 * state undo it before they return.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Screens = Intuit.Dalvevik.Wte.Service.Interview.Screens.Screens;
using ExternalContent = Intuit.Dalvevik.Wte.Service.Interview.Screens.ExternalContent;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Interview.YearToYearComparison;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;
using TaxEngine;
using Xunit;

namespace UseCases.Tests
{
    /// <summary>
    /// The File menu's jobs as the shell publishes them to the tax return controller.
    /// </summary>
    [Collection("program")]
    public class TaxReturnTests
    {
        private readonly Program myProgram;

        /// <summary>
        /// The tests in this collection run one at a time on the same Program, so every test starts
        /// with it started, no return open and no alerts recorded, whatever the test before it
        /// left.
        /// </summary>
        public TaxReturnTests(Program program)
        {
            myProgram = program;
            program.Start();
            CloseReturn();
            myProgram.Alerts.Clear();
        }

        internal static object Publish(string command, EventArgs args)
        {
            // The sender is null, and the handler's result comes back as an object, so tests
            // compare against boxed true or false, or null.
            return UseCaseMeditor.CommandMediator.Publish(command, null, args);
        }

        /// <summary>Exit's close of the open return, its changes discarded.</summary>
        private void CloseReturn()
        {
            // Answers the exit prompt with No, so the open return is closed without saving. The
            // queue is cleared afterwards, so an unused answer cannot reach a later prompt. The
            // assertion expects the exit request to return null.
            myProgram.AlertAnswers.Enqueue(DialogResult.No);
            Assert.Null(Publish(UseCaseCommands.RequestExit, EventArgs.Empty));
            myProgram.AlertAnswers.Clear();
        }

        internal static void Set(string field, string value)
        {
            TaxReturn open = EngineApp.Current.ActiveReturn;
            // Writes to the first form of the return's template, at the field's index by name and
            // instance 0. Get reads the same address, so a value written with Set can be read back
            // with Get.
            open.SetValue(open.Template.Forms[0].Address, open.Template.Forms[0].FieldIndex(field), 0, value);
        }

        private static string Get(string field)
        {
            TaxReturn open = EngineApp.Current.ActiveReturn;
            return open.GetValue(open.Template.Forms[0].Address, open.Template.Forms[0].FieldIndex(field), 0);
        }

        /// <summary>A return saved by the engine, as an earlier session left it.</summary>
        internal static void SaveReturn(string template, string file, string field, string value, string password = null)
        {
            // Creates, saves and closes the return through the engine alone, bypassing the
            // controller. The file then exists on disk with no return left open, ready for a
            // command to open or transfer it.
            EngineApp.Current.NewReturn(template);
            Set(field, value);
            if (password != null)
            {
                EngineApp.Current.ActiveReturn.SetPassword(password);
            }
            EngineApp.Current.SaveReturn(file);
            EngineApp.Current.CloseReturn();
        }

        [Fact]
        public void NewSaveCloseOpenAndDeleteGoThroughTheController()
        {
            string file = myProgram.PathOf("Doe.tax14");
            // NewTaxReturnEventArgs with no template leads to the template id checked on the next
            // line.
            Assert.Equal(true, Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs()));
            Assert.Equal("S2009US1040PER", EngineApp.Current.ActiveReturn.Template.Id);
            Set("FirstName", "Jane");

            // Cancel at the save prompt aborts the exit: the request returns false and the return
            // stays open.
            myProgram.AlertAnswers.Enqueue(DialogResult.Cancel);
            Assert.Equal(false, Publish(UseCaseCommands.RequestExit, EventArgs.Empty));
            Assert.NotNull(myProgram.Controller.ActiveTaxReturn);

            // Yes saves before closing, with NextFile as the chosen path. The last filter offered
            // is the save dialog's .tax14 filter.
            myProgram.AlertAnswers.Enqueue(DialogResult.Yes);
            myProgram.NextFile = file;
            Assert.Null(Publish(UseCaseCommands.RequestExit, EventArgs.Empty));
            Assert.Null(myProgram.Controller.ActiveTaxReturn);
            Assert.Equal("Tax 14 File (.tax14)|*.tax14", myProgram.Filters.Last());

            Assert.Equal(true, Publish(UseCaseCommands.OpenTaxReturn, new OpenTaxReturnEventArgs(file)));
            Assert.Equal("Jane", Get("FirstName"));
            CloseReturn();

            // The deletion is checked twice: the file is gone from disk, and the presenter's list
            // of existing returns no longer names it.
            Assert.Equal(true, Publish(UseCaseCommands.DeleteTaxReturn, new DeleteTaxReturnEventArgs(file, "S2009US1040PER", true)));
            Assert.False(File.Exists(file));
            Assert.DoesNotContain(file, new TaxReturnPresenter().GetExistingReturns(null).Select(r => r.FileName));
        }

        [Fact]
        public void OpenRefusesAFileThatIsNoReturnAndAsksForThePasswordUntilGivenOrCancelled()
        {
            string text = myProgram.PathOf("notes.tax14");
            File.WriteAllText(text, "just text");
            // A file with the right extension but plain text content is refused with exactly one
            // alert carrying this message.
            Assert.Equal(false, Publish(UseCaseCommands.OpenTaxReturn, new OpenTaxReturnEventArgs(text)));
            Assert.Equal("Invalid File Format. File is not a tax return.", myProgram.Alerts.Single());

            string file = myProgram.PathOf("Locked.tax14");
            SaveReturn("S2009US1040PER", file, "FirstName", "Lee", "pw");
            // Cancelling the credentials prompt fails the open and leaves no return active. The
            // second attempt fills the first password-masked text box with the saved password and
            // accepts.
            Program.WhenShown<PromptForCredentialsView>(view => Program.Click((Button)view.CancelButton));
            Assert.Equal(false, Publish(UseCaseCommands.OpenTaxReturn, new OpenTaxReturnEventArgs(file)));
            Assert.Null(myProgram.Controller.ActiveTaxReturn);

            Program.WhenShown<PromptForCredentialsView>(view =>
            {
                view.Controls.OfType<TextBox>().First(t => t.UseSystemPasswordChar).Text = "pw";
                Program.Click((Button)view.AcceptButton);
            });
            Assert.Equal(true, Publish(UseCaseCommands.OpenTaxReturn, new OpenTaxReturnEventArgs(file)));
            Assert.Equal("Lee", Get("FirstName"));
            // Clears the stored credentials so that a later open of a locked file still prompts
            // for the password.
            AuthenticationService.Instance.RemoveCredentials();
            CloseReturn();
        }

        [Fact]
        public void EasyStartEditionWithAnExistingReturnAsksToUpgradeInsteadOfCreatingOne()
        {
            SaveReturn("S2009US1040PER", myProgram.PathOf("First.tax14"), "FirstName", "Ann");
            // Marks the trial item paid and buys it through the purchase view, so the entitled
            // edition becomes EasyStart.
            myProgram.Commerce.SetPaid("tt_trial");
            Program.WhenShown<PurchaseView>(Program.BuyOrCancel);
            Assert.True(EntitlementPresenter.InvokePurchaseDialog(new TrialItem()).Entitled);
            Assert.Equal(VariantConst.EditionNames.EasyStart, EntitlementService.Instance.EntitledEdition);
            bool upgrade = false;
            // Records whether the controller publishes TaxReturnUpgrade. With a saved return
            // already present, New returns true but only asks to upgrade, and no return is opened.
            Intuit.Dalvevik.Map.Mediator.CommandHandler asked = (s, e) => { upgrade = true; return null; };
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.TaxReturnUpgrade, asked);
            try
            {
                Assert.Equal(true, Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs()));
                Assert.True(upgrade);
                Assert.Null(myProgram.Controller.ActiveTaxReturn);
            }
            finally
            {
                // Removes the handler and resets payment even when an assertion fails, so the
                // edition and the subscription do not leak into other tests.
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.TaxReturnUpgrade, asked);
                myProgram.Unpaid();
            }
        }

        [Fact]
        public void PrintShowsThePrintDialogAndSavePdfWritesTheReturn()
        {
            Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs());
            Set("Wages", "52000");
            bool printShown = false;
            // Cancelling the print view still lets the print command return true. The test only
            // needs the view to have been shown.
            Program.WhenShown<PrintView>(view => { printShown = true; Program.Click((Button)view.CancelButton); });
            Assert.Equal(true, Publish(UseCaseCommands.PrintTaxReturn, new PrintTaxReturnEventArgs()));
            Assert.True(printShown);

            string pdf = myProgram.PathOf("Return.pdf");
            Program.WhenShown<SavePDFView>(view =>
            {
                view.Controls.OfType<TextBox>().First().Text = pdf;
                Program.Click((Button)view.AcceptButton);
            });
            Assert.Equal(true, Publish(UseCaseCommands.SaveTaxReturnPDF, EventArgs.Empty));
            // Tj is the PDF operator that draws a text string. The written file must contain the
            // label and value of the Wages field set above, as literal text.
            Assert.Contains("(Wages: 52000) Tj", File.ReadAllText(pdf));
        }

        [Fact]
        public void TransferBringsLastYearsReturnAndTheChartComparesTheYears()
        {
            string prior = myProgram.PathOf("Doe 2008.py14");
            // The prior year's return uses a different template and the .py14 extension that the
            // transfer's open dialog filters on.
            SaveReturn("S2008US1040PER", prior, "Wages", "40000");
            Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs());
            bool transferred = false;
            myProgram.Controller.TaxReturnTransferred += (s, e) => transferred = true;

            // Yes answers the transfer's prompt, and NextFile is the prior-year file picked in the
            // open dialog. The transferred event must fire.
            myProgram.AlertAnswers.Enqueue(DialogResult.Yes);
            myProgram.NextFile = prior;
            Assert.Equal(true, Publish(UseCaseCommands.TransferTaxReturn, new TransferTaxReturnEventArgs()));
            Assert.True(transferred);
            Assert.Equal("*.PY14|*.PY14", myProgram.Filters.Last());
            // Changes this year's wages after the transfer, so the chart has two different years
            // to compare.
            Set("Wages", "45000");

            using (TransferReportDataUserControl report = new TransferReportDataUserControl())
            {
                report.SetTransferData(TaxReturnPresenter.TransferReport);
                DataGridView grid = WinFormsTests.All(report).OfType<DataGridView>().Single();
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), row => "Individual income tax return".Equals(row.Cells[1].Value));
            }
            using (YeartoYearChartControl chart = new YeartoYearChartControl())
            {
                chart.FileName = "Y2YINCOME";
                Control view = chart.Controls.OfType<YearToYearChartView>().Single();
                // 45000 this year minus 40000 transferred from last year gives 5000, shown as
                // "$5,000 more than last year".
                Assert.Equal("$5,000 more than last year", view.Controls.OfType<Label>().Single().Text);
            }
        }

        [Fact]
        public void TransferStepNamesTheWizardAndItsTransferReachesTheProgram()
        {
            string prior = myProgram.PathOf("Roe 2008.py14");
            SaveReturn("S2008US1040PER", prior, "LastName", "Roe");
            Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs());
            InterviewPresenter interview = new InterviewPresenter();
            Screens screen = null;
            string title = null;
            interview.Interview.CreateInterviewControls += (s, e) => screen = e.InterviewScreens;
            interview.Interview.Navigated += (s, e) => title = e.Title;
            interview.StartEasyStep(EasyStepMode.Normal);
            // Keeps the title of the step before the jump, so the Back check at the end can
            // compare against it.
            string before = title;
            interview.JumpToEasyStep(@"easystep\EP_PERSONAL.xml", "Transfer");
            Assert.Equal("Transfer last year's return", title);
            // The transfer step embeds a single ExternalContent item. It names the controller's
            // own assembly and the WPF control type, which the test checks by name only.
            ExternalContent wizard = screen.ScreenList[0].Grid.CellList.SelectMany(c => c.ItemsList).OfType<ExternalContent>().Single();
            Assert.Equal(typeof(TaxReturnUseCaseController).Assembly.GetName().Name, wizard.Assembly);
            Assert.Equal("Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF.WpfTransferUserControl", wizard.ControlName);

            // The wizard (WPF: it does not load here) publishes the transfer of the file picked in it.
            bool transferred = false;
            myProgram.Controller.TaxReturnTransferred += (s, e) => transferred = true;
            myProgram.AlertAnswers.Enqueue(DialogResult.Yes);
            // Passing the prior file's path in the args stands for the pick made in the wizard.
            // LastName coming through as "Roe" shows the data reached the open return.
            Assert.Equal(true, Publish(UseCaseCommands.TransferTaxReturn, new TransferTaxReturnEventArgs(prior)));
            Assert.True(transferred);
            Assert.Equal("Roe", Get("LastName"));
            // The wizard's Back answers the step with the home page code: the interview goes back.
            Intuit.Dalvevik.Map.Factory.Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.HomePage);
            Assert.Equal(before, title);
        }

        [Fact]
        public void RemoveImportedDataListsAndRemovesWhatAnImportStepBroughtIn()
        {
            Publish(UseCaseCommands.NewTaxReturn, new NewTaxReturnEventArgs());
            // File > Import > From Partner lands on its step, where the user types the W-2.
            InterviewPresenter interview = new InterviewPresenter();
            Screens screen = null;
            interview.Interview.CreateInterviewControls += (s, e) => screen = e.InterviewScreens;
            interview.StartEasyStep(EasyStepMode.Normal);
            interview.JumpToEasyStep(@"easystep\EP_UDI_IMPORT.xml", "ImportPipUpgrade");
            // Collects the core control ids of the step's text boxes in grid order. The first two
            // receive the typed employer name and amount.
            int[] boxes = screen.ScreenList[0].Grid.CellList.SelectMany(c => c.ItemsList).OfType<Intuit.Dalvevik.Wte.Service.Interview.Screens.TextBox>().Select(t => t.CoreControlId).ToArray();
            interview.Interview.TextPushFinalValue(boxes[0], "Acme");
            interview.Interview.TextPushFinalValue(boxes[1], "61000");
            // Interest is set directly, outside the import, so the test can show that removal
            // clears only what the import brought in.
            Set("Interest", "12");

            string[] listed = null;
            Program.WhenShown<RemoveImportView>(view =>
            {
                CheckedListBox list = view.Controls.OfType<CheckedListBox>().Single();
                listed = list.Items.Cast<string>().ToArray();
                // Checks the single listed import source and clicks Remove. Afterwards Wages is
                // empty and Interest keeps its value.
                list.SetItemChecked(0, true);
                Program.Click(view.Controls.OfType<Button>().Single(b => b.Text == "Remove"));
            });
            myProgram.Controller.ShowRemoveImportDataView();
            Assert.Equal(new[] { "Payroll partner" }, listed);
            Assert.Equal("", Get("Wages"));
            Assert.Equal("12", Get("Interest"));
        }
    }
}
