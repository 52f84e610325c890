using System;
using System.ComponentModel;
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Provides data for the InstallUpdates.ProgressChanged event.
    /// </summary>
    public class InstallUpdatesProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Null when no estimate is available, so callers must check HasValue before reading it.
        /// </summary>
        private TimeSpan? mEstimatedTimeRemaining;
        private bool mWaitingForInstallerService;
        /// <summary>
        /// Initializes a new instance of InstallUpdatesProgressChangedEventArgs.
        /// </summary>
        internal InstallUpdatesProgressChangedEventArgs(int percentage, TimeSpan? estimatedTimeRemaining, bool waitingForInstallerService)
            : base(percentage, null)
        {
            mEstimatedTimeRemaining = estimatedTimeRemaining;
            mWaitingForInstallerService = waitingForInstallerService;
        }

        /// <summary>
        /// Gets an estimate of the remaining time needed to complete the operation if known.
        /// </summary>
        public TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                return mEstimatedTimeRemaining;
            }
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public Object UserState
        {
            get
            {
                // The constructor passes null as the base user state, so this and the hidden base
                // property both yield null.
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the update installer service is finishing the update operation.
        /// </summary>
        public bool WaitingForInstallerService
        {
            get
            {
                return mWaitingForInstallerService;
            }
        }
    }
}
