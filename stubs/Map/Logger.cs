// Stand-in for the outside framework's logger (…Dalvevik.Map.Logger): levelled lines written to a
// log file. The level comes from the "LoggerLevel" path macro (OFF, FATAL, ERROR, WARN, INFO,
// DEBUG, TRACE, ALL); the file is <local application data>/<ProductFamily macro>/<process>.log.
using System;
using System.IO;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Map
{
    public class Logger
    {
        private static readonly string[] Levels = { "OFF", "FATAL", "ERROR", "WARN", "INFO", "DEBUG", "TRACE", "ALL" };
        private static Logger ourInstance;
        private static readonly object ourLock = new object();
        private readonly string myFile;
        private readonly int myLevel;

        private Logger(string file, int level)
        {
            myFile = file;
            myLevel = level;
        }

        /// <summary>
        /// The first call fixes the level and the file, so path macros are defined before it.
        /// </summary>
        public static Logger Instance()
        {
            lock (ourLock)
            {
                if (ourInstance == null)
                {
                    int level = Array.IndexOf(Levels, (PathFinder.GetMacro("LoggerLevel") ?? "INFO").Trim().ToUpperInvariant());
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        PathFinder.GetMacro("ProductFamily") ?? "Map");
                    string name = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".log";
                    ourInstance = new Logger(Path.Combine(folder, name), level < 0 ? 4 : level);
                    ourInstance.Write("INFO", "log started " + BaseLogManager.ContextText());
                }
                return ourInstance;
            }
        }

        public bool IsTraceEnabled() { return myLevel >= 6; }
        public bool IsDebugEnabled() { return myLevel >= 5; }
        public bool IsInfoEnabled() { return myLevel >= 4; }

        public void Trace(object message) { Log(6, "TRACE", message); }
        public void Debug(object message) { Log(5, "DEBUG", message); }
        public void Info(object message) { Log(4, "INFO", message); }
        public void Warn(object message) { Log(3, "WARN", message); }
        public void Error(object message) { Log(2, "ERROR", message); }
        public void Error(string message, Exception exception) { Log(2, "ERROR", message + Environment.NewLine + exception); }
        public void Fatal(object message) { Log(1, "FATAL", message); }

        private void Log(int level, string name, object message)
        {
            if (myLevel >= level)
            {
                Write(name, Convert.ToString(message));
            }
        }

        private void Write(string level, string text)
        {
            if (myLevel == 0)
            {
                return;
            }
            try
            {
                lock (ourLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(myFile));
                    File.AppendAllText(myFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + text + Environment.NewLine);
                }
            }
            catch (IOException)
            {
                // A log that cannot be written never stops the program.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
