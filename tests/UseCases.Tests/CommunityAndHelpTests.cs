using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Help;
using Intuit.Dalvevik.Wte.UseCase.LiveCommunity;
using Xunit;

namespace UseCases.Tests
{
    [Collection("program")]
    public class CommunityAndHelpTests
    {
        private readonly Program myProgram;

        public CommunityAndHelpTests(Program program)
        {
            myProgram = program;
        }

        /// <summary>
        /// Polls up to 200 times at 50 ms, about 10 s; the final check is asserted so that a
        /// timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void CommunityPanelFollowsConnectivityAndClosesAndReopens()
        {
            // Set before the controller is built, since the disconnect and reconnect below must be
            // noticed within WaitFor's limit.
            ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).SetInteger("Intuit.Dalvevik.Wte.Service.Community.PulseInterval", 200);
            bool? allowOpen = null;
            // Keeps the last AllowOpen raised by the state change event, checked after Close.
            EventHandler changed = (s, e) => allowOpen = ((LiveCommunityStatusEventArgs)e).AllowOpen;
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.LiveCommunityStateChanged, changed);
            Panel panel = new Panel();
            CommunityController community = new CommunityController();
            try
            {
                community.Start(new PanelWorkspaceProxy(panel));
                WaitFor(() => panel.Controls.Count == 1 && panel.Controls[0].Visible);
                Assert.StartsWith(myProgram.SupportPrefix + "community/page", community.CurrentUrl);

                // Disposing the support server must empty the URL; a new server on the same prefix
                // must bring it back.
                myProgram.Support.Dispose();
                WaitFor(() => community.CurrentUrl.Length == 0);
                myProgram.StartSupport();
                WaitFor(() => community.CurrentUrl.Length > 0);

                community.Close();
                Assert.True(community.IsClosed);
                Assert.Equal(true, allowOpen);
                // The status command must agree with the event.
                Assert.True(((LiveCommunityStatusEventArgs)TaxReturnTests.Publish(UseCaseCommands.LiveCommunityStatus, EventArgs.Empty)).AllowOpen);

                community.Open(new PanelWorkspaceProxy(panel));
                Assert.False(community.IsClosed);
                WaitFor(() => community.CurrentUrl.Length > 0);

                // Forms mode stops it; back in the interview it starts again in the same panel,
                // shown minimized when it was minimized.
                community.Minimize();
                // Stop removes the control from the panel; Start in the same panel must add it
                // back and show it.
                community.Stop();
                Assert.Empty(panel.Controls);
                community.Start(new PanelWorkspaceProxy(panel));
                WaitFor(() => panel.Controls.Count == 1 && panel.Controls[0].Visible);
            }
            finally
            {
                community.Stop();
                // Unsubscribed in finally because the mediator outlives this test, and the handler
                // would otherwise keep writing to allowOpen.
                UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.LiveCommunityStateChanged, changed);
            }
            Assert.True(community.IsStopped);
        }

        [Fact]
        public void FeedbackIsThankedOnlyWhenSent()
        {
            new FeedbackUseCaseController();
            myProgram.Alerts.Clear();
            // Registered before Publish, because the form is shown modally and Publish returns
            // only after the timer's click closes it.
            Program.WhenShown<FeedbackForm>(form => Program.Click((Button)form.CancelButton));
            TaxReturnTests.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help));
            // Cancel must raise no alert.
            Assert.Empty(myProgram.Alerts);

            Program.WhenShown<FeedbackForm>(form => Program.Click((Button)form.AcceptButton));
            TaxReturnTests.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help));
            // Accept must raise exactly one alert, the thank-you text.
            Assert.Equal("Thank you for your feedback.", myProgram.Alerts.Single());
        }
    }
}
