using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TaxEngine;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// A return file as the return lists show it.
    /// </summary>
    public class ReturnInfo
    {
        internal ReturnInfo(string fileName, ReturnFileInfo info, int recentRank)
        {
            FileName = fileName;
            DisplayName = Path.GetFileNameWithoutExtension(fileName);
            ModDate = File.GetLastWriteTime(fileName).ToString("d", CultureInfo.CurrentCulture);
            TemplateId = info.TemplateId;
            EFiled = info.Properties.ContainsKey("EFile.Transmitted");
            StatusText = EFiled ? "E-filed" : "Not filed";
            RecentRank = recentRank;
        }

        /// <summary>
        /// The full path of the file.
        /// </summary>
        public string FileName { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The date the file was last written, as text.
        /// </summary>
        public string ModDate { get; private set; }

        public string StatusText { get; private set; }

        public bool EFiled { get; private set; }

        public string TemplateId { get; private set; }

        /// <summary>
        /// 0 for the return used last, 1 for the one before, and so on.
        /// </summary>
        public int RecentRank { get; private set; }
    }

    /// <summary>
    /// Orders returns by their last use, the most recent first.
    /// </summary>
    public class MostRecentlyUsedExistingReturnComparer : IComparer<ReturnInfo>
    {
        public int Compare(ReturnInfo x, ReturnInfo y)
        {
            return x.RecentRank.CompareTo(y.RecentRank);
        }
    }
}
