/*
 * Exercises menu jobs against the shared Program fixture of the "program" collection, so every
 * test here sees the same started program, tax return controller and loopback support services.
 * The constructor publishes RequestExit with one No queued for the first alert it raises, then
 * clears the queue, so each test starts from whatever the exit left. Metrics and the problem
 * report are checked by reading what the support service wrote to its outbox through
 * Program.Posted; the Edit routing uses a local ICommandTarget that records the keys it executes;
 * the view menu, the URL list and the splash are checked through their own state and controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Interview;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Interview;
using TurboTax;
using TurboTax.ViewModel;
using Xunit;

namespace Shell.Tests
{
    /// <summary>
    /// The parts of the menus' jobs that load without WPF: metrics, the Edit menu's routing,
    /// the View menu's check marks, the Online menu's problem report, the debug
    /// URL list and the splash.
    /// </summary>
    [Collection("program")]
    public class MenuTests
    {
        private readonly Program myProgram;

        public MenuTests(Program program)
        {
            myProgram = program;
            // The No is queued before RequestExit so the exit's first alert gets it; clearing
            // afterwards keeps an unused answer from reaching a later test's prompt.
            program.AlertAnswers.Enqueue(DialogResult.No);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, null, EventArgs.Empty);
            program.AlertAnswers.Clear();
        }

        [Fact]
        public void MetricsTellTheCreatedReturnItsNewSectionsAndItsFiling()
        {
            // Metrics are enabled only for this test and switched off in the finally block, so
            // other tests post none.
            MetricsEventService.Instance.EnableService = true;
            new MetricsAggregator(myProgram.Controller);
            // The cast picks the constructor overload that takes an interview controller, passing
            // null for it.
            new MetricsAggregator((InterviewUseCaseController)null);
            try
            {
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.NewTaxReturn, null, new NewTaxReturnEventArgs());
                // The id is read after NewTaxReturn so each metric posted for this return can be
                // matched to it below.
                string id = myProgram.Controller.ActiveTaxReturn.Id;
                // Two steps of the income topic (its category counted once), then two of the state
                // topic (its topic counted once).
                InterviewPresenter interview = new InterviewPresenter();
                interview.StartEasyStep(EasyStepMode.Normal);
                interview.JumpToEasyStep("EP_INCOME.xml", "Interest");
                interview.JumpToEasyStep("EP_INCOME.xml", "YearToYear");
                interview.JumpToEasyStep("EP_STATE.xml", "StateStart");
                interview.JumpToEasyStep("EP_STATE.xml", "StateTransfer");
                FilingService.Instance.ReportFirstFiling(AgencyFilingStatus.AgencyFilingTypes.IRSEFile);

                // Posted waits up to 10 s until each listed fragment appears in some document; the
                // loop then needs exactly one post per name, so a category or topic sent twice for
                // its two steps fails the test.
                string[] posted = myProgram.Posted("metrics", "\"TaxReturnCreated\"", "\"State\"", "\"State Taxes\"", "\"Electronically Filed\"");
                foreach (string name in new[] { "TaxReturnCreated", "Income", "State", "State Taxes", "Electronically Filed" })
                {
                    // The match is on name="..." so a name that only occurs inside another post's
                    // details is not counted.
                    string sent = Assert.Single(posted, p => p.Contains("name=\"" + name + "\""));
                    Assert.Contains("<Detail key=\"TaxReturnID\" value=\"" + id + "\" />", sent);
                    Assert.Contains("<Detail key=\"Product\" value=\"TurboTax\" />", sent);
                }
            }
            finally
            {
                MetricsEventService.Instance.EnableService = false;
            }
        }

        /// <summary>
        /// Edit command keys are this prefix with the command name appended, e.g. Edit + "Undo".
        /// </summary>
        private const string Edit = "Intuit.Dalvevik.Map.Mediator.Commands.Edit";

        /// <summary>
        /// A command target that allows only Undo and records every key passed to Execute, always
        /// returning true.
        /// </summary>
        private class Target : ICommandTarget
        {
            public readonly List<string> Executed = new List<string>();

            public bool CanExecute(string messageKey, EventArgs args)
            {
                return messageKey == Edit + "Undo";
            }

            public bool Execute(string messageKey, EventArgs args)
            {
                Executed.Add(messageKey);
                return true;
            }
        }

        [Fact]
        public void EditCommandsGoToTheCurrentControllerAndNowhereWithoutOne()
        {
            CommandController active = new CommandController();
            // With no CurrentController both calls return false.
            Assert.False(active.CanExecute(Edit + "Undo", null));
            Assert.False(active.Execute(Edit + "Undo", null));

            Target forms = new Target(), interview = new Target();
            active.CurrentController = forms;
            Assert.True(active.CanExecute(Edit + "Undo", null));
            // Cut is refused because the forms target allows only Undo, so CanExecute is answered
            // by the current target.
            Assert.False(active.CanExecute(Edit + "Cut", null));
            active.CurrentController = interview;
            // Execute reaches the target even though its CanExecute refuses Paste, and only the
            // current target, interview, records it.
            Assert.True(active.Execute(Edit + "Paste", null));
            Assert.Empty(forms.Executed);
            Assert.Equal(new[] { Edit + "Paste" }, interview.Executed);
        }

        [Fact]
        public void ViewMenuChecksFollowTheModeAndItsMenuUpdate()
        {
            // The view model follows both SwitchActiveMode and the UpdateViewMenu command,
            // published below by its full key string.
            ViewMenuViewModel view = new ViewMenuViewModel();
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));
            Assert.True(view.FormsViewCheckedState);
            Assert.False(view.InterviewViewCheckedState);

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
            Assert.True(view.InterviewViewCheckedState);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.TRM));
            // TRM mode leaves none of the three view checks set.
            Assert.False(view.InterviewViewCheckedState || view.FormsViewCheckedState || view.SplitViewCheckedState);
        }

        [Fact]
        public void SendProblemReportDeliversTheReport()
        {
            new OnlineViewModel().SendProblemReportCommand.Execute(null);

            // Posted waits for a problem report that names the view model, and one of the posts
            // must name it as its Source.
            Assert.Contains(myProgram.Posted("problemreport", "TurboTax.ViewModel.OnlineViewModel"), p => p.Contains("<Source>TurboTax.ViewModel.OnlineViewModel</Source>"));
        }

        [Fact]
        public void DebugUrlListShowsEveryConfiguredUrl()
        {
            using (DebugDisplayUrlsInUse window = new DebugDisplayUrlsInUse())
            {
                window.Show();
                ListView list = window.Controls.OfType<ListView>().Single();
                Dictionary<string, string> shown = list.Items.Cast<ListViewItem>().ToDictionary(i => i.Text, i => i.SubItems[1].Text);
                // Twelve URLs are listed; MetricsURL must equal the configured value, and
                // EntitlementRequestURL comes from the Url.Config that Program wrote with loopback
                // addresses.
                Assert.Equal(12, shown.Count);
                Assert.Equal(Intuit.Dalvevik.Map.ConfigManager.GetString("Url", "MetricsURL", null), shown["MetricsURL"]);
                Assert.StartsWith("http://127.0.0.1:", shown["EntitlementRequestURL"]);
            }
        }

        [Fact]
        public void SplashShowsAtOnceWithTheStatusOfTheStart()
        {
            using (SplashScreen splash = new SplashScreen())
            {
                // The splash is visible right after construction, without a call to Show.
                Assert.True(splash.Visible);
                Assert.NotNull(splash.BackgroundImage);
                splash.UpdateStatusText("Loading forms...");
                // The status label is found by its control name, and must show the text just
                // passed.
                Assert.Equal("Loading forms...", splash.Controls.Cast<Control>().Single(c => c.Name == "statusText").Text);
            }
        }
    }
}
