/*
 * Each instance owns an UpdateServer over a new temporary folder. Its constructor points the
 * application's MessageServer setting at that server, so the application must already be
 * registered, since GetSettings refuses unknown ones. AddProduct and AddPatch build a record with
 * Package, which keeps it in mPackages, and write its files with Content. Publish then rewrites
 * catalog.xml from the whole list. A caller that changes a returned record afterwards must call
 * Publish again. Dispose stops the server and then deletes its folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Net;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

// Test helper: the loopback update server of one test, its folder holding catalog.xml and the
// package files; each added package is published at once.
sealed class TestServer : IDisposable
{
    /// <summary>
    /// The folder is created before the server is built, and its full path is handed to the server.
    /// </summary>
    public readonly UpdateServer Server = new UpdateServer(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"))).FullName);
    readonly List<DeliveryPackageData> mPackages = new List<DeliveryPackageData>();

    public TestServer(string appId)
    {
        ConfigurationManager.GetSettings(appId).MessageServer = Server.Address;
    }

    public static string Code()
    {
        // The result is a braced, upper-case GUID, the form used for the product and patch codes
        // in these tests.
        return "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
    }

    public DeliveryPackageData AddProduct(string appId, string name, string productCode, string version, bool eula = false)
    {
        // Products are always published on day 1, with a single installer file named after the
        // package.
        DeliveryPackageData data = Package(appId, DeliveryPackageType.MicrosoftInstallerSetUpdatePackage, name, 1, name + ".msi");
        data.MicrosoftInstallerSet = new MicrosoftInstallerSetData
        {
            MicrosoftInstallers = new[] { new MicrosoftInstallerData { InstallerFileName = name + ".msi", ProductCode = productCode, ProductVersion = version } }
        };
        if (eula)
        {
            // The licence file is written under <name>/eula on the server. UpdateEngineTests
            // expects it to exist locally after a check alone.
            data.InstallerInfo.EndUserLicenseAgreement = new[] { new LocalizedEndUserLicenseAgreement { Locale = "en-US", MainFile = "eula.txt", FileContent = Content(name + "/eula", "eula.txt") } };
        }
        Publish();
        return data;
    }

    public DeliveryPackageData AddPatch(string appId, string name, int day, string productCode, string updatedVersion, string model = null)
    {
        // The day sets the publish date in January 2020, so it must be a valid day of that month
        // or the DateTime constructor throws.
        DeliveryPackageData data = Package(appId, DeliveryPackageType.MicrosoftPatchSetUpdatePackage, name, day, name + ".msp");
        data.MicrosoftPatchSet = new MicrosoftPatchSetData
        {
            PatchingModel = model,
            MicrosoftPatches = new[] { new MicrosoftPatchData { PatchXml = PatchXml(Code(), productCode, updatedVersion), PatchFileName = name + ".msp" } }
        };
        Publish();
        return data;
    }

    public static string PatchXml(string patchCode, string productCode, string updatedVersion)
    {
        // For example, PatchXml("{A}", "{B}", "1.1") gives <MsiPatch
        // PatchGUID="{A}"><TargetProduct><TargetProductCode>{B}</TargetProductCode><UpdatedVersion>1.1</UpdatedVersion></TargetProduct></MsiPatch>.
        return "<MsiPatch PatchGUID=\"" + patchCode + "\"><TargetProduct><TargetProductCode>" + productCode
            + "</TargetProductCode><UpdatedVersion>" + updatedVersion + "</UpdatedVersion></TargetProduct></MsiPatch>";
    }

    DeliveryPackageData Package(string appId, string type, string name, int day, string file)
    {
        var data = new DeliveryPackageData
        {
            DeliveryPackageType = type, Domain = "TEST", InternalName = name, MajorVersion = 1, MinorVersion = 0,
            PublishingPhase = "Live", PublishDateTime = new DateTime(2020, 1, day).ToString("s"), MinimumSupportedClientVersion = "1.0",
            DefaultLocale = "en-US", SupportedLocales = new[] { "en-US" }, DisplayTitle = new[] { new LocalizedText { Locale = "en-US", Text = name } },
            DeliveryTarget = new DeliveryTargetData { Domain = "TEST", Name = appId, Version = "1.0", Platform = "Windows" },
            FileContent = Content(name, file),
            UpdateInfo = new UpdateInfoData { Type = "Update", Importance = "Critical", OptionalUpdateSelectionType = "Selected" },
            InstallerInfo = new InstallerInfoData { RequiresComputerRestart = "No", Summary = new LocalizedText[0] },
        };
        // The record is only listed here and reaches the server at the next Publish.
        mPackages.Add(data);
        return data;
    }

    // Files of a package folder on the server, with their sizes and SHA-256 digests.
    public FileContentData Content(string folder, params string[] files)
    {
        var references = new List<FileReferenceData>();
        foreach (string file in files)
        {
            string path = Path.Combine(Path.Combine(Path.Combine(Server.Folder, "packages"), folder), file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "content of " + file);
            string digest;
            // BitConverter writes bytes as "AB-CD-…", so removing the dashes leaves 64 upper-case
            // hex digits.
            using (var sha = SHA256.Create()) digest = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(path))).Replace("-", "");
            references.Add(new FileReferenceData { LocalPath = file, FileSize = new FileInfo(path).Length, Signature = new SignatureData { Algorithm = "SHA256", Value = digest } });
        }
        // The relative base URI mirrors the folder layout on disk. That is why a failed download
        // URL ends in /packages/Tool/Tool.msi.
        return new FileContentData { ContentNetworkBaseUri = "packages/" + folder + "/", FileReferences = references.ToArray() };
    }

    public void Publish()
    {
        // StreamWriter replaces any earlier catalog.xml, so every publish writes all packages
        // added so far as one array.
        using (var writer = new StreamWriter(Path.Combine(Server.Folder, "catalog.xml")))
        {
            new XmlSerializer(typeof(DeliveryPackageData[])).Serialize(writer, mPackages.ToArray());
        }
    }

    public void Dispose()
    {
        // The server is disposed before its folder is deleted.
        Server.Dispose();
        Directory.Delete(Server.Folder, true);
    }
}
