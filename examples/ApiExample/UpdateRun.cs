// The "update <server folder>" verb: serves the folder (UpdateServer beside this file) as the loopback
// update and metrics server, registers and sets up "ExampleApp" (installed as a product at 1.0),
// checks for updates, asks to accept each licence agreement, installs the updates and prints them and
// the activities that the engine uploaded to the metrics server.
//   echo y | mono ApiExample.exe update UpdateServer
using System;
using System.Collections.ObjectModel;
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.Net;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

static partial class Program
{
    // The product that installed the application itself.
    const string AppProductCode = "{6F1D2C3A-0B4E-4C5D-9E8F-1A2B3C4D5E6F}";

    static void Update(string folder)
    {
        using (var server = new UpdateServer(Path.GetFullPath(folder)))
        {
            // The application's update and metrics servers are settings; here they are this loopback server.
            Environment.SetEnvironmentVariable("ESD_UPDATE_SERVER", server.Address);
            Environment.SetEnvironmentVariable("ESD_METRICS_SERVER", server.Address + "metrics");
            server.ReceivedFolder = Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "MetricsReceived");
            if (Directory.Exists(server.ReceivedFolder)) Directory.Delete(server.ReceivedFolder, true);
            HostUpdateService();
            Register();
            ChangeSettings();
            if (!MsiHelper.IsProductInstalled(AppProductCode)) MsiHelper.RecordProduct(AppProductCode, "1.0");

            var model = new UpdateManagerModel(AppId);
            model.CheckForUpdates();
            var accepted = new Collection<UpdatePackage>();
            Collection<UpdatePackage> updates = model.GetAvailableUpdates();
            if (updates.Count == 0) Console.WriteLine("No updates available.");
            foreach (UpdatePackage update in updates)
            {
                Console.WriteLine("Update: {0} ({1}, {2})", update.DisplayTitle, update.Importance, update.DisplayableContentSize);
                if (update.HasEndUserLicenseAgreement)
                {
                    Console.WriteLine("  Licence agreement: " + File.ReadAllText(update.EndUserLicenseAgreement.LocalPath).Trim());
                    Console.Write("  Accept it? [y/N] ");
                    string answer = Console.ReadLine();
                    Console.WriteLine();
                    if (answer == null || answer.Trim().ToLowerInvariant() != "y")
                    {
                        update.DeclineEndUserLicenseAgreement();
                        Console.WriteLine("  Declined: not installed.");
                        continue;
                    }
                    update.AcceptEndUserLicenseAgreement();
                }
                accepted.Add(update);
            }
            bool canceled;
            model.InstallUpdates(accepted, null, out canceled);
            foreach (UpdateActivity activity in model.RecentUpdateActivities)
            {
                Console.WriteLine("Installed: {0}: {1}", activity.UpdatePackage.DisplayTitle, activity.IsSuccessful ? "succeeded" : "failed, " + activity.ErrorMessage);
            }
            Console.WriteLine("Installer: application product at {0}, help product at {1}", MsiHelper.GetProductVersion(AppProductCode),
                MsiHelper.GetProductVersion("{7A2E3D4B-1C5F-4D6E-8F9A-2B3C4D5E6F70}") is string v && v.Length > 0 ? v : "(not installed)");

            // The engine uploads the unsent activities on a thread of its own after the install.
            for (int i = 0; i < 100 && UploadedInstalls(server.ReceivedFolder) < accepted.Count; i++) System.Threading.Thread.Sleep(100);
            foreach (string file in Directory.Exists(server.ReceivedFolder) ? Directory.GetFiles(server.ReceivedFolder) : new string[0])
            {
                var events = new System.Xml.XmlDocument();
                events.Load(file);
                foreach (System.Xml.XmlAttribute type in events.SelectNodes("//@*[local-name()='type']"))
                {
                    Console.WriteLine("Uploaded to the metrics server: " + type.Value);
                }
            }
        }
    }

    static int UploadedInstalls(string folder)
    {
        int count = 0;
        foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0])
        {
            count += File.ReadAllText(file).Split(new[] { "\"InstallPackage" }, StringSplitOptions.None).Length - 1;
        }
        return count;
    }
}
