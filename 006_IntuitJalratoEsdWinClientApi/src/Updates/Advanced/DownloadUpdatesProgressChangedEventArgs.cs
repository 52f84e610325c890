using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// The arguments to the DownloadUpdatesProgressChanged event handler.  
    /// </summary>
    public class DownloadUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Null when no estimate can be made yet.
        /// </summary>
        private TimeSpan? mEstimatedTimeRemaining;

        /// <summary>
        /// The base always gets null user state.
        /// </summary>
        internal DownloadUpdatesProgressChangedEventArgs(int progressPercentage, TimeSpan? estimatedTimeRemaining)
            : base(progressPercentage, null)
        {
            mEstimatedTimeRemaining = estimatedTimeRemaining;
        }

        /// <summary>
        /// Estimated time remaining for this download operation.
        /// This value is not generally available immediately after download.
        /// </summary>
        public TimeSpan? EstimatedTimeRemaining
        {
            get { return mEstimatedTimeRemaining; }
        }

        /// <summary>
        /// Always returns null. No user state is associated with this event.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        new public Object UserState
        {
            // This hides the base property with new. Read through a ProgressChangedEventArgs
            // reference, the base value is also null, because null is passed to the base
            // constructor.
            get { return null; }
        }
    }
}
