// Stand-in for the outside catalog contract library (…Esd.Core.Portable.Definitions): the XML data
// classes that the update server's catalog is made of, as folder 006 reads them.
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Definitions
{
    public static class DeliveryPackageType
    {
        public const string NotificationPackage = "NotificationPackage";
        public const string MicrosoftPatchSetUpdatePackage = "MicrosoftPatchSetUpdatePackage";
        public const string MicrosoftInstallerSetUpdatePackage = "MicrosoftInstallerSetUpdatePackage";
    }

    public class DeliveryPackageData
    {
        public string DeliveryPackageType;
        public string Domain;
        public string InternalName;
        public int MajorVersion;
        public int MinorVersion;
        public string PublishingPhase;
        public string PublishDateTime;
        public string ValidFromDateTime;
        public string ValidToDateTime;
        public string MinimumSupportedClientVersion;
        public string DefaultLocale;
        public string[] SupportedLocales;
        public LocalizedText[] DisplayTitle;
        public DeliveryTargetData DeliveryTarget;
        public FileContentData FileContent;
        public UpdateInfoData UpdateInfo;
        public InstallerInfoData InstallerInfo;
        public NotificationData Notification;
        public MicrosoftPatchSetData MicrosoftPatchSet;
        public MicrosoftInstallerSetData MicrosoftInstallerSet;
    }

    public class DeliveryTargetData
    {
        public string Domain;
        public string ParentName;
        public string Name;
        public string Platform;
        public string Version;
    }

    public class FileContentData
    {
        public string ContentNetworkBaseUri;
        public FileReferenceData[] FileReferences;
    }

    public class FileReferenceData
    {
        public string LocalPath;
        public long FileSize;
        public SignatureData Signature;
    }

    public class SignatureData
    {
        public string Algorithm;
        public string Value;
    }

    public class LocalizedText
    {
        public string Locale;
        public string Text;
    }

    public class LocalizedReleaseNotes
    {
        public string Locale;
        public string MainFile;
        public FileContentData FileContent;
    }

    public class LocalizedEndUserLicenseAgreement
    {
        public string Locale;
        public string MainFile;
        public FileContentData FileContent;
    }

    public class UpdateInfoData
    {
        public string Type;
        public string Importance;
        public string OptionalUpdateSelectionType;
    }

    public class InstallerInfoData
    {
        public LocalizedText[] Summary;
        public LocalizedReleaseNotes[] ReleaseNotes = new LocalizedReleaseNotes[0];
        public LocalizedEndUserLicenseAgreement[] EndUserLicenseAgreement = new LocalizedEndUserLicenseAgreement[0];
        public string RequiresComputerRestart;
    }

    public class NotificationData
    {
        public string To;
        public string From;
        public string Subject;
        public string Body;
        public string Importance;
        public string Sensitivity;
        public string RecipientType;
    }

    public class MicrosoftPatchData
    {
        public string PatchXml;
        public string PatchFileName;
        public string CommandLineArgs;
    }

    public class MicrosoftInstallerData
    {
        public string InstallerFileName;
        public string ProductCode;
        public string ProductVersion;
        public string InstallCommandLineArgs;
        public string ReinstallCommandLineArgs;
    }

    public class FallbackPatchData
    {
        public MicrosoftPatchData MicrosoftPatchData;
        public MicrosoftInstallerData MicrosoftInstallerData;
    }

    public class MicrosoftPatchSetData
    {
        public string CommandLineArgs;
        public string PatchingModel;
        public FallbackPatchData FallbackPatch;
        public MicrosoftPatchData[] MicrosoftPatches = new MicrosoftPatchData[0];
    }

    public class MicrosoftInstallerSetData
    {
        public MicrosoftPatchData[] MicrosoftPatches = new MicrosoftPatchData[0];
        public MicrosoftInstallerData[] MicrosoftInstallers = new MicrosoftInstallerData[0];
    }
}

namespace Intuit.Jalrato.Esd.Core.Portable.Xml
{
    using System.IO;

    public static class XmlSerializer
    {
        /// Reads the XML text into an object of the same type as <paramref name="template"/>.
        public static object FromXml(object template, string xml)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(template.GetType());
            using (var reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Portable.Exceptions
{
    [Serializable]
    public class EsdNotImplementedException : NotImplementedException
    {
        public EsdNotImplementedException() { }
    }
}
