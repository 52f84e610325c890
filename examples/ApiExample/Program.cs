// Example host of the update-client API (folder 006).
//   mono ApiExample.exe        registers "ExampleApp", changes its settings, adds a notification
//                              to its catalog and marks it read, then prints what the store holds
//   mono ApiExample.exe show   prints what the store holds (run it as a second process)
//   mono ApiExample.exe dialog <type> [<update server folder>]   opens an update dialog from a host
//                              window (DialogHost.cs)
//   mono ApiExample.exe update <server folder>   checks for, downloads and installs updates (UpdateRun.cs)
// The store lives under ESD_DATA_DIR (default: ~/.local/share/Esd).
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc;
using Intuit.Jalrato.Esd.WinClient.Api.Notifications;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Mono.Data.Sqlite;

static partial class Program
{
    /// <summary>
    /// The application id used for every call in these files: registration, settings lookups, the
    /// store folder under Applications, the notification model and the update dialogs and update
    /// run.
    /// </summary>
    const string AppId = "ExampleApp";

    /// <summary>
    /// Arguments pick a verb: "update" needs exactly two arguments, and "dialog" needs at least
    /// two, with a third taken as the server folder. No arguments runs the full setup and then
    /// prints. Any other list, such as "show" or "update a b", only prints. For example, "dialog
    /// Update" calls ShowUpdateDialog("Update", null).
    /// </summary>
    static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "update")
        {
            Update(args[1]);
            return;
        }
        if (args.Length >= 2 && args[0] == "dialog")
        {
            ShowUpdateDialog(args[1], args.Length > 2 ? args[2] : null);
            return;
        }
        if (args.Length == 0)
        {
            // The service is hosted first so that the API calls that follow can reach it over IPC.
            HostUpdateService();
            Register();
            ChangeSettings();
            AddNotification();
            // The model reads back the notification that AddNotification wrote straight into the
            // store. Marking the first one read is what Show later prints as [read].
            var model = new NotificationManagerModel(AppId);
            model.GetNotificationsFromLocalMachine(NotificationReadStatus.ReadOrUnread)[0].MarkAsRead();
        }
        // Reached by the setup run and by every argument list not taken above, so a second process
        // reads only what the first one stored.
        Show();
    }

    // The update service answers the API's calls over IPC; this host plays that part.
    static void HostUpdateService()
    {
        // The pipe name comes from the same utilities the API uses, so the API's calls arrive
        // here. Registering a channel whose name is already registered throws, so each verb calls
        // this once per process.
        ChannelServices.RegisterChannel(new IpcChannel(NetworkUtilities.IpcPipeName), false);
        // Singleton mode makes one ElevatedUtilities instance answer every call made to the URI
        // the proxy uses.
        RemotingConfiguration.RegisterWellKnownServiceType(typeof(ElevatedUtilities), ElevatedUtilitiesProxy.Uri, WellKnownObjectMode.Singleton);
        // The handler only prints, so the output shows when a settings change reaches the service.
        ElevatedUtilities.UpdateSettingUpdated += (sender, e) => Console.WriteLine("Update service: the update setting of {0} changed", e.ApplicationId);
    }

    static void Register()
    {
        var reporter = new ReporterSettingsDescriptor(new ProblemReporterSettingsDescriptor("reports"), "Example", "1.0");
        // The application and its one component are registered together, so Show later reports
        // "components: 1" and one component line.
        var app = new ApplicationDescriptor(AppId, "EXAMPLE", "ExampleApp", "Example Application", "1.0", reporter);
        app.Components.Add(new ComponentDescriptor("ExampleHelp", "EXAMPLE", "ExampleHelp", "Example Help", "1.0"));
        RegistrationManager.Register(app);
    }

    static void ChangeSettings()
    {
        ApplicationSettings settings = ConfigurationManager.GetSettings(AppId);
        settings.AutoUpdateSetting = AutomaticUpdateSetting.AutoInstall;
        // DateTime.Today.AddHours(3) is 03:00 today. Only the time of day matters in the output:
        // Show prints it through "HH:mm" as "03:00", after the two days.
        settings.AutoInstallSchedule = new InstallSchedule(DateTime.Today.AddHours(3), DaysOfWeek.Monday | DaysOfWeek.Thursday);
        settings.PermitDiagnosticDataUpload = true;
        settings.SharedDownloadsClient = true;
        settings.SharedDownloadsServer = false;
        // The component has its own setting, separate from the application's. Show prints
        // AutoCheck for ExampleHelp and AutoInstall for the application.
        ConfigurationManager.GetSettings(AppId, "ExampleHelp").AutoUpdateSetting = AutomaticUpdateSetting.AutoCheck;
    }

    // Stands in for the update service's catalog sync: one notification package for the application.
    static void AddNotification()
    {
        var data = new DeliveryPackageData
        {
            DeliveryPackageType = DeliveryPackageType.NotificationPackage,
            Domain = "EXAMPLE", InternalName = "Welcome", MajorVersion = 1, MinorVersion = 0,
            PublishingPhase = "Live", MinimumSupportedClientVersion = "1.0",
            DeliveryTarget = new DeliveryTargetData { Domain = "EXAMPLE", Name = "ExampleApp", Version = "1.0", Platform = "Windows" },
            FileContent = new FileContentData { FileReferences = new FileReferenceData[0] },
            Notification = new NotificationData { To = "All users", From = "Example", Subject = "Welcome",
                Body = "Updates are on.", Importance = "Normal", Sensitivity = "Normal", RecipientType = "User" }
        };
        var xml = new StringWriter();
        // A StringWriter reports UTF-16, so the XML declaration in the stored text names utf-16.
        new System.Xml.Serialization.XmlSerializer(typeof(DeliveryPackageData)).Serialize(xml, data);
        // The store is <data dir>/Applications/ExampleApp/Esd.sqlite. Its tables are expected to
        // exist already before the insert below runs.
        string store = Path.Combine(Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Applications"), AppId);
        using (var connection = new SqliteConnection("Data Source=" + Path.Combine(store, "Esd.sqlite") + ";Version=3;"))
        {
            connection.Open();
            var command = connection.CreateCommand();
            // OR REPLACE swaps out a row that collides on a unique key of the table instead of
            // failing. The subquery finds the id of the top-level target (empty ParentName) that
            // Register stored for EXAMPLE/ExampleApp/1.0. With no such row it yields NULL.
            command.CommandText = "INSERT OR REPLACE INTO DeliveryPackage (DeliveryTargetId, UniqueId, DeliveryPackageType, Domain, InternalName, MajorVersion, MinorVersion, Xml) "
                + "VALUES ((SELECT Id FROM DeliveryTarget WHERE Domain = @d AND ParentName = '' AND Name = @n AND Version = @v), @u, @t, @d, @i, 1, 0, @x)";
            command.Parameters.Add(new SqliteParameter("@d", "EXAMPLE"));
            command.Parameters.Add(new SqliteParameter("@n", "ExampleApp"));
            command.Parameters.Add(new SqliteParameter("@v", "1.0"));
            // The id joins domain, parent name (empty here, hence "~~"), name, version, platform,
            // internal name, major and minor version with "~".
            command.Parameters.Add(new SqliteParameter("@u", "EXAMPLE~~ExampleApp~1.0~Windows~Welcome~1~0"));
            command.Parameters.Add(new SqliteParameter("@t", data.DeliveryPackageType));
            command.Parameters.Add(new SqliteParameter("@i", data.InternalName));
            command.Parameters.Add(new SqliteParameter("@x", xml.ToString()));
            command.ExecuteNonQuery();
        }
    }

    static void Show()
    {
        // Everything is read back from the store rather than from memory, so a separate "show"
        // process prints the same data.
        ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(AppId);
        Console.WriteLine("Application: {0} ({1} {2} {3}), components: {4}", app.ApplicationId, app.DisplayName, app.Name, app.Version, app.Components.Count);
        foreach (ComponentDescriptor component in app.Components)
        {
            Console.WriteLine("  Component: {0} ({1}), setting: {2}", component.ComponentId, component.DisplayName,
                ConfigurationManager.GetSettings(AppId, component.ComponentId).AutoUpdateSetting);
        }
        ApplicationSettings settings = ConfigurationManager.GetSettings(AppId);
        Console.WriteLine("Setup required: {0}", new UpdateManagerUX(AppId).IsSetupRequired);
        Console.WriteLine("AutoUpdateSetting: {0}", settings.AutoUpdateSetting);
        InstallSchedule schedule = settings.AutoInstallSchedule;
        // A missing schedule prints "none". Otherwise the days are followed by the time, for
        // example "at 03:00".
        Console.WriteLine("AutoInstallSchedule: {0}", schedule == null ? "none" : schedule.DaysOfWeek + " at " + schedule.TimeOfDay.ToString("HH:mm"));
        Console.WriteLine("PermitDiagnosticDataUpload: {0}", settings.PermitDiagnosticDataUpload);
        Console.WriteLine("SharedDownloadsClient: {0}, SharedDownloadsServer: {1}", settings.SharedDownloadsClient, settings.SharedDownloadsServer);
        // ReadOrUnread lists both kinds, so the notification marked read in the setup run still
        // appears.
        foreach (NotificationPackage notification in new NotificationManagerModel(AppId).GetNotificationsFromLocalMachine(NotificationReadStatus.ReadOrUnread))
        {
            Console.WriteLine("Notification: \"{0}\" from {1}: {2} [{3}]", notification.Subject, notification.From, notification.Body,
                notification.IsRead ? "read" : "unread");
        }
    }
}
