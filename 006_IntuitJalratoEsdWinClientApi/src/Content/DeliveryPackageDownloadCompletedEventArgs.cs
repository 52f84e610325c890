using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    /// <summary>
    /// Provides access to the data needed to indicate the result of an asynchronous delivery package
    /// download process.
    /// </summary>
    public class DeliveryPackageDownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Constructors

        /// <summary>
        /// User state is always null; the UserState member below hides the base one and also
        /// returns null.
        /// </summary>
        internal DeliveryPackageDownloadCompletedEventArgs(Exception error, bool canceled) : base(
            error, canceled, null)
        {
        }

        #endregion

        #region UserState
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState { get { return null; } }
        #endregion
    }
}
