/*
 * Static helper shared by every test class. Register must come first for an application, because
 * AddPackage and Execute open that application's own Esd.sqlite file. AddPackage also looks up the
 * application's row in that database. AddPackage writes package rows directly, bypassing any
 * catalog download. Execute runs one SQL statement and returns the first column of the first row.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: every test registers its own application in one temporary data folder.
static class Store
{
    /// <summary>
    /// The static constructor runs before any member of Store is used, so the variable is set
    /// before the first Register reaches the library. The variable is process-wide, so all tests
    /// share the one folder, and test parallelization is switched off for the assembly. The folder
    /// itself is not created here.
    /// </summary>
    static Store()
    {
        string dir = Path.Combine(Path.GetTempPath(), "api-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("ESD_DATA_DIR", dir);
    }

    public static string Register(params string[] componentIds)
    {
        // The id is "App" plus the first 8 hex digits of a new GUID, for example "App1a2b3c4d". It
        // is also used as the internal name, and "Test " plus the id becomes the display name.
        string appId = "App" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // RegistrationAndSettingsTests reads back the product name "Product" given here.
        var reporter = new ReporterSettingsDescriptor(new ProblemReporterSettingsDescriptor("reports"), "Product", "1.0");
        var app = new ApplicationDescriptor(appId, "TEST", appId, "Test " + appId, "1.0", reporter);
        foreach (string id in componentIds)
        {
            // Each component id also serves as its name, and the fourth argument is null.
            app.Components.Add(new ComponentDescriptor(id, "TEST", id, null, "1.0"));
        }
        RegistrationManager.Register(app);
        return appId;
    }

    // What the update service's catalog sync would store: one package row for the application.
    public static DeliveryPackageData AddPackage(string appId, string type, string name, string recipientType = "User")
    {
        // Both an empty installer set and a notification are filled in, so the same record can
        // stand for either package type chosen by the type argument.
        var data = new DeliveryPackageData
        {
            DeliveryPackageType = type, Domain = "TEST", InternalName = name, MajorVersion = 1, MinorVersion = 0,
            PublishingPhase = "Live", MinimumSupportedClientVersion = "1.0",
            DeliveryTarget = new DeliveryTargetData { Domain = "TEST", Name = appId, Version = "1.0", Platform = "Windows" },
            FileContent = new FileContentData { FileReferences = new FileReferenceData[0] },
            UpdateInfo = new UpdateInfoData { Type = "Update", Importance = "Critical", OptionalUpdateSelectionType = "Selected" },
            InstallerInfo = new InstallerInfoData { RequiresComputerRestart = "No", Summary = new LocalizedText[0] },
            MicrosoftInstallerSet = new MicrosoftInstallerSetData(),
            Notification = new NotificationData { To = "you", From = "us", Subject = name, Body = "text",
                Importance = "High", Sensitivity = "Normal", RecipientType = recipientType },
        };
        var xml = new StringWriter();
        new XmlSerializer(typeof(DeliveryPackageData)).Serialize(xml, data);
        // The UniqueId joins the key fields with '~'. For the application App1a2b3c4d and the name
        // Welcome, it is "TEST~~App1a2b3c4d~1.0~Windows~Welcome~1~0". The literal 'TEST', 1 and 0
        // match the Domain and version fields of the serialized data. The subquery ties the row to
        // this application's delivery target.
        Execute(appId, "INSERT INTO DeliveryPackage (DeliveryTargetId, UniqueId, DeliveryPackageType, Domain, InternalName, MajorVersion, MinorVersion, Xml) "
            + "VALUES ((SELECT DeliveryTargetId FROM Application WHERE ApplicationId = @p0), @p1, @p2, 'TEST', @p3, 1, 0, @p4)",
            appId, "TEST~~" + appId + "~1.0~Windows~" + name + "~1~0", type, name, xml.ToString());
        return data;
    }

    public static object Execute(string appId, string sql, params object[] values)
    {
        // The path is <ESD_DATA_DIR>/Applications/<appId>/Esd.sqlite, with the variable read again
        // on each call.
        string file = Path.Combine(Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("ESD_DATA_DIR"), "Applications"), appId), "Esd.sqlite");
        using (var connection = new SqliteConnection("Data Source=" + file + ";Version=3;"))
        {
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            // Values are bound as @p0, @p1 and so on, in argument order, so the SQL must use those
            // names.
            for (int i = 0; i < values.Length; i++) command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
            // For an INSERT there is no row to return, and callers ignore the result.
            return command.ExecuteScalar();
        }
    }
}
