/*
 * Holds the bookmarks above a hosted WinForms community panel, registers itself with Ioc, and
 * restores each part's open state from SideBarStatePersistence. Every change to either part is
 * written back and decides again whether the whole bar shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.SideBar
{
    /// <summary>
    /// The side bar beside the main view: the bookmarks over the live community panel (WinForms,
    /// hosted). It is the program's side bar host; what is open is kept for the next start.
    /// </summary>
    public class SideBarUC : UserControl, ISideBarHost
    {
        private readonly WindowsFormsHost myCommunity = new WindowsFormsHost();
        private readonly BookmarksUserControl myBookmarks = new BookmarksUserControl();

        public SideBarUC()
        {
            Width = 260;
            LiveCommunityPanel = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Fill };
            DockPanel.SetDock(myBookmarks, Dock.Top);
            myBookmarks.Height = 240;
            DockPanel panel = new DockPanel();
            panel.Children.Add(myBookmarks);
            panel.Children.Add(myCommunity);
            Content = panel;
            // Restoring through the setters also writes the same values back and updates the bar's
            // visibility.
            LiveCommunityVisibile = SideBarStatePersistence.LiveCommunityVisible;
            BookmarksVisibile = SideBarStatePersistence.BookmarksVisible;
            Ioc.Register(this);
        }

        public System.Windows.Forms.Panel LiveCommunityPanel
        {
            get { return (System.Windows.Forms.Panel)myCommunity.Child; }
            set { myCommunity.Child = value; }
        }

        public bool LiveCommunityVisibile
        {
            get { return myCommunity.Visibility == Visibility.Visible; }
            set
            {
                // Collapsed rather than Hidden, so a closed part gives its room to the other.
                myCommunity.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                SideBarStatePersistence.LiveCommunityVisible = value;
                ShowWhenOpen();
            }
        }

        public bool BookmarksVisibile
        {
            get { return myBookmarks.Visibility == Visibility.Visible; }
            set
            {
                myBookmarks.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                SideBarStatePersistence.BookmarksVisible = value;
                ShowWhenOpen();
            }
        }

        private void ShowWhenOpen()
        {
            // The bar collapses only when both parts are closed. With the community off and the
            // bookmarks on it stays visible; with both off it is hidden.
            Visibility = LiveCommunityVisibile || BookmarksVisibile ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
