/*
 * Writes timestamped, single-line log entries to a text file named after the running process, and
 * moves the file aside once it passes a size cap. The static constructor finds the path and logs a
 * greeting. LogDebug and LogError build the entry with FormatDescription and then call Write,
 * which appends the entry and then checks the file's size. Each public entry point catches its own
 * exceptions and reports them to standard error instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace Intuit.Jalrato.Esd.WinClient.Application.Updater {
    /// <summary>
    /// Representation of log 
    /// </summary>
    internal static class Logger {
        /// <summary>
        /// Stays null if the static constructor fails before assigning it; Write then throws, and
        /// LogDebug or LogError catch that and report it to standard error.
        /// </summary>
        static FileInfo mLogFileInfo;
        static readonly int mMaxFileSizeInBytes;

        /// <summary>
        /// Initializes an instance of the <see cref="Logger"/> class.
        /// </summary>
        static Logger() {
            // 250 * 1000 is 250,000 bytes, not 256,000.
            mMaxFileSizeInBytes = 250 * 1000;
            try {
                // A process named "Updater" gives "Updater.exe.txt".
                string logFileName = Process.GetCurrentProcess().ProcessName + ".exe" + ".txt";
                mLogFileInfo = new FileInfo(Path.Combine(DirectoryUtilities.GetLogFileDirectory().FullName, logFileName));
                // This must come after mLogFileInfo is assigned, because the greeting goes through
                // LogDebug and Write, which read that field.
                LogGreeting();
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Error initializing logger " + ex.Message);
            }
        }

        static void LogGreeting() {
            try {
                string processName = Process.GetCurrentProcess().ProcessName + ".exe";
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The file version comes from the file's version resource and the assembly version
                // from its metadata, so the two can differ.
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                AssemblyName assemblyName = assembly.GetName();
                string message = String.Format("Starting {0} file version: {1}, assembly version: {2}", processName, fileVersionInfo.FileVersion, assemblyName.Version);
                LogDebug(message);
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Error logging greeting: " + ex.Message);
            }
        }

        /// <summary>
        /// Logs message at debug severity.
        /// </summary>
        /// <param name="message"></param>
        public static void LogDebug(string message) {
            try {
                string text = FormatDescription("DEBUG", message, null /* error */);
                Write(text);
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Error logging " + message + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Logs the message at the error severity level.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="error"></param>
        public static void LogError(string message, Exception error) {
            try {
                string text = FormatDescription("ERROR", message, error);
                Write(text);
            }
            catch (Exception ex) {
                Console.Error.WriteLine("Error logging " + message + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the specified text to the file.
        /// </summary>
        /// <param name="text"></param>
        private static void Write(string text) {
            // The entry is appended before the size check, so the entry that pushes the file past
            // the cap goes into the file that is then moved away; the next append creates a fresh
            // file.
            File.AppendAllText(mLogFileInfo.FullName, text + "\r\n");
            RollLogFileIfNecessary();
        }

        /// <summary>
        /// Formats the description that will appear 
        /// in the log.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        private static string FormatDescription(string header, string message, Exception exception) {
            StringBuilder builder = new StringBuilder();
            builder.Append(header);
            builder.Append("\t");
            // "hh" with "tt" gives a 12-hour clock with AM/PM, and invariant culture keeps the
            // format the same on every machine.
            builder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:fff tt", DateTimeFormatInfo.InvariantInfo));
            builder.Append("\t");
            builder.Append(message);
            if (exception != null) {
                // One tab for the outer exception; the shared builder gains a tab for each level
                // of inner exception.
                StringBuilder tab = new StringBuilder("\t");
                FormatDescriptionWithException(exception, builder, tab);
            }
            // Removing CR and LF keeps each entry, stack traces included, on one line; the lines
            // they separated run together with no space.
            string text = builder.ToString().Replace("\r", "");
            return text.Replace("\n", "");
        }

        /// <summary>
        /// Formats the description that will appear 
        /// in the log.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="builder"></param>
        /// <param name="tab"></param>
        private static void FormatDescriptionWithException(Exception ex, StringBuilder builder, StringBuilder tab) {
            builder.Append(tab.ToString() + ":Exception Message- " + ex.Message + " ");
            builder.Append(tab.ToString() + ":Exception Source- " + ex.Source + " ");
            builder.Append(tab.ToString() + ":Exception Site- " + ex.TargetSite + " ");
            builder.Append(tab.ToString() + ":Exception Type- " + ex.GetType().ToString() + " ");
            builder.Append(tab.ToString() + ":Exception Stack- " + ex.StackTrace + " ");
            if (ex.InnerException != null) {
                tab.Append("\t");
                FormatDescriptionWithException(ex.InnerException, builder, tab);
            }
        }

        /// <summary>
        /// Rolls the log file if it has grown too large.
        /// </summary>
        private static void RollLogFileIfNecessary() {
            mLogFileInfo.Refresh();
            // The file is rolled only when its size is strictly greater than the cap.
            if (mLogFileInfo.Exists && mLogFileInfo.Length > mMaxFileSizeInBytes) {
                // "Updater.exe.txt" becomes "Updater.exeOld.txt" in the same directory, so only
                // one previous file is kept.
                string moveFile = Path.Combine(mLogFileInfo.DirectoryName, Path.GetFileNameWithoutExtension(mLogFileInfo.FullName) + "Old" + Path.GetExtension(mLogFileInfo.FullName));
                if (File.Exists(moveFile)) {
                    // File.Move throws if the destination exists, so the older file is deleted
                    // first.
                    File.Delete(moveFile);
                }
                File.Move(mLogFileInfo.FullName, moveFile);
            }
        }
    }
}
