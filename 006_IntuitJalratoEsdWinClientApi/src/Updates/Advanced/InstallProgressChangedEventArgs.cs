using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Provides access to the data needed to indicate the progress of a asynchronous install process
    /// that applies updates for an application.
    /// </summary>
    public class InstallProgressChangedEventArgs : ProgressChangedEventArgs
    {
        #region Constructors

        /// <summary>
        /// The estimate is always given here, so the nullable property is never null for instances
        /// built by this constructor.
        /// </summary>
        internal InstallProgressChangedEventArgs(int progressPercentage, TimeSpan estimatedTimeRemaining, string currentTaskDescription, bool allowCancelation, bool waitingForInstallerService) : base(progressPercentage, null)
        {
            // Save the input.
            mEstimatedTimeRemaining = estimatedTimeRemaining;
            // May be null, for example during a backup, as the property documentation notes.
            mCurrentTaskDescription = currentTaskDescription;
            mAllowCancelation = allowCancelation;
            // True while the install is waiting for the installer service to become available.
            mWaitingForInstallerService = waitingForInstallerService;
        }

        #endregion

        #region EstimatedTimeRemaining
        /// <summary>
        /// Get the estimated time remaining or null if the time is still indeterminate for the 
        /// asynchronous install process.
        /// </summary>
        /// <value>Number of days, hours, minutes and seconds remaining.</value>
        /// <seealso cref="InstallProgressChangedEventArgs"/>
        public TimeSpan? EstimatedTimeRemaining { get { return mEstimatedTimeRemaining; } }
        private TimeSpan? mEstimatedTimeRemaining;
        #endregion

        #region CurrentTaskDescription

        /// <summary>
        /// Gets the current task being performed by the asynchronous install process.  May return null
        /// in some cases, such as when a backup is being performed.
        /// </summary>
        /// <value>
        /// A string that describes the current task being performed by the asynchronous install 
        /// process, or null if no task is being performed.
        /// </value>
        public string CurrentTaskDescription
        {
            get { return mCurrentTaskDescription;}
        }

        private string mCurrentTaskDescription;

        #endregion

        #region AllowCancelation

        /// <summary>
        /// Gets a boolean value respresenting whether or not the current task 
        /// can be cancelled.
        /// </summary>
        public bool AllowCancelation
        {
            get { return mAllowCancelation; }
        }

        private bool mAllowCancelation;

        #endregion

        #region UserState
        /// <summary>
        /// Hidden from editor browsing because user state is always null for this event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState { get { return null; } }
        #endregion

        #region WaitingForInstallerService

        /// <summary>
        /// Gets a boolean representing whether the installation process is waiting
        /// for the installer service to become available.
        /// </summary>
        public bool WaitingForInstallerService
        {
            get 
            { 
                return mWaitingForInstallerService;
            }
        }
        bool mWaitingForInstallerService;

        #endregion
    }
}
