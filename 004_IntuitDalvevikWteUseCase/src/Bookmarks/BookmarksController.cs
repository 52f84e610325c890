/*
 * Shows the bookmarks service's control in a window of its own, tracking Stopped, Started and
 * NotAvailable in State. Start begins the service and opens the window only from Stopped when
 * LocationFinder reports a pulse. Stop can be reached directly, through Suspend, or through the
 * window's Unloaded event. It stops the service, closes the window, detaches the control and
 * returns State to Stopped.
 */
using Intuit.Dalvevik.Wte.Service.Bookmarks;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess;
using System;
using System.Windows;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.UseCase.Bookmarks
{
    public class BookmarksController
    {
        public BookmarksStates State { get; set; }

        private BookmarksWindow myBookmarksWindow;

        public BookmarksController()
        {
            State = BookmarksStates.Stopped;
            // Instantiate the bookmarks service
            IBookmarks bookmarksService = BookmarksService.Instance;
        }

        public void Start()
        {
            // NotAvailable returns before the trace below, so that state is never logged.
            if (State == BookmarksStates.NotAvailable)
            {
                return;
            }
            // When the controller is already Started, or there is no pulse, nothing changes and
            // only the trace runs.
            if (State == BookmarksStates.Stopped && LocationFinder.HasPulse())
            {
                IBookmarks bookmarksService = BookmarksService.Instance;
                bookmarksService.Start();

                myBookmarksWindow = new BookmarksWindow();
                // The Unloaded subscription lets a window closed by the user stop the controller.
                // Stop detaches it before closing the window itself.
                myBookmarksWindow.Unloaded += myBookmarksWindow_Unloaded;
                myBookmarksWindow.Content = bookmarksService.BookmarksControl;

                if (myBookmarksWindow != null)
                {
                    myBookmarksWindow.Show();
                }

                State = BookmarksStates.Started;
            }
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace("BookmarksController.Start() State=" + Enum.GetName(typeof(BookmarksStates), State) + "; " +
                                                "myBookmarksWindow" + (myBookmarksWindow == null ? "==null" : "!=null") + ";");
            }
        }

        /// <summary>
        /// BookmarksClosed is raised before Stop, so subscribers still see State as Started.
        /// </summary>
        private void myBookmarksWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (BookmarksClosed != null)
            {
                BookmarksClosed(this, EventArgs.Empty);
            }
            Stop();
        }

        public event EventHandler BookmarksClosed;

        public void Suspend()
        {
            Stop();
        }

        public bool DebugFeaturesActive
        {
            set { }
        }

        public void Stop()
        {
            // A second Stop on an already stopped controller does nothing, so the service is
            // stopped once per Start.
            if (State == BookmarksStates.Stopped)
            {
                return;
            }
            IBookmarks bookmarksService = BookmarksService.Instance;
            bookmarksService.Stop();

            if (myBookmarksWindow != null && myBookmarksWindow.IsLoaded)
            {
                // Detaching before Close keeps this close from reaching
                // myBookmarksWindow_Unloaded, which would raise BookmarksClosed again.
                myBookmarksWindow.Unloaded -= myBookmarksWindow_Unloaded;
                myBookmarksWindow.Close();
            }

            // The service's one control goes back from the window, so that the next window can
            // show it.
            if (myBookmarksWindow != null)
            {
                myBookmarksWindow.Content = null;
            }
            myBookmarksWindow = null;
            State = BookmarksStates.Stopped;
        }

    }
}
