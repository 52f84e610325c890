using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using CommerceStandIn;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.ServiceManagerInterop;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Startup;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;
using SupportServices;
using TaxEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UseCases.Tests
{
    /// <summary>
    /// The program around the controllers as folder 013 sets it up: the dialog and alert prompts
    /// answered on the mediators, the commerce and support stand-ins on loopback ports named in
    /// Url.Config, the engine over a fresh folder, and (Start) the start-up controller run with the
    /// licence accepted by a click, then the tax return controller.
    /// </summary>
    public sealed class Program : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "usecases-tests-" + Guid.NewGuid().ToString("N"));
        public readonly CommerceServer Commerce;
        public readonly string SupportPrefix;
        public SupportServer Support;
        public readonly List<string> Alerts = new List<string>();
        public readonly Queue<DialogResult> AlertAnswers = new Queue<DialogResult>();
        public readonly List<string> Filters = new List<string>();
        public TaxReturnUseCaseController Controller;

        public Program()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Folder, "data"));
            Environment.SetEnvironmentVariable("ESD_PROGRAM_DIR", Folder);
            string commerce = Prefix();
            SupportPrefix = Prefix();
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config"),
                "<Root><ProductUrl><entry key=\"EntitlementRequestURL\" value=\"" + commerce + "\"/>" +
                "<entry key=\"EntitlementPurchaseURL\" value=\"" + commerce + "\"/>" +
                "<entry key=\"LiveCommunityURL\" value=\"" + SupportPrefix + "community/page\"/>" +
                "<entry key=\"LiveCommunityPulseURL\" value=\"" + SupportPrefix + "community/pulse\"/>" +
                "<entry key=\"FeedbackURL\" value=\"" + SupportPrefix + "feedback\"/></ProductUrl></Root>");
            Commerce = new CommerceServer(commerce);
            Commerce.Start();
            StartSupport();
            EngineApp.Current = new EngineApp(Path.Combine(Folder, "engine"));
            ServiceManager.RegisterServices();

            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.DialogPrompt, OnDialogPrompt);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.DialogPrompt, OnDialogPrompt);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.AlertPrompt, OnAlertPrompt);
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.AlertPrompt, OnAlertPrompt);
        }

        private static string Prefix()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public void StartSupport()
        {
            Support = new SupportServer(SupportPrefix, Path.Combine(Folder, "outbox"));
            Support.Start();
        }

        /// <summary>The file the next file dialog answers with; null cancels it.</summary>
        public string NextFile { get; set; }

        /// <summary>
        /// Forms are shown modally (tests act on them with WhenShown); a file dialog is answered
        /// with NextFile, as a user picking that file would.
        /// </summary>
        private object OnDialogPrompt(object sender, EventArgs e)
        {
            CommonDialogPromptProxy common = sender as CommonDialogPromptProxy;
            if (common == null)
            {
                return ((IDialogPrompt)sender).ShowModal();
            }
            FileDialog dialog = (FileDialog)typeof(CommonDialogPromptProxy).GetField("myDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(common);
            Filters.Add(dialog.Filter);
            string file = NextFile;
            NextFile = null;
            if (file == null)
            {
                return DialogResult.Cancel;
            }
            dialog.FileName = file;
            return DialogResult.OK;
        }

        private object OnAlertPrompt(object sender, EventArgs e)
        {
            AlertEventArgs alert = (AlertEventArgs)e;
            Alerts.Add(alert.Prompt);
            alert.Result = AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : DialogResult.OK;
            return alert;
        }

        /// <summary>Runs act on the form of type T once it is shown (by the call that follows).</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        public static void Click(Button button)
        {
            button.PerformClick();
        }

        /// <summary>Clicks Buy, then Cancel when the purchase did not go through.</summary>
        public static void BuyOrCancel(PurchaseView view)
        {
            Click((Button)view.AcceptButton);
            if (view.DialogResult == DialogResult.None)
            {
                Click((Button)view.CancelButton);
            }
        }

        /// <summary>Back to the unpaid trial: the entitlement cache is dropped.</summary>
        public void Unpaid()
        {
            string data = Path.Combine(Folder, "data");
            if (Directory.Exists(data))
            {
                foreach (string file in Directory.GetFiles(data, "Entitlement.dat", SearchOption.AllDirectories))
                {
                    File.Delete(file);
                }
            }
            EntitlementService.Instance.InitEntitlementService();
        }

        /// <summary>The program's start (licence accepted by a click), then the tax return controller.</summary>
        public void Start()
        {
            if (Controller != null)
            {
                return;
            }
            Environment.SetEnvironmentVariable("ESD_DATA_DIR", Path.Combine(Folder, "esd"));
            if (LicensePresenter.IsShowLicense())
            {
                WhenShown<LicenseView>(view => Click((Button)view.AcceptButton));
            }
            new StartupUseCaseController().Run(null, null, null);
            Controller = new TaxReturnUseCaseController();
        }

        public string PathOf(string name)
        {
            return Path.Combine(Folder, name);
        }

        public void Dispose()
        {
            if (Controller != null)
            {
                Controller.Dispose();
            }
            EngineApp.Current.Close();
            Support.Dispose();
            Commerce.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("program")]
    public class ProgramCollection : ICollectionFixture<Program>
    {
    }
}
