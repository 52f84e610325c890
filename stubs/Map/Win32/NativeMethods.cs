// Stand-in for the outside framework's user32 wrappers (…Dalvevik.Map.Win32). Off Windows there
// are no native windows to act on, so the calls do nothing and report false.
using System;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Map.Win32
{
    public static class NativeMethods
    {
        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static bool SetForegroundWindow(IntPtr window)
        {
            return IsWindows && User32SetForegroundWindow(window);
        }

        public static bool ShowWindow(IntPtr window, NativeTypes.WindowShowStyle style)
        {
            return IsWindows && User32ShowWindow(window, style);
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool User32SetForegroundWindow(IntPtr window);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool User32ShowWindow(IntPtr window, NativeTypes.WindowShowStyle style);
    }

    public static class NativeTypes
    {
        public enum WindowShowStyle
        {
            Restore = 9
        }
    }
}
