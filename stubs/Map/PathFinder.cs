// Stand-in for the outside framework's path helper (…Dalvevik.Map.PathFinder): path macros and the
// folder of the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Dalvevik.Map
{
    public static class PathFinder
    {
        private static readonly Dictionary<string, string> ourMacros = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static void AddMacroDefinition(string name, string value)
        {
            lock (ourMacros)
            {
                ourMacros[name] = value;
            }
        }

        internal static string GetMacro(string name)
        {
            lock (ourMacros)
            {
                string value;
                return ourMacros.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// Replaces every $(Name) of a defined macro in the text.
        /// </summary>
        internal static string ExpandMacros(string text)
        {
            lock (ourMacros)
            {
                foreach (KeyValuePair<string, string> macro in ourMacros)
                {
                    text = text.Replace("$(" + macro.Key + ")", macro.Value);
                }
            }
            return text;
        }

        /// <summary>
        /// The folder of the program's entry assembly (of the application base when there is none),
        /// without a trailing separator.
        /// </summary>
        public static string GetCompleteExecutingAssemblyDirectory()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            string folder = entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
            return folder.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The file name joined to the folder of the assembly that calls this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CombineWithAbsolutePathOfCallingAssembly(string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), fileName);
        }

        /// <summary>
        /// Expands an 8.3 short name (e.g. C:\PROGRA~1\X) on Windows; elsewhere names are already long.
        /// </summary>
        public static string GetLongFileNameFromShort(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return fileName;
            }
            StringBuilder buffer = new StringBuilder(1024);
            int length = GetLongPathName(fileName, buffer, buffer.Capacity);
            return (length > 0 && length < buffer.Capacity) ? buffer.ToString() : fileName;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetLongPathName(string shortPath, StringBuilder longPath, int bufferLength);
    }
}
