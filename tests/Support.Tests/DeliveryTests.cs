using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Xunit;

namespace Support.Tests
{
    /// <summary>
    /// The update service over folder 006, with the update client's data in a fresh folder and no
    /// updater program installed.
    /// </summary>
    [Collection("web")]
    public class DeliveryTests
    {
        public DeliveryTests()
        {
            Environment.SetEnvironmentVariable("ESD_DATA_DIR", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("ESD_PROGRAM_DIR", Path.GetTempPath());
        }

        [Fact]
        public void ManualUpdateGoesThroughTheUpdateClient()
        {
            List<string> shown = CloseFormsWhile(() => eDelivery.Instance.ManualUpdate(null, false));
            Assert.Contains("Tax Return 2009", eDelivery.Instance.GetInstalledList().VersionList.Select(v => v.ModuleName));
            Assert.Contains(shown, text => text.Contains("The update service cannot be reached now"));
        }

        [Fact]
        public void AddStateRunsThePurchaseAndKeepsAnUnpaidStateOutOfTheUpdates()
        {
            bool cancelled = false;
            List<string> shown = CloseFormsWhile(() => cancelled = eDelivery.Instance.AddState(null, "ny", "New York"));
            Assert.True(cancelled);
            Assert.NotEmpty(shown);
            Assert.DoesNotContain("New York", eDelivery.Instance.GetInstalledList().VersionList.Select(v => v.ModuleName));
        }

        /// <summary>
        /// Runs the action while closing every window it opens; returns the windows' texts.
        /// </summary>
        private static List<string> CloseFormsWhile(Action action)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    texts.Add(string.Join("\n", All(form).Select(c => c.Text)));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
