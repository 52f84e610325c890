// Stand-in for the outside directory helpers of the update client (…Esd.Core): making folders and
// finding the log folder. It sits in a namespace that encloses both folder 006's and folder 010's.
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd
{
    public static class DirectoryUtilities
    {
        public static void CreateDirectoryIfMissing(string directory, bool createParents)
        {
            if (!Directory.Exists(directory))
            {
                if (!createParents && !Directory.Exists(Path.GetDirectoryName(directory)))
                {
                    throw new DirectoryNotFoundException(Path.GetDirectoryName(directory));
                }
                Directory.CreateDirectory(directory);
            }
        }

        public static DirectoryInfo GetLogFileDirectory()
        {
            return new DirectoryInfo(ClientDirectoryUtilities.GetLogFileDirectory());
        }
    }
}
