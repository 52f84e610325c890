// Stand-in for the outside metrics contract (…Esd.Core.Portable.Definitions.Metrics): the event
// classes that the diagnostics upload sends to the metrics server.
namespace Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics
{
    public class Events
    {
        public ApplicationEvent[] ApplicationEvents;
        public SystemEvent[] SystemEvents;
    }

    public abstract class ApplicationEvent
    {
        public Context Context;
        public string StartTime;
        public string EndTime;
    }

    public abstract class SystemEvent
    {
        public Context Context;
        public string DateTime;
        public ErrorResult ErrorResult;
    }

    public class InstallPackageSuccessEvent : ApplicationEvent
    {
        public PackageIdentifier PackageIdentifier;
        public bool FallbackMode;
        public int? FallbackTrigger;
    }

    public class InstallPackageFailureEvent : InstallPackageSuccessEvent
    {
        public ErrorResult ErrorResult;
    }

    public class DownloadPackageSuccessEvent : ApplicationEvent
    {
        public PackageIdentifier PackageIdentifier;
    }

    public class DownloadPackageFailureEvent : DownloadPackageSuccessEvent
    {
        public ErrorResult ErrorResult;
        public long BytesTransferred;
        public File FailedFile;
    }

    public class CheckForUpdatesFailureEvent : ApplicationEvent
    {
        public ErrorResult ErrorResult;
    }

    public class RegistrationEvent : ApplicationEvent
    {
        public ComputerInfo ComputerInfo;
    }

    public class ErrorEvent : SystemEvent
    {
    }

    public class File
    {
        public string LocalName;
        public string Url;
    }

    public class ErrorResult
    {
        public string Details;
        public string Message;
        public string StackTrace;
        public int? ResultCode;
    }

    public class PackageIdentifier
    {
        public string PackageName;
        public int MajorVersion;
        public int MinorVersion;
        public string Domain;
    }

    public class Context
    {
        public string MetricsSource;
        public Application Application;
        public EsdClient EsdClient;
        public OperatingSystem OS;
    }

    public class Application
    {
        public string ApplicationId { get; set; }
        public DeliveryTarget DeliveryTarget { get; set; }
    }

    public class DeliveryTarget
    {
        public string ParentName { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Platform { get; set; }
        public string Version { get; set; }
    }

    public class OperatingSystem
    {
        public string ServicePack { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
    }

    public class EsdClient
    {
        public Settings Settings;
        public string UserSolicited;
        public bool IsMetricsSender;
        public Version Version;
    }

    public class Settings
    {
        public string AutomaticUpdateSettings;
        public InstallSchedule InstallSchedule;
        public SharedDownloadsSettings SharedDownloadsSettings;
    }

    public class InstallSchedule
    {
        public string Time;
        public string Day;
    }

    public class SharedDownloadsSettings
    {
        public bool Client;
        public bool Server;
        public bool IsFeatureEnabled;
    }

    public class Version
    {
        public string Assembly;
        public string File;
    }

    public class ComputerInfo
    {
        public string Locale;
        public string ProcessorType;
        public int ProcessorCount;
        public long PhysicalRamInMB;
        public long DiskSpaceInGB;
        public long NetworkSpeedInBytesPerSecond;
        public string ScreenResolution;
        public float? WindowsExperienceIndex;
        public OSInfo OSInfo;
    }

    public class OSInfo
    {
        public string Platform;
        public string Version;
        public string ServicePack;
        public string Edition;
        public string Architecture;
    }
}
