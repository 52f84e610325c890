// Stand-in for the outside client common library (…Esd.Client.Common.*) and the core logger
// (…Esd.Core.Portable.Logging): argument checks, directories, host information, and a logger that
// writes real log files.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    public static class ParamValidator
    {
        public static void CheckIsNotNull(object value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }

        public static void CheckIsNotNullOrEmptyString(string value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
            if (value.Length == 0) throw new ArgumentException("The value must not be empty.", name);
        }

        public static void CheckIsValidEnum(Enum value, string name)
        {
            if (!Enum.IsDefined(value.GetType(), value)) throw new ArgumentOutOfRangeException(name, value, "Not a defined value.");
        }
    }

    /// Where the update client keeps its files. The root is the ESD_DATA_DIR environment variable,
    /// else the user's local application-data folder.
    public static class ClientDirectoryUtilities
    {
        public static string GetDataDirectory()
        {
            string root = Environment.GetEnvironmentVariable("ESD_DATA_DIR");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Esd");
            }
            return root;
        }

        /// Where the content of an application's packages for one delivery target is downloaded.
        public static string GetContentFileDirectory(string applicationId, Intuit.Jalrato.Esd.Core.Portable.Definitions.DeliveryTargetData deliveryTarget)
        {
            return Path.Combine(Path.Combine(Path.Combine(GetDataDirectory(), "Content"), applicationId),
                deliveryTarget.Domain + "~" + deliveryTarget.ParentName + "~" + deliveryTarget.Name + "~" + deliveryTarget.Version);
        }

        public static string GetLogFileDirectory()
        {
            return Path.Combine(GetDataDirectory(), "Logs");
        }

        /// The folder of the updater program: ESD_PROGRAM_DIR, else the folder of this assembly.
        public static string GetUpdateServiceProgramFilesDirectory()
        {
            string dir = Environment.GetEnvironmentVariable("ESD_PROGRAM_DIR");
            return string.IsNullOrEmpty(dir) ? Path.GetDirectoryName(typeof(ClientDirectoryUtilities).Assembly.Location) : dir;
        }
    }

    public static class AssemblyUtilities
    {
        public static string GetFileVersion(Assembly assembly)
        {
            var attribute = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            return attribute != null ? attribute.Version : assembly.GetName().Version.ToString();
        }
    }

    /// Facts about this computer, read from the runtime.
    public static partial class OSUtilities
    {
        public static string OSEdition { get { return Environment.OSVersion.VersionString; } }
        public static string OSArchitecture { get { return Environment.Is64BitOperatingSystem ? "x64" : "x86"; } }
        public static string Locale { get { return CultureInfo.CurrentCulture.Name; } }
        public static string ProcessorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? (Environment.Is64BitProcess ? "x64" : "x86"); } }
        /// Read from /proc/meminfo where there is one; 0 where the size cannot be read.
        public static long PhysicalRamInMB
        {
            get
            {
                if (File.Exists("/proc/meminfo"))
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                    {
                        if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
                        {
                            return long.Parse(line.Substring(9).Trim().Split(' ')[0], CultureInfo.InvariantCulture) / 1024;
                        }
                    }
                }
                return 0;
            }
        }

        public static long DiskSpaceInGB
        {
            get { return new DriveInfo(Path.GetPathRoot(Path.GetTempPath())).TotalSize / (1024L * 1024 * 1024); }
        }

        /// The fastest network interface that is up, in bytes per second.
        public static long NetworkSpeedInBytesPerSecond
        {
            get
            {
                long speed = 0;
                foreach (var nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    try
                    {
                        if (nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up) speed = Math.Max(speed, nic.Speed / 8);
                    }
                    catch (Exception)
                    {
                    }
                }
                return speed;
            }
        }
        public static string ScreenResolution { get { return null; } }
        public static float? WindowsExperienceIndex { get { return null; } }

        /// True when a network interface other than loopback is up.
        public static bool IsConnectedToInternet
        {
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// Window activation belongs to the desktop's window manager; nothing is forced here.
        public static void BringWindowToForeground(IntPtr windowHandle)
        {
        }

        public static string GetLocalizedEveryoneAccountName()
        {
            return "Everyone";
        }
    }
}

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
    /// Writes one line per message to the log file of the process.
    public class DotNetLogger
    {
        private static readonly object sLock = new object();
        private static string sLogFile;
        private readonly string mName;

        public DotNetLogger(string name)
        {
            mName = name;
        }

        public static void InitializeLogging(string directory, string fileName)
        {
            lock (sLock)
            {
                if (sLogFile != null) return;
                Directory.CreateDirectory(directory);
                sLogFile = Path.Combine(directory, fileName);
            }
        }

        protected void Write(string level, string message, Exception ex)
        {
            var line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture))
                .Append(' ').Append(level).Append(' ').Append(mName).Append(" - ").Append(message);
            if (ex != null) line.AppendLine().Append(ex);
            lock (sLock)
            {
                try
                {
                    if (sLogFile != null) File.AppendAllText(sLogFile, line.ToString() + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }

        public void Method(MethodBase method, params object[] args)
        {
            Write("METHOD", method.Name + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")", null);
        }

        public void Debug(string message) { Write("DEBUG", message, null); }
        public void Info(string message) { Write("INFO", message, null); }
        public void Warning(string message) { Write("WARN", message, null); }
        public void Warning(string message, Exception ex) { Write("WARN", message, ex); }
        public virtual void Error(string message) { Write("ERROR", message, null); }
        public virtual void Error(Exception ex) { Write("ERROR", ex.Message, ex); }
        public virtual void Error(string message, Exception ex) { Write("ERROR", message, ex); }
    }
}

namespace Intuit.Jalrato.Esd.Client.Common.Logging
{
    using Intuit.Jalrato.Esd.Core.Portable.Logging;
    using Intuit.Jalrato.Esd.Client.Common.Utilities;

    public partial class ClientLogger : DotNetLogger
    {
        public ClientLogger(string name) : base(name) { }

        /// Sends the log of this process to a file named after it in the client's log folder.
        public static void InitializeClientLogging()
        {
            InitializeLogging(ClientDirectoryUtilities.GetLogFileDirectory(),
                Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + ".log");
        }
    }
}
