/*
 * Builds one program shared by every test in the "program" collection and tears it down after the
 * last; test parallelism is off for the assembly, so the process-wide environment, static
 * mediators and engine are never used by two tests at once. The constructor's order matters:
 * folders and environment first, then Url.Config rewritten to two free loopback ports before the
 * commerce and support servers start on them, then the engine and services, then the prompt
 * handlers, and only then the start-up controller, whose licence view a timer clicks. Alerts are
 * recorded and answered from AlertAnswers, defaulting to OK, and Posted polls the support server's
 * outbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CommerceStandIn;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.ServiceManagerInterop;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Startup;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;
using SupportServices;
using TaxEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shell.Tests
{
    /// <summary>
    /// The program as the shell sets it up without its window: the shipped configuration with the
    /// web services on loopback ports of this run, the engine over a fresh folder, the prompts
    /// answered on both mediators (as MainViewModel subscribes them; the test plays the user), the
    /// start-up controller run (licence accepted by a click), then the tax return controller and
    /// its metrics as TaxReturnViewModel creates them.
    /// </summary>
    public sealed class Program : IDisposable
    {
        /// <summary>
        /// Unique per fixture; holds the engine files, the support outbox and the data folders, and
        /// is deleted in Dispose.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "shell-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Outbox;
        public readonly List<AlertEventArgs> Alerts = new List<AlertEventArgs>();
        /// <summary>
        /// Answers for the next alerts in order; once the queue is empty every alert gets OK.
        /// </summary>
        public readonly Queue<DialogResult> AlertAnswers = new Queue<DialogResult>();
        public readonly TaxReturnUseCaseController Controller;
        private readonly CommerceServer myCommerce;
        private readonly SupportServer mySupport;

        public Program()
        {
            Directory.CreateDirectory(Folder);
            Outbox = Path.Combine(Folder, "outbox");
            // These variables are set before the services start, so their data goes under Folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
            Environment.SetEnvironmentVariable("ESD_PROGRAM_DIR", Folder);
            Environment.SetEnvironmentVariable("ESD_DATA_DIR", Path.Combine(Folder, "esd"));
            // Each call gets a free port from the system, giving one prefix for the commerce
            // server and one for the support server.
            string commerce = Prefix(), support = Prefix();
            string urls = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config.shipped"));
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config"),
                urls.Replace("http://127.0.0.1:8711/", commerce).Replace("http://127.0.0.1:8712/", support));
            myCommerce = new CommerceServer(commerce);
            myCommerce.Start();
            mySupport = new SupportServer(support, Outbox);
            mySupport.Start();
            EngineApp.Current = new EngineApp(PathOf("engine"));
            ServiceManager.RegisterServices();

            // Prompts arrive on both the use-case and the service mediator, so the same handlers
            // are subscribed on each.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.AlertPrompt, OnAlertPrompt);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.AlertPrompt, OnAlertPrompt);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.DialogPrompt, OnDialogPrompt);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.DialogPrompt, OnDialogPrompt);

            // Run is called on this thread, so the licence view is answered by a WinForms timer
            // whose ticks run on this thread while the view pumps messages; it clicks the accept
            // button of the first visible licence view.
            System.Windows.Forms.Timer licence = new System.Windows.Forms.Timer { Interval = 50 };
            licence.Tick += delegate
            {
                LicenseView view = Application.OpenForms.OfType<LicenseView>().FirstOrDefault(f => f.Visible);
                if (view != null)
                {
                    // The timer is disposed before the click so it cannot click a second time.
                    licence.Dispose();
                    ((Button)view.AcceptButton).PerformClick();
                }
            };
            licence.Start();
            new StartupUseCaseController().Run(null, null, null);
            // Created only after start-up has run, as the tax return view model would create it.
            Controller = new TaxReturnUseCaseController();
        }

        private static string Prefix()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        private object OnAlertPrompt(object sender, EventArgs e)
        {
            AlertEventArgs alert = (AlertEventArgs)e;
            Alerts.Add(alert);
            // Each alert is recorded and answered in queue order, e.g. with No then Yes queued,
            // the first alert gets No, the second Yes and a third OK.
            alert.Result = AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : DialogResult.OK;
            return alert;
        }

        private static object OnDialogPrompt(object sender, EventArgs e)
        {
            // Dialog prompts are shown modally by their sender, and its result is returned to the
            // publisher.
            return ((IDialogPrompt)sender).ShowModal();
        }

        public string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        /// <summary>
        /// Waits (up to 10 s) for the documents posted to the support services under kind (e.g.
        /// "metrics") until one contains each fragment; returns them.
        /// </summary>
        public string[] Posted(string kind, params string[] fragments)
        {
            // Each kind is a subfolder of the outbox.
            string folder = Path.Combine(Outbox, kind);
            string[] texts = new string[0];
            // 100 rounds with 100 ms sleeps make the 10 s limit; on timeout the last documents
            // read are returned and the caller's assertions report the failure.
            for (int i = 0; i < 100; i++)
            {
                // Files are sorted by name for a stable order; while the folder is missing the
                // previous result, at first empty, stands.
                texts = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).Select(File.ReadAllText).ToArray() : texts;
                // Stops once each fragment is in at least one document; with no fragments it stops
                // on the first round.
                if (fragments.All(f => texts.Any(t => t.Contains(f))))
                {
                    break;
                }
                Thread.Sleep(100);
            }
            return texts;
        }

        public void Dispose()
        {
            // Controller and engine are closed before the servers stop and the folder is deleted.
            Controller.Dispose();
            EngineApp.Current.Close();
            mySupport.Dispose();
            myCommerce.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Ties the name "program" to Program, so xUnit creates one instance for all classes in that
    /// collection and disposes it after the last test.
    /// </summary>
    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<Program>
    {
    }
}
