/*
 * A single shared instance ties the bookmark list, kept in a per-user local application data file,
 * to the shell's bookmark command and its WPF view. Start and Stop pass straight to the list,
 * which follows navigation only while started. The list's Changed events are reduced here to
 * BookmarkEnabledChanged, raised only when CanAdd flips.
 */
using System;
using System.IO;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks
{
    /// <summary>
    /// The bookmarks service: the user's bookmark list (kept in
    /// &lt;local application data&gt;/Intuit.Dalvevik.Wte.Service/Bookmarks.xml) and the control that
    /// shows it.
    /// </summary>
    public class BookmarksService : IBookmarks
    {
        private static readonly BookmarksService myInstance = new BookmarksService();
        private readonly BookmarkList myList;
        /// <summary>
        /// Last CanAdd value announced; it starts false, as for a list not yet started.
        /// </summary>
        private bool myCanAdd;

        // Held as object: the control's type is WPF, which must not load with this class.
        private object myControl;

        private BookmarksService()
        {
            // The list is built once here, so every user of Instance shares one file and one set
            // of bookmarks.
            myList = new BookmarkList(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Intuit.Dalvevik.Wte.Service", "Bookmarks.xml"));
            myList.Changed += OnListChanged;
        }

        public static BookmarksService Instance
        {
            get { return myInstance; }
        }

        public BookmarkList List
        {
            get { return myList; }
        }

        public event EventHandler BookmarkEnabledChanged;

        public int NumberOfBookmarks
        {
            // Reports the list's capacity of 20, not how many bookmarks are stored.
            get { return BookmarkList.Capacity; }
        }

        public bool AddBookmarkEnabled
        {
            get { return myList.CanAdd; }
        }

        public UserControl BookmarksControl
        {
            get
            {
                // Created on first request and then reused, so every caller gets the same control.
                if (myControl == null)
                {
                    myControl = new BookmarksUserControl();
                }
                return (UserControl)myControl;
            }
        }

        public void Start()
        {
            myList.Start();
        }

        public void Stop()
        {
            myList.Stop();
        }

        public void AddBookmark()
        {
            myList.AddCurrent();
        }

        private void OnListChanged(object sender, EventArgs e)
        {
            // Comparing with the cached value drops Changed events that leave CanAdd as it was.
            // Example: moving between two steps not yet bookmarked keeps CanAdd true, so nothing
            // is raised; adding the current step makes it false and raises once.
            if (myCanAdd != myList.CanAdd)
            {
                myCanAdd = myList.CanAdd;
                EventHandler handler = BookmarkEnabledChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
