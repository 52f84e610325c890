// Stand-in for the outside framework's folder mapper (…Dalvevik.Map.FolderMapperStrategy): maps
// the Windows folder names and path macros in a configured folder to this machine's folders.
using System;
using System.IO;

namespace Intuit.Dalvevik.Map
{
    public static class FolderMapperStrategy
    {
        private const string PublicFolder = @"C:\Users\Public";

        /// <summary>
        /// Expands $(Name) path macros. On Windows the public folder stays as it is; elsewhere it
        /// becomes the user's Public folder (e.g. /home/ann/Public) and backslashes become '/'.
        /// </summary>
        public static string ReplaceMacroFolder(string folder)
        {
            string result = PathFinder.ExpandMacros(folder ?? string.Empty);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return result;
            }
            if (result.StartsWith(PublicFolder, StringComparison.OrdinalIgnoreCase))
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                result = Path.Combine(home, "Public") + result.Substring(PublicFolder.Length);
            }
            return result.Replace('\\', '/');
        }
    }
}
