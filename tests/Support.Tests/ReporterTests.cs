/*
 * Tests the reporting services through their UI and the shared web fixture. A WinForms timer
 * answers the modal alert by clicking No. Metrics events must reach the outbox only while the
 * service is enabled. The feedback form must post its comment together with the help topic. All
 * flattens a control tree so that buttons and text boxes nested in panels can be found.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Xunit;

namespace Support.Tests
{
    [Collection("web")]
    public class ReporterTests
    {
        private readonly Services myServices;

        public ReporterTests(Services services)
        {
            myServices = services;
        }

        [Fact]
        public void AlertShowsAndReturnsTheButton()
        {
            AlertEventArgs alert = new AlertEventArgs("Save the return?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Show blocks in a modal loop that still pumps messages, so this UI-thread timer keeps
            // ticking every 200 ms until it finds No and clicks it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The first visible open form is taken to be the alert.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                Button no = dialog == null ? null : All(dialog).OfType<Button>().FirstOrDefault(b => b.Text == "No");
                if (no != null)
                {
                    timer.Stop();
                    no.PerformClick();
                }
            };
            timer.Start();
            AlertService.Instance.Startup();
            Assert.Equal(DialogResult.No, AlertService.Instance.Show(alert));
            // The answer is expected both as Show's return value and on the event args.
            Assert.Equal(DialogResult.No, alert.Result);
        }

        [Fact]
        public void MetricsEventsReachTheMetricsServiceOnlyWhenAllowed()
        {
            IMetricsEventService metrics = MetricsEventService.Instance;
            // Every event gets Product=tests added to its details, and the sent document must
            // carry that pair.
            metrics.DefaultEventDetailsHandler = context => context.EventDetails["Product"] = "tests";
            metrics.EnableService = false;
            metrics.SendMetricsEvent(new MetricsEventContext("NotAllowed"));
            metrics.EnableService = true;
            try
            {
                metrics.SendMetricsEvent(new MetricsEventContext("Deductions"));
                string sent = myServices.WaitFor("metrics", "Deductions");
                Assert.Contains("key=\"Product\" value=\"tests\"", sent);
                // Only half a second is spent waiting for the disabled event, and only after the
                // allowed one has arrived, so an event that had been sent would most likely
                // already be there.
                Assert.Null(myServices.WaitFor("metrics", "NotAllowed", 5));
            }
            finally
            {
                // The instance is shared through Instance, so it is left disabled for other tests.
                metrics.EnableService = false;
            }
        }

        [Fact]
        public void FeedbackIsSentWithItsHelpTopic()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help);
            args.HelpContext = new FeedbackEventArgs.HelpContextInfo { HelpScreenId = "scr30100" };
            using (FeedbackForm form = new FeedbackForm(args))
            {
                form.Show();
                // The only multiline TextBox is taken as the comment field.
                All(form).OfType<TextBox>().Single(t => t.Multiline).Text = "clear page";
                All(form).OfType<Button>().Single(b => b.Text == "Send").PerformClick();
                Assert.True(form.Result());
            }
            // The posted feedback that holds the comment must also name the help screen id.
            Assert.Contains("scr30100", myServices.WaitFor("feedback", "clear page"));
        }

        private static Control[] All(Control parent)
        {
            // Walks depth first, each child followed by its descendants, and leaves out the
            // parent: a form holding a panel with one button gives [panel, button].
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
        }
    }
}
