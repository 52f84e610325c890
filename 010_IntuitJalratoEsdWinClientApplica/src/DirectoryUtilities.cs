namespace Intuit.Jalrato.Esd.WinClient.Application.Updater {
    using System;
    using System.IO;

    /// <summary>
    /// Directories used by the updater.
    /// </summary>
    internal static class DirectoryUtilities {
        /// <summary>
        /// Gets the per-user directory that holds the updater's log files, creating it when missing.
        /// </summary>
        public static DirectoryInfo GetLogFileDirectory() {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Updater", "Logs");
            return Directory.CreateDirectory(path);
        }
    }
}
