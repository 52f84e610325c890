namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

    /// <summary>
    /// Provides information for the <see cref="DeliveryPackageDownloadProgressChangedEventHandler"/> event.
    /// </summary>
    public class DeliveryPackageDownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        private TimeSpan? mEstimatedTimeRemaining;
        private string mDescription;

        /// <summary>
        /// Progress is reported without a user state, because this library never passes per-call
        /// state through to its listeners.
        /// </summary>
        internal DeliveryPackageDownloadProgressChangedEventArgs(int percentage, TimeSpan? estimatedTimeRemaining, string description) : base ( percentage, null )
        {
            mEstimatedTimeRemaining = estimatedTimeRemaining;
            mDescription = description;
        }

        /// <summary>
        /// Gets the estimated time remaining to complete the download installer package operation.
        /// </summary>
        public TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                return this.mEstimatedTimeRemaining;
            }
        }

        /// <summary>
        /// Gets the progress operation description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.mDescription;
            }
        }

        /// <summary>
        /// Gets a unique user state.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState
        {
            get
            {
                // This hides the base property and always returns null, so callers do not try to
                // use it to match an event to the call that started it.
                return null;
            }
        }
    }
}
