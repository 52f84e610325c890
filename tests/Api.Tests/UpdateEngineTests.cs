/*
 * Each test registers its own application. Where updates are involved, it fills a TestServer
 * catalog before UpdateManagerModel.CheckForUpdates runs. Installed products are recorded
 * beforehand with MsiHelper.RecordProduct, and install results are read back with
 * GetProductVersion. The usual sequence is check, GetAvailableUpdates, then DownloadUpdates or
 * InstallUpdates. Outcomes are then read from model properties or from the activities listed by
 * DeliveryPackageDataAccessor. The IPC test registers a remoting channel under its own pipe name
 * and undoes its setup in finally.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.Net;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Xunit;

// The update engine against the loopback update server and the installer record: check, download
// and install, start-up and recent-update queries, diagnostics upload, the elevated
// helper over IPC, and the applicability, download, retry and upload rules they rest on.
public class UpdateEngineTests
{
    [Fact]
    public void CheckFindsTwoUpdatesThatAreDownloadedAndInstalled()
    {
        string appId = Store.Register();
        string product = TestServer.Code(), patched = TestServer.Code();
        // Only the patched product is recorded, at 1.0, so the patch to 1.1 applies. The
        // unrecorded product's installer applies as well.
        MsiHelper.RecordProduct(patched, "1.0");
        using (var server = new TestServer(appId))
        {
            server.AddProduct(appId, "Tool", product, "2.0", true);
            server.AddPatch(appId, "Fix", 2, patched, "1.1");
            var model = new UpdateManagerModel(appId);
            model.CheckForUpdates();

            Collection<UpdatePackage> updates = model.GetAvailableUpdates();
            // The patch is expected ahead of the product in the available list.
            Assert.Equal(new[] { "Fix", "Tool" }, updates.Select(u => u.InternalName));
            Assert.False(updates[0].HasEndUserLicenseAgreement);
            // The licence file is present locally right after the check, before any download or
            // install.
            Assert.True(File.Exists(updates[1].EndUserLicenseAgreement.LocalPath));
            bool canceled;
            model.InstallUpdates(updates, null, out canceled);

            Assert.Equal("2.0", MsiHelper.GetProductVersion(product));
            Assert.Equal("1.1", MsiHelper.GetProductVersion(patched));
            Assert.Empty(model.GetAvailableUpdates());
            // The first read of RecentUpdateActivities finds both installs successful. The second
            // read is expected to be empty, so reading the list uses it up.
            Assert.Equal(2, model.RecentUpdateActivities.Count(a => a.IsSuccessful));
            Assert.Empty(model.RecentUpdateActivities);
        }
    }

    [Fact]
    public void StartupAndRecentUpdatesFollowTheDownloadAndTheInstall()
    {
        string appId = Store.Register();
        using (var server = new TestServer(appId))
        {
            server.AddProduct(appId, "Tool", TestServer.Code(), "1.0");
            var ux = new UpdateManagerUX(appId);
            var model = new UpdateManagerModel(appId);
            model.CheckForUpdates();
            // A check alone does not make startup updates available. Only the download below does.
            Assert.False(ux.AreStartupUpdatesAvailable);

            bool canceled;
            model.DownloadUpdates(model.GetAvailableUpdates(), out canceled);
            Assert.True(ux.AreStartupUpdatesAvailable);
            Assert.False(ux.AreRecentUpdateActivitiesAvailable);

            // GetAvailableStartupUpdates returns what was downloaded. Installing it clears the
            // startup flag and makes recent activities available.
            model.InstallUpdates(model.GetAvailableStartupUpdates(), null, out canceled);
            Assert.False(ux.AreStartupUpdatesAvailable);
            Assert.True(ux.AreRecentUpdateActivitiesAvailable);
        }
    }

    [Fact]
    public void UploadSendsTheUnsentActivitiesAndMarksThemSent()
    {
        string appId = Store.Register();
        ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;
        settings.PermitDiagnosticDataUpload = true;
        // The model is created before the failed check, and its delivery targets are reused for
        // the upload below.
        var model = new UpdateManagerModel(appId);
        // No update server is set: the failed check is an unsent activity.
        Assert.Throws<RequiredConfigEntryMissingException>(() => model.CheckForUpdates());

        // An UpdateServer serves here as the metrics receiver and saves what is posted under
        // ReceivedFolder.
        using (var metrics = new UpdateServer(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "metrics-" + Guid.NewGuid().ToString("N"))).FullName))
        {
            settings.MetricsServer = metrics.Address;
            // The upload method is called directly, so the upload has run by the next line.
            new UploadDiagnosticDataWorker(appId).UploadDiagnosticDataThread(model.GetDeliveryTargets());
            // A single received file must hold both the registration event and the failed check,
            // so both unsent activities go out in one upload.
            string events = File.ReadAllText(Assert.Single(Directory.GetFiles(metrics.ReceivedFolder)));
            Assert.Contains("RegistrationEvent", events);
            Assert.Contains("CheckForUpdatesFailureEvent", events);
        }
        var accessor = new DeliveryPackageDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(appId));
        Assert.Empty(accessor.GetUnsentActivities(ApplicationDescriptor.FromDatabase(appId)));
    }

    [Fact]
    public void ElevatedUtilitiesOverIpcSwitchTheFirewallRulesAndRaiseTheSettingNotice()
    {
        string pipe = "esd-" + Guid.NewGuid().ToString("N");
        Environment.SetEnvironmentVariable("ESD_IPC_PIPE", pipe);
        // The pipe name is set in ESD_IPC_PIPE and used as both channel name and port name.
        // ElevatedUtilities is then served as a singleton at the proxy's URI.
        var channel = new IpcChannel(new Hashtable { { "name", pipe }, { "portName", pipe } }, null, null);
        ChannelServices.RegisterChannel(channel, false);
        RemotingConfiguration.RegisterWellKnownServiceType(typeof(ElevatedUtilities), ElevatedUtilitiesProxy.Uri, WellKnownObjectMode.Singleton);
        // Null is passed, unlike the local instance used in RegistrationAndSettingsTests, so that
        // this test goes through the channel registered above.
        ElevatedUtilitiesProxy.BypassRemoting(null);
        string rules = Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Firewall.txt");
        // Each line reads kind|rule name|enabled: one V2 rule on and four Advanced rules off.
        File.WriteAllLines(rules, new[] { "V2|" + ElevatedUtilities.sFirewallV2RuleName + "|True",
            "Advanced|" + ElevatedUtilities.sUdpInAdvancedFirewallRuleName + "|False", "Advanced|" + ElevatedUtilities.sUdpOutAdvancedFirewallRuleName + "|False",
            "Advanced|" + ElevatedUtilities.sTcpInAdvancedFirewallRuleName + "|False", "Advanced|" + ElevatedUtilities.sTcpOutAdvancedFirewallRuleName + "|False" });
        string changed = null;
        EventHandler<UpdateSettingUpdatedEventArgs> handler = (sender, e) => changed = e.ApplicationId;
        ElevatedUtilities.UpdateSettingUpdated += handler;
        try
        {
            string appId = Store.Register();
            ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
            settings.SharedDownloadsServer = true;
            settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;

            Assert.Equal(appId, changed);
            // After turning on shared downloads, the V2 line is expected to be gone, with TcpIn,
            // UdpIn and UdpOut on and TcpOut still off. Lines are sorted ordinally because the
            // order they are written in is not asserted.
            Assert.Equal(new[] {
                "Advanced|" + ElevatedUtilities.sTcpInAdvancedFirewallRuleName + "|True", "Advanced|" + ElevatedUtilities.sTcpOutAdvancedFirewallRuleName + "|False",
                "Advanced|" + ElevatedUtilities.sUdpInAdvancedFirewallRuleName + "|True", "Advanced|" + ElevatedUtilities.sUdpOutAdvancedFirewallRuleName + "|True" },
                File.ReadAllLines(rules).OrderBy(line => line, StringComparer.Ordinal));
        }
        finally
        {
            // Each step undoes the setup above, so later tests in the same process see no handler,
            // rules file, channel or pipe variable.
            ElevatedUtilities.UpdateSettingUpdated -= handler;
            File.Delete(rules);
            ChannelServices.UnregisterChannel(channel);
            Environment.SetEnvironmentVariable("ESD_IPC_PIPE", null);
        }
    }

    [Fact]
    public void ApplicabilitySkipsWhatIsInstalledKeepsTheNewestLeapFrogAndOrdersThePatches()
    {
        string appId = Store.Register();
        string x = TestServer.Code(), y = TestServer.Code(), z = TestServer.Code();
        // X and y are installed at 1.0 and z at 2.0, while W's product is never recorded.
        MsiHelper.RecordProduct(x, "1.0");
        MsiHelper.RecordProduct(y, "1.0");
        MsiHelper.RecordProduct(z, "2.0");
        using (var server = new TestServer(appId))
        {
            server.AddPatch(appId, "P12", 2, x, "1.2");
            server.AddPatch(appId, "P11", 3, x, "1.1");
            server.AddPatch(appId, "P10", 4, x, "1.0");
            server.AddPatch(appId, "L2", 5, y, "2.0", "LeapFrog");
            server.AddPatch(appId, "L3", 6, y, "3.0", "LeapFrog");
            server.AddProduct(appId, "Z", z, "2.0");
            server.AddProduct(appId, "W", TestServer.Code(), "1.0");
            var model = new UpdateManagerModel(appId);
            model.CheckForUpdates();

            // P10 targets the installed 1.0 and is skipped. P11 and P12 both apply and are
            // expected in updated-version order, although P12 was published earlier. Of the two
            // LeapFrog patches for y, only the newest, L3, is kept. Z is already at 2.0 and is
            // skipped, and W is offered.
            Assert.Equal(new[] { "P11", "P12", "L3", "W" }, model.GetAvailableUpdates().Select(u => u.InternalName));
        }
    }

    [Fact]
    public void DownloadFallsBackToHttpAndLogsTheFileThatFailed()
    {
        string appId = Store.Register();
        using (var server = new TestServer(appId))
        {
            server.AddProduct(appId, "Tool", TestServer.Code(), "1.0");
            var model = new UpdateManagerModel(appId);
            model.CheckForUpdates();
            string file = Directory.GetFiles(server.Server.Folder, "Tool.msi", SearchOption.AllDirectories)[0];
            // The package file is moved away after the check, so the listed update exists but its
            // download cannot succeed.
            File.Move(file, file + ".away");
            Collection<UpdatePackage> updates = model.GetAvailableUpdates();
            bool canceled;

            Assert.Throws<UpdatePackageErrorSummaryException>(() => model.DownloadUpdates(updates, out canceled));
            var accessor = new DeliveryPackageDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(appId));
            var failure = (DownloadUpdateActivity)Assert.Single(accessor.GetAllActivities(null, null, null), a => a is DownloadUpdateActivity);
            Assert.True(failure.IsFailure);
            Assert.EndsWith("/packages/Tool/Tool.msi", failure.FailedFileUrl);
            // After the failed attempt, the same update object stays ready to download.
            Assert.Equal(DeliveryPackageDownloadPhase.ReadyToDownload, updates[0].DownloadPhase);

            File.Move(file + ".away", file);
            // With the file back in place, the same objects are downloaded again and complete.
            model.DownloadUpdates(updates, out canceled);
            Assert.Equal(DeliveryPackageDownloadPhase.DownloadCompleted, updates[0].DownloadPhase);
        }
    }

    [Fact]
    public void AFailedInstallOfAPatchWithAFallbackIsOfferedAgainInFallbackMode()
    {
        string appId = Store.Register();
        string product = TestServer.Code();
        MsiHelper.RecordProduct(product, "1.0");
        using (var server = new TestServer(appId))
        {
            DeliveryPackageData data = server.AddPatch(appId, "Fix", 1, product, "1.1");
            // The content is replaced with two files. The first file's digest is set to "00",
            // which cannot match its SHA-256, while the fallback patch points at Full.msp for the
            // same product and version. Publish is called again because the record changed after
            // AddPatch had already published it.
            data.FileContent = server.Content("Fix", "Fix.msp", "Full.msp");
            data.FileContent.FileReferences[0].Signature.Value = "00";
            data.MicrosoftPatchSet.FallbackPatch = new FallbackPatchData { MicrosoftPatchData = new MicrosoftPatchData {
                PatchXml = TestServer.PatchXml(TestServer.Code(), product, "1.1"), PatchFileName = "Full.msp" } };
            server.Publish();
            var model = new UpdateManagerModel(appId);
            model.CheckForUpdates();
            bool canceled;

            Assert.Throws<UpdatePackageErrorSummaryException>(() => model.InstallUpdates(model.GetAvailableUpdates(), null, out canceled));
            Assert.Equal("Fix", Assert.Single(model.RetryableUpdates).InternalName);
            UpdatePackage retry = Assert.Single(model.GetAvailableUpdates());
            // The package offered again is expected to be in fallback mode, and installing it
            // brings the product to 1.1.
            Assert.True(retry.FallbackMode);
            model.InstallUpdates(new Collection<UpdatePackage> { retry }, null, out canceled);
            Assert.Equal("1.1", MsiHelper.GetProductVersion(product));
        }
    }

    [Fact]
    public void UploadIsHeldBackWithoutPermissionOrWhenSendingIsOff()
    {
        string appId = Store.Register();
        ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;
        var worker = new UploadDiagnosticDataWorker(appId);
        // Diagnostic upload has not been permitted yet.
        Assert.False(worker.IsMetricsSendingAllowed());

        settings.PermitDiagnosticDataUpload = true;
        Assert.True(worker.IsMetricsSendingAllowed());
        settings.IsSendingEnabled = false;
        // Even with permission granted, turning sending off is expected to stop the upload.
        Assert.False(worker.IsMetricsSendingAllowed());
    }
}
