/*
 * Each test registers a fresh application through Store, sometimes with a "Help" component. The
 * tests then read it back through ApplicationDescriptor, ConfigurationManager and UpdateManagerUX.
 * Settings are written by assigning properties and checked through a later GetSettings call or a
 * new UX object. The last test uses Store.Execute to look at the rows that a settings change
 * leaves in the application's SQLite file.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Xunit;

// Registration (with its activity), application and component settings, and the set-up
// query of the update facade.
public class RegistrationAndSettingsTests
{
    [Fact]
    public void RegisteredApplicationIsReadBackWithItsComponentsAndActivity()
    {
        string appId = Store.Register("Help");

        // FromDatabase rebuilds the descriptor that Store.Register wrote, so its display name is
        // "Test " plus the id and its reporter product is "Product".
        ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(appId);
        Assert.Equal("Test " + appId, app.DisplayName);
        Assert.Equal("Product", app.ReporterSettings.ProductName);
        Assert.Equal("Help", Assert.Single(app.Components).ComponentId);
        var accessor = new DeliveryPackageDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(appId));
        // Registration is expected to log exactly one activity, a RegistrationActivity. All three
        // filter arguments are passed as null here.
        Assert.IsType<RegistrationActivity>(Assert.Single(accessor.GetAllActivities(null, null, null)));
    }

    [Fact]
    public void ChangedSettingsAreReadBackFromTheStore()
    {
        string appId = Store.Register("Help");
        // The proxy gets a local ElevatedUtilities, so elevated work started by the setters below
        // runs in this process. UpdateEngineTests instead passes null after registering an IPC
        // channel.
        ElevatedUtilitiesProxy.BypassRemoting(new ElevatedUtilities());
        ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoInstall;
        // Only the day of week and the time 04:30 are checked later, so the date part does not
        // affect the asserts.
        settings.AutoInstallSchedule = new InstallSchedule(new DateTime(2000, 1, 1, 4, 30, 0), DaysOfWeek.Friday);
        settings.PermitDiagnosticDataUpload = true;
        settings.SharedDownloadsServer = true;
        // This setting belongs to the Help component. The asserts expect it to leave the
        // application's AutoInstall untouched, and the other way round.
        ConfigurationManager.GetSettings(appId, "Help").AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;

        // Settings are fetched again instead of reusing the object written above.
        ApplicationSettings reread = ConfigurationManager.GetSettings(appId);
        Assert.Equal(AutomaticUpdateSetting.AutoInstall, reread.AutoUpdateSetting);
        Assert.Equal(DaysOfWeek.Friday, reread.AutoInstallSchedule.DaysOfWeek);
        // The time of day comes back as a DateTime, so it is compared as "HH:mm" text.
        Assert.Equal("04:30", reread.AutoInstallSchedule.TimeOfDay.ToString("HH:mm"));
        Assert.True(reread.PermitDiagnosticDataUpload);
        Assert.True(reread.SharedDownloadsServer);
        Assert.Equal(AutomaticUpdateSetting.AutoCheck, ConfigurationManager.GetSettings(appId, "Help").AutoUpdateSetting);
    }

    [Fact]
    public void SetupIsRequiredUntilAnAutomaticUpdateSettingIsChosen()
    {
        string appId = Store.Register();
        var ux = new UpdateManagerUX(appId);
        // No automatic update setting has been assigned yet for this new application.
        Assert.True(ux.IsSetupRequired);

        ConfigurationManager.GetSettings(appId).AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;

        // A new UX object is created for this check after the setting has been assigned.
        Assert.False(new UpdateManagerUX(appId).IsSetupRequired);
    }

    [Fact]
    public void UnknownApplicationsAndComponentsAreRefused()
    {
        string appId = Store.Register("Help");
        // An unknown component of a known application and an unknown application give different
        // exceptions.
        Assert.Throws<ComponentNotRegisteredException>(() => ConfigurationManager.GetSettings(appId, "Other"));
        Assert.Throws<ApplicationNotRegisteredException>(() => ConfigurationManager.GetSettings("NoSuchApp"));
        RegistrationManager.Unregister(appId, "Help");
        Assert.Throws<ComponentNotRegisteredException>(() => ConfigurationManager.GetSettings(appId, "Help"));

        // A component registered again after its removal can be removed again.
        ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(appId);
        // The component is added to the descriptor read back from the database and registered
        // again. It then gets stored settings before the second Unregister, so that removal is
        // tested with component settings present.
        app.Components.Add(new ComponentDescriptor("Help", "TEST", "Help", null, "1.0"));
        RegistrationManager.Register(app);
        ConfigurationManager.GetSettings(appId, "Help").AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;
        RegistrationManager.Unregister(appId, "Help");
        Assert.Throws<ComponentNotRegisteredException>(() => ConfigurationManager.GetSettings(appId, "Help"));
    }

    [Fact]
    public void LeavingADownloadModeCancelsTheOpenDownloadJobs()
    {
        string appId = Store.Register();
        ApplicationSettings settings = ConfigurationManager.GetSettings(appId);
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoDownload;
        // DownloadJob needs a package to point at. This application has exactly one
        // DeliveryPackage row, so the subquery below picks it.
        Store.AddPackage(appId, "MicrosoftInstallerSetUpdatePackage", "Patch");
        Store.Execute(appId, "INSERT INTO DownloadJob (DeliveryPackageId, JobId, StartDateTime) VALUES ((SELECT Id FROM DeliveryPackage), 'job1', CURRENT_TIMESTAMP)");

        // Assigning the same download mode again is expected to leave the open job unfinished.
        // SQLite counts come back as Int64, hence 0L.
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoDownload;
        Assert.Equal(0L, Store.Execute(appId, "SELECT COUNT(*) FROM DownloadJob WHERE FinishDateTime IS NOT NULL"));

        // Leaving the download mode is expected to finish the job and log a Download activity
        // whose error message is "Canceled".
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AskUserToCheck;

        Assert.Equal(1L, Store.Execute(appId, "SELECT COUNT(*) FROM DownloadJob WHERE FinishDateTime IS NOT NULL"));
        Assert.Equal("Canceled", Store.Execute(appId, "SELECT ErrorMessage FROM ActivityLog WHERE ActivityType = 'Download'"));
    }
}
