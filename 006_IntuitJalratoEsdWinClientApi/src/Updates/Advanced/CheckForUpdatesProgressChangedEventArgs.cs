using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Provides access to the data needed to indicate the progress of an asynchronous check for 
    /// updates process.
    /// </summary>
    public class CheckForUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
    {
        #region Constructors

        /// <summary>
        /// User state is always passed as null; the UserState member below hides the base one and
        /// also returns null.
        /// </summary>
        internal CheckForUpdatesProgressChangedEventArgs(int progressPercentage, TimeSpan? estimatedTimeRemaining) : base(progressPercentage, null)
        {
            // Save the input.
            mEstimatedTimeRemaining = estimatedTimeRemaining;
        }

        #endregion

        #region EstimatedTimeRemaining
        /// <summary>
        /// Gets the estimated time remaining for the asynchronous check for updates process,
        /// or <c>null</c> if the time is still indeterminate.
        /// </summary>
        /// <value>Number of days, hours, minutes and seconds remaining.</value>
        /// <seealso cref="CheckForUpdatesProgressChangedEventArgs"/>
        public TimeSpan? EstimatedTimeRemaining { get { return mEstimatedTimeRemaining; } }
        /// <summary>
        /// Null means the remaining time is not yet known; it is not the same as zero time
        /// remaining.
        /// </summary>
        private TimeSpan? mEstimatedTimeRemaining;
        #endregion

        #region UserState
        /// <summary>
        /// Hidden from editor browsing because this event never carries caller state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState { get { return null; } }
        #endregion

    }
}
