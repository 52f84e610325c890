using System;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// This classs holds data about the results of an asynchronous update check
    /// operation.  It stores information about whether updates are available, is
    /// the result of <see cref="UpdateManager.CheckForUpdatesCompleted"/> event.
    /// </summary>
    public class CheckForUpdatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        #region Private Attributes

        private bool mUpdatesAvailable;
        private bool mDownloadRequired;
        #endregion

        #region Constructor

        /// <summary>
        /// Both flags are fixed at construction and never change afterwards; error and canceled go
        /// to the base class, and the base user state is always null.
        /// </summary>
        internal CheckForUpdatesCompletedEventArgs(Exception error, bool canceled, bool updatesAvailable, bool downloadRequired)
            : base(error, canceled, null)
        {
            // Nothing here ties the two flags together, so DownloadRequired can be true while
            // UpdatesAvailable is false if the caller passes them that way.
            mUpdatesAvailable = updatesAvailable;
            mDownloadRequired = downloadRequired;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether updates are available.
        /// </summary>
        /// <value><c>true</c> if updates are available; otherwise, <c>false</c>.</value>
        public bool UpdatesAvailable
        {
            get
            {
                return mUpdatesAvailable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a blocking update is available, meaning that
        /// the user must update the application before continuing.
        /// </summary>
        /// <value><c>true</c> if updates are available that require download or installation; otherwise, <c>false</c>.</value>
        public bool DownloadRequired
        {
            get
            {
                return mDownloadRequired;
            }
        }

        /// <summary>
        /// This property has no meaning.  It should never be set or accessed.
        /// </summary>
        /// <value>This property should never be set or accessed.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public object UserState
        {
            // This hides the base UserState instead of overriding it, so a caller holding the base
            // type still reads the base value, which this constructor sets to null.
            get
            {
                return null;
            }
        }
        #endregion
    }
}
