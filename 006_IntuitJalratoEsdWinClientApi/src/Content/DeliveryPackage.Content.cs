using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    /// <summary>What of the package's content is already on this computer.</summary>
    public abstract partial class DeliveryPackage
    {
        /// <summary>The declared sizes of the package's files that are already in its download folder.</summary>
        public long DownloadedContentSizeInBytes
        {
            get
            {
                if (this.FileContent == null)
                {
                    return 0;
                }
                long result = 0;
                string directory = GetFilesSubDirectory();
                foreach (FileReferenceData file in this.FileContent.FileReferences)
                {
                    if (File.Exists(Path.Combine(directory, file.LocalPath)))
                    {
                        result += file.FileSize;
                    }
                }
                return result;
            }
        }
    }
}
