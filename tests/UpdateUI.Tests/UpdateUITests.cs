/*
 * Drives the update client end to end from the test process. Each test registers an application in
 * the store and points it at a TestServer that offers patches and products, or at a socket that
 * never answers. It then opens a dialog through UpdateManagerUX or HostDialog. HostDialog's
 * callback receives each form as it appears and answers it by clicking a button found by its text,
 * so the forms the callback meets trace the path the workflow took. Results are read back from the
 * dialog's data, the recorded product versions, the application settings, the store's tables and
 * the problem report outbox.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Xunit;

public class UpdateUITests
{
    /// <summary>
    /// A static constructor runs once, before the first test creates an instance, so every test and
    /// every process it starts afterwards inherits the same ESD_PROGRAM_DIR.
    /// </summary>
    static UpdateUITests()
    {
        // The runner copies the assemblies away; the updater and the update program stay here.
        Environment.SetEnvironmentVariable("ESD_PROGRAM_DIR", AppDomain.CurrentDomain.BaseDirectory);
    }

    // The update dialog from its start: the host's dialog runs the updater, the updater runs the update program
    // over IPC, and the update program's result comes back (no updates: it ends without a window).
    [Fact]
    public void AHostsUpdateDialogRunsTheUpdaterAndTheUpdateProgramAndGetsItsResult()
    {
        string appId = Store.Register();
        using (var server = new TestServer(appId))
        {
            server.Publish();
            UpdateDialog dialog = new UpdateManagerUX(appId).CreateUpdateDialog();
            // Set to false so the no-updates outcome needs no answer from the test, since nothing
            // here clicks a button.
            dialog.NotifyWhenNoUpdatesAvailable = false;
            // A null owner is passed, and the status is read from the result that ShowDialog
            // returns.
            UpdateDialogResult result = dialog.ShowDialog(null);
            Assert.Equal(UpdateDialogStatus.NoUpdatesAvailable, result.Status);
        }
    }

    // The update workflow: check, list, licence agreement, download and install, results, status back to the host.
    [Fact]
    public void TheWorkflowChecksListsAsksForTheEulaInstallsAndReportsInstallCompleted()
    {
        string appId = Store.Register();
        string product = TestServer.Code(), help = TestServer.Code();
        // The product is recorded as installed at 1.0 so the patch to 1.1 has something to apply
        // to, while help is never recorded before the run.
        MsiHelper.RecordProduct(product, "1.0");
        using (var server = new TestServer(appId))
        {
            server.AddPatch(appId, "Fix", 1, product, "1.1");
            // There are two offers, a patch for the installed product and a new product carrying a
            // licence agreement, so the list must hold 2 and the EULA form must appear.
            server.AddProduct(appId, "Help", help, "1.0", eula: true);
            int listed = 0;
            var dialog = new HostDialog(appId, new UXUpdateDialogData());
            // The callback gets each form in turn: the list (count saved, then Install Now), the
            // licence (Accept) and the results (Close); any other form is left alone.
            dialog.Show(UXDialogType.Update, form =>
            {
                if (form is UpdatesAvailableForm)
                {
                    listed = ((UpdatesAvailableForm)form).AvailableUpdates.Count;
                    HostDialog.Click(form, "Install Now");
                }
                else if (form is EulaForm) HostDialog.Click(form, "Accept");
                else if (form is RecentUpdatesForm) HostDialog.Click(form, "Close");
            });

            // Both offers were acted on: the patched product reads 1.1 and the new product reads
            // its published 1.0.
            Assert.Equal(2, listed);
            Assert.Equal(UpdateDialogStatus.InstallCompleted, ((UXUpdateDialogData)dialog.Data).UpdateDialogResult.Status);
            Assert.Equal("1.1", MsiHelper.GetProductVersion(product));
            Assert.Equal("1.0", MsiHelper.GetProductVersion(help));
        }
    }

    [Fact]
    public void ADeclinedEulaIsPostponedAndNothingIsInstalled()
    {
        string appId = Store.Register();
        string help = TestServer.Code();
        using (var server = new TestServer(appId))
        {
            // Only the licensed product is offered, so declining it must leave exactly one
            // activity in the results.
            server.AddProduct(appId, "Help", help, "1.0", eula: true);
            ReadOnlyCollection<UpdateActivity> results = null;
            var dialog = new HostDialog(appId, new UXUpdateDialogData());
            dialog.Show(UXDialogType.Update, form =>
            {
                if (form is UpdatesAvailableForm) HostDialog.Click(form, "Install Now");
                else if (form is EulaForm) HostDialog.Click(form, "Decline");
                else if (form is RecentUpdatesForm)
                {
                    // Captured from the results form; if that form never appears this stays null
                    // and the Single assertion below fails.
                    results = ((RecentUpdatesForm)form).RecentUpdates;
                    HostDialog.Click(form, "Close");
                }
            });

            Assert.Equal(ActivityStatus.Postponed, Assert.Single(results).ResultCode);
            // Declining defers rather than cancels, so the host sees updates still available and
            // the product stays uninstalled.
            Assert.Equal(UpdateDialogStatus.UpdatesAvailableButDeferred, ((UXUpdateDialogData)dialog.Data).UpdateDialogResult.Status);
            Assert.False(MsiHelper.IsProductInstalled(help));
        }
    }

    [Fact]
    public void AFailedInstallWithARetryableUpdateFallsBackAndInstallsItAgain()
    {
        string appId = Store.Register();
        string product = TestServer.Code();
        MsiHelper.RecordProduct(product, "1.0");
        using (var server = new TestServer(appId))
        {
            var data = server.AddPatch(appId, "Fix", 1, product, "1.1");
            // The content now holds both Fix.msp and Full.msp, so the file the fallback names
            // below is part of the download.
            data.FileContent = server.Content("Fix", "Fix.msp", "Full.msp");
            // The first file reference's signature is overwritten so that installing the patch
            // fails and the fallback below is taken.
            data.FileContent.FileReferences[0].Signature.Value = "00";
            // The fallback has a patch code of its own but targets the same product and version
            // 1.1, so reaching 1.1 shows an install succeeded after the failure.
            data.MicrosoftPatchSet.FallbackPatch = new Intuit.Jalrato.Esd.Core.Portable.Definitions.FallbackPatchData
            {
                MicrosoftPatchData = new Intuit.Jalrato.Esd.Core.Portable.Definitions.MicrosoftPatchData
                {
                    PatchXml = TestServer.PatchXml(TestServer.Code(), product, "1.1"), PatchFileName = "Full.msp"
                }
            };
            // Published after the data is altered, so the altered patch is what the server offers.
            server.Publish();
            var dialog = new HostDialog(appId, new UXUpdateDialogData());
            dialog.Show(UXDialogType.Update, form =>
            {
                if (form is UpdatesAvailableForm) HostDialog.Click(form, "Install Now");
                else if (form is RecentUpdatesForm) HostDialog.Click(form, "Close");
            });

            Assert.Equal("1.1", MsiHelper.GetProductVersion(product));
            Assert.Equal(UpdateDialogStatus.InstallCompleted, ((UXUpdateDialogData)dialog.Data).UpdateDialogResult.Status);
        }
    }

    [Fact]
    public void CancelingTheCheckTellsTheHostCanceled()
    {
        string appId = Store.Register();
        // A server that takes the request and never answers.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            // The port is read back from the listener's bound endpoint.
            ConfigurationManager.GetSettings(appId).MessageServer = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
            var dialog = new HostDialog(appId, new UXUpdateDialogData());
            dialog.Show(UXDialogType.Update, form =>
            {
                // Only the check form is answered; its Cancel must end the whole dialog.
                if (form is CheckForUpdatesForm) HostDialog.Click(form, "Cancel");
            });

            // The host sees the cancel twice: as the update status and as the dialog's
            // DialogResult.
            Assert.Equal(UpdateDialogStatus.Cancel, ((UXUpdateDialogData)dialog.Data).UpdateDialogResult.Status);
            Assert.Equal(DialogResult.Cancel, dialog.Data.DialogResult);
        }
        finally
        {
            // Stopped in finally so the port is released even when an assertion fails.
            silent.Stop();
        }
    }

    // The setup dialog changes the application's settings; its answer reaches the host.
    [Fact]
    public void TheSetupDialogSavesTheUsersChoices()
    {
        string appId = Store.Register();
        // The negation of the stored value, so the later assertion can only pass if the dialog
        // saved the box's new state.
        bool upload = !ConfigurationManager.GetSettings(appId).PermitDiagnosticDataUpload;
        CheckBox sharing = null;
        // With the shared downloads settings hidden, Find is expected to give null for that box,
        // as asserted at the end.
        var dialog = new HostDialog(appId, new UXSetupDialogData { SharedDownloadsSettingsHidden = true });
        dialog.Show(UXDialogType.SetAutomaticUpdateSetting, form =>
        {
            HostDialog.Find<RadioButton>(form, "Ask me before checking").Checked = true;
            HostDialog.Find<CheckBox>(form, "Send diagnostic data").Checked = upload;
            sharing = HostDialog.Find<CheckBox>(form, "Share downloaded updates");
            // OK is clicked only after every control is set; the settings are then read back from
            // ConfigurationManager rather than from the form.
            HostDialog.Click(form, "OK");
        });

        ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
        Assert.Equal(DialogResult.OK, dialog.Data.DialogResult);
        Assert.Equal(AutomaticUpdateSetting.AskUserToCheck, settings.AutoUpdateSetting);
        Assert.Equal(upload, settings.PermitDiagnosticDataUpload);
        // Saving the dialog also clears the setup-required flag.
        Assert.False(settings.IsSetupRequired);
        Assert.Null(sharing);
    }

    /// <summary>
    /// Each row pairs a dialog with the button to click and the answer the host must get; only Not
    /// Now yields Cancel.
    /// </summary>
    [Theory]
    [InlineData(UXDialogType.AskUserCheckForUpdates, "Not Now", DialogResult.Cancel)]
    [InlineData(UXDialogType.RemindUserCheckForUpdates, "Check Now", DialogResult.OK)]
    [InlineData(UXDialogType.ViewUpdateHistory, "Close", DialogResult.OK)]
    [InlineData(UXDialogType.RecentUpdates, "Close", DialogResult.OK)]
    public void TheOtherDialogsGiveTheUsersAnswerBack(UXDialogType dialogType, string button, DialogResult expected)
    {
        string appId = Store.Register();
        var dialog = new HostDialog(appId, new UXDialogData());
        dialog.Show(dialogType, form => HostDialog.Click(form, button));

        Assert.Equal(expected, dialog.Data.DialogResult);
    }

    // "elevate" only reports admin rights, as the exit code.
    [Fact]
    public void ElevateReturnsWhetherTheUserIsAnAdministrator()
    {
        // The update program is started as a separate process with just the elevate argument;
        // UseShellExecute false starts it without the shell.
        string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Intuit.Jalrato.Esd.WinClient.Application.Update.exe");
        using (Process process = Process.Start(new ProcessStartInfo(program, "elevate") { UseShellExecute = false }))
        {
            process.WaitForExit();
            // Exit code 1 stands for an administrator and 0 for not, checked against the same test
            // run in this process.
            Assert.Equal(WindowsUtilities.IsCurrentUserRunningAsAnAdmin() ? 1 : 0, process.ExitCode);
        }
    }

    // An update program that crashes logs the error as an activity and sends a problem report.
    [Fact]
    public void ACrashOfTheUpdateProgramIsLoggedAndReported()
    {
        string appId = Store.Register();
        // Dropping a table the update program uses makes it crash, and the table name then serves
        // as the marker searched for in the log and in the report.
        Store.Execute(appId, "DROP TABLE DeliveryPackage");
        UpdateDialog dialog = new UpdateManagerUX(appId).CreateUpdateDialog();
        dialog.StartupMode = true;
        dialog.ShowDialog(null);

        // The cast relies on Execute returning the query's single value; the system activity's
        // message must name the dropped table.
        Assert.Contains("DeliveryPackage", (string)Store.Execute(appId, "SELECT ErrorMessage FROM ActivityLog WHERE ActivityType = 'System'"));
        // At least one outbox file must name both this application and the table, so reports left
        // by other tests cannot satisfy it.
        Assert.Contains(Directory.GetFiles(ProblemReporter.OutboxDirectory), file => File.ReadAllText(file).Contains(appId) && File.ReadAllText(file).Contains("DeliveryPackage"));
    }
}
