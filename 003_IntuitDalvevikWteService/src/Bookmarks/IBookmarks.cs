using System;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks
{
    /// <summary>
    /// Acquired from Tax Central Services.  Allows the application to store bookmarks and be notified 
    /// when a user selects a bookmark.
    /// </summary>
    /// <remarks>Hydrated when the service is started.</remarks>
    public interface IBookmarks
    {
        /// <summary>
        /// Starts the bookmarks service.  The application is responsible for calling Stop() when finished.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the bookmarks service.
        /// </summary>
        void Stop();

        /// <summary>
        /// The number of bookmarks supported by the service.
        /// </summary>
        int NumberOfBookmarks { get; }

        /// <summary>
        /// Adds a bookmark for the current form with the form's short title.
        /// </summary>
        void AddBookmark();

        /// <summary>
        /// Raised when the AddBookmarkEnabled state changes.
        /// </summary>
        event EventHandler BookmarkEnabledChanged;

        /// <summary>
        /// True if the current page may be booked marked.
        /// </summary>
        bool AddBookmarkEnabled { get; }

        /// <summary>
        /// A control that can be placed on the UI to allow bookmark navigation.
        /// </summary>
        UserControl BookmarksControl { get; }
    }
}
