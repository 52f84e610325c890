// Stand-ins for the outside client libraries that the update program (folder 008) calls: the
// client logger's factory, the memory trim, the problem reporter (reports go to an outbox folder
// in place of the problem-report web service), the client exceptions, the user32 window check and
// the internet dialer (…Esd.Client.Common.*, …Esd.Core.Specific.Native,
// …Esd.Core.Specific.PlatformAdaptor.Interfaces).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.Client.Common.Logging
{
    using Intuit.Jalrato.Esd.Client.Common.Utilities;

    public partial class ClientLogger
    {
        /// The first logger of a process names its log file after the calling assembly.
        public static ClientLogger GetInstance(Type classType)
        {
            InitializeLogging(ClientDirectoryUtilities.GetLogFileDirectory(), classType.Assembly.GetName().Name + ".log");
            return new ClientLogger(classType.FullName);
        }

        public void Debug(string message, Exception ex) { Write("DEBUG", message, ex); }
        public void Info(string message, Exception ex) { Write("INFO", message, ex); }
    }
}

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    public static partial class OSUtilities
    {
        /// Gives back the memory that the start-up left unused.
        public static void MinimizeMemoryFootprint()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    /// Sends a problem report. In place of the problem-report service, each report is written as a
    /// file to "ProblemReports/Outbox" under the client's data folder.
    public partial class ProblemReporter
    {
        private readonly Exception mException;

        public ProblemReporter(IWin32Window owner, Exception exception, string destination, string productName, string version)
        {
            mException = exception;
            Destination = destination;
            ProductName = productName;
            Version = version;
        }

        public string Destination { get; private set; }
        public string AlternateDestination { get; set; }
        public string ProductName { get; private set; }
        public string Version { get; private set; }
        public string ProductDisplayName { get; set; }
        public string AppIconLocation { get; set; }
        public string MetricsSource { get; set; }
        public bool UserSolicited { get; set; }

        public static string OutboxDirectory
        {
            get { return Path.Combine(Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "ProblemReports"), "Outbox"); }
        }

        /// Writes the report. No solution service answers here, so no solution is submitted.
        public void CheckForSolutionAndSend(out bool isSolutionSubmitted)
        {
            var report = new StringBuilder();
            report.AppendLine("Date: " + DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
            report.AppendLine("Destination: " + Destination);
            report.AppendLine("AlternateDestination: " + AlternateDestination);
            report.AppendLine("Product: " + ProductName + " " + Version + " (" + ProductDisplayName + ")");
            report.AppendLine("MetricsSource: " + MetricsSource);
            report.AppendLine("UserSolicited: " + UserSolicited);
            report.AppendLine("Error: " + mException);
            Directory.CreateDirectory(OutboxDirectory);
            string file = Path.Combine(OutboxDirectory, DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, report.ToString());
            isSolutionSubmitted = false;
        }
    }
}

namespace Intuit.Jalrato.Esd.Client.Common.Exceptions
{
    /// An error that a client module raised itself and that carries what a problem report needs.
    [Serializable]
    public class ClientModuleException : Exception
    {
        public ClientModuleException(string message, Exception innerException) : base(message, innerException) { }
        protected ClientModuleException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class GeneralException : ClientModuleException
    {
        public GeneralException(string message, Exception innerException) : base(message, innerException) { }
        protected GeneralException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// user32's window check. Off Windows a window handle is an X11 window id, which is looked up
    /// in the display's window tree.
    public static class User32NativeMethods
    {
        public static bool IsWindow(IntPtr handle)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return NativeIsWindow(handle);
            }
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            if (display == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                return Contains(display, XDefaultRootWindow(display), handle);
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        private static bool Contains(IntPtr display, IntPtr window, IntPtr handle)
        {
            if (window == handle)
            {
                return true;
            }
            IntPtr root, parent, children;
            int count;
            if (XQueryTree(display, window, out root, out parent, out children, out count) == 0 || children == IntPtr.Zero)
            {
                return false;
            }
            try
            {
                for (int i = 0; i < count; i++)
                {
                    if (Contains(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), handle))
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                XFree(children);
            }
        }

        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool NativeIsWindow(IntPtr hWnd);
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11")]
        private static extern int XFree(IntPtr data);
    }
}

namespace Intuit.Jalrato.Esd.Core.Specific.PlatformAdaptor.Interfaces
{
    using Intuit.Jalrato.Esd.Client.Common.Utilities;

    /// The internet dialer (a dial-up connection client). No dialer is installed on this host, so
    /// the update program asks the user to connect through its own form; the setup and connect
    /// calls ask the user and look at the network.
    public static class InternetClientNative
    {
        public static bool IsInternetClientAvailable()
        {
            return false;
        }

        public static bool NeedsInternetSetup()
        {
            return false;
        }

        public static void RunInternetSetup(IWin32Window owner, string text, out bool userCanceled)
        {
            userCanceled = MessageBox.Show(owner, text, "Internet Connection", MessageBoxButtons.OKCancel) != DialogResult.OK;
        }

        public static void Connect(IWin32Window owner, out bool userCanceled)
        {
            userCanceled = !OSUtilities.IsConnectedToInternet;
        }
    }
}
