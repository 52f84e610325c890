namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

    /// <summary>
    /// Provides information for the <see cref="DownloadUpdatesCompletedEventHandler"/> event.
    /// </summary>
    public class DownloadUpdatesCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The user state is always null; the hiding property below makes that explicit for
        /// callers.
        /// </summary>
        internal DownloadUpdatesCompletedEventArgs(Exception error, bool canceled) : base(error, canceled, null)
        {
        }

        /// <summary>
        /// Gets a unique user state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState
        {
            get 
            { 
                return null; 
            }
        }
    }
}
