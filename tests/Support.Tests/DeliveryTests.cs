/*
 * Runs the update service's manual update and state purchase, whose windows run on this thread, so
 * each test answers them from a WinForms timer that ticks while they pump messages. The
 * constructor points ESD_DATA_DIR at a new temp folder for each test and ESD_PROGRAM_DIR at a
 * built program folder found relative to the test binaries. The update test watches the update
 * client's log and kills its child program once the connection-failed form shows, with a 60-second
 * fallback that closes every open form; the purchase test closes each visible form as it appears
 * and records its texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
            // The program folder is five levels up from the test's base directory, then into the
            // built net48 output.
            Environment.SetEnvironmentVariable("ESD_PROGRAM_DIR", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../013_TurboTax/bin/Debug/net48")));
        }

        [Fact]
        public void ManualUpdateStartsTheUpdaterAndTheUpdateProgram()
        {
            // No update server here: the update program tells that the check failed; the user ends it.
            string log = Path.Combine(Environment.GetEnvironmentVariable("ESD_DATA_DIR"), "Logs", "Intuit.Jalrato.Esd.WinClient.Application.Update.log");
            // After 60 s with no failure line in the log, every open form is closed so
            // ManualUpdate can return and the assertions report.
            DateTime deadline = DateTime.Now.AddSeconds(60);
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Once the log shows the connection-failed form, the AlsaRior.exe child processes
                // are killed in place of the user closing them.
                if (File.Exists(log) && File.ReadAllText(log).Contains("showing ConnectionFailedForm"))
                {
                    EndChildren("AlsaRior.exe");
                }
                else if (DateTime.Now > deadline)
                {
                    Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
                }
            };
            timer.Start();
            // The timer is disposed when ManualUpdate returns.
            using (timer)
            {
                eDelivery.Instance.ManualUpdate(null, false);
            }
            Assert.Contains("Tax Return 2009", eDelivery.Instance.GetInstalledList().VersionList.Select(v => v.ModuleName));
            Assert.Contains("Entered UXUpdateWorkflow", File.ReadAllText(log));
        }

        private static void EndChildren(string program)
        {
            string me = Process.GetCurrentProcess().Id.ToString();
            // Only /proc entries starting with a digit are processes.
            foreach (string proc in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
            {
                try
                {
                    // The fourth field of /proc/<pid>/stat is the parent id, e.g. "4242 (mono) S
                    // 1234 ..." gives 1234, so only direct children of this process whose command
                    // line contains the program are killed.
                    if (File.ReadAllText(proc + "/stat").Split(' ')[3] == me && File.ReadAllText(proc + "/cmdline").Contains(program))
                    {
                        Process.GetProcessById(int.Parse(Path.GetFileName(proc))).Kill();
                    }
                }
                catch (IOException)
                {
                    // ended meanwhile
                }
            }
        }

        [Fact]
        public void AddStateRunsThePurchaseAndKeepsAnUnpaidStateOutOfTheUpdates()
        {
            // The result is asserted true after every window the purchase opened has been closed.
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
            // Every 200 ms each visible form's control texts, nested ones included, are joined by
            // newlines and recorded before the form is closed.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The forms are copied to a list first because closing them changes OpenForms
                // during the loop.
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
                // Disposed in finally so no tick closes windows after the action, even if it
                // throws.
                timer.Dispose();
            }
            return texts;
        }

        private static IEnumerable<Control> All(Control parent)
        {
            // Depth-first, each control before its children, e.g. a form holding a panel with a
            // button yields the panel, then the button.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
