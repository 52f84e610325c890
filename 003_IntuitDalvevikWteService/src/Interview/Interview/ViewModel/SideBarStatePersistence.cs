using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// Whether the side bar's live community and bookmarks are open, kept in the preferences so
    /// the next start opens them the same way.
    /// </summary>
    public static class SideBarStatePersistence
    {
        private const string LiveCommunityKey = "Intuit.Dalvevik.Wte.Service.Interview.SideBar.LiveCommunityVisible";
        private const string BookmarksKey = "Intuit.Dalvevik.Wte.Service.Interview.SideBar.BookmarksVisible";

        public static bool LiveCommunityVisible
        {
            get { return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, LiveCommunityKey, false); }
            set { ConfigManager.SetBoolean(ConfigConst.WntaPreferences, LiveCommunityKey, value); }
        }

        public static bool BookmarksVisible
        {
            get { return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, BookmarksKey, false); }
            set { ConfigManager.SetBoolean(ConfigConst.WntaPreferences, BookmarksKey, value); }
        }

        /// <summary>
        /// The program is going down with the community open: it is not reopened at the next
        /// start, where it could bring the program down again.
        /// </summary>
        public static void CloseCommunityOnCrash()
        {
            LiveCommunityVisible = false;
        }
    }
}
