using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Event args when the Interview module has navigated to a new bookmark location
    /// </summary>
    public class NavigatedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The new context that you have navigated to</param>
        public NavigatedEventArgs(BookmarkElement context)
        {
            // The context is stored as passed, with no null check.
            NewContext = context;
        }

        /// <summary>
        /// The bookmark element context of the interview navigated to.
        /// </summary>
        public BookmarkElement NewContext { get; set; }
    }
}
