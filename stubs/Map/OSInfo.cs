// Stand-in for the outside framework's OS query (…Dalvevik.Map.OSInfo).
using System;

namespace Intuit.Dalvevik.Map
{
    public static class OSInfo
    {
        /// <summary>
        /// Windows XP (NT 5.1 or 5.2).
        /// </summary>
        public static bool IsXP
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1;
            }
        }
    }
}
