// The "dialog <type>" verb: a host window that opens one of the update dialogs the way an
// application does (UpdateManagerUX.Create…Dialog().ShowDialog(owner)); the update program runs in
// the updater beside this example and the result comes back here and is printed.
//   mono ApiExample.exe dialog Update|SetAutomaticUpdateSetting|AskUserCheckForUpdates|
//                              RemindUserCheckForUpdates|ViewUpdateHistory|RecentUpdates [<folder>]
// With a folder, a loopback update server serves it (its catalog.xml and package files) while the
// dialog runs; the update program, a child process, finds it through ESD_UPDATE_SERVER.
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.Net;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;

static partial class Program
{
    static void ShowUpdateDialog(string dialogType, string updateServerFolder)
    {
        UpdateServer server = null;
        if (updateServerFolder != null)
        {
            server = new UpdateServer(Path.GetFullPath(updateServerFolder));
            Environment.SetEnvironmentVariable("ESD_UPDATE_SERVER", server.Address);
            Environment.SetEnvironmentVariable("ESD_METRICS_SERVER", server.Address + "metrics");
        }
        HostUpdateService();
        Register();
        if (!MsiHelper.IsProductInstalled(AppProductCode)) MsiHelper.RecordProduct(AppProductCode, "1.0");
        var owner = new Form { Text = "Example Application", Width = 360, Height = 160 };
        owner.Shown += delegate
        {
            var ux = new UpdateManagerUX(AppId);
            switch (dialogType)
            {
                case "Update":
                    UpdateDialogResult result = ux.CreateUpdateDialog().ShowDialog(owner);
                    Console.WriteLine("UpdateDialogResult: {0}", result);
                    break;
                case "SetAutomaticUpdateSetting":
                    Console.WriteLine("DialogResult: {0}", ux.CreateSetupDialog().ShowDialog(owner));
                    break;
                case "AskUserCheckForUpdates":
                    Console.WriteLine("DialogResult: {0}", ux.CreateAskUserCheckForUpdatesDialog().ShowDialog(owner));
                    break;
                case "RemindUserCheckForUpdates":
                    Console.WriteLine("DialogResult: {0}", ux.CreateRemindUserCheckForUpdatesDialog().ShowDialog(owner));
                    break;
                case "ViewUpdateHistory":
                    Console.WriteLine("DialogResult: {0}", ux.CreateViewUpdateHistoryDialog().ShowDialog(owner));
                    break;
                case "RecentUpdates":
                    Console.WriteLine("DialogResult: {0}", ux.CreateRecentUpdateActivitiesDialog().ShowDialog(owner));
                    break;
                default:
                    Console.WriteLine("Unknown dialog type: {0}", dialogType);
                    break;
            }
            owner.Close();
        };
        System.Windows.Forms.Application.Run(owner);
        if (server != null) server.Dispose();
    }
}
