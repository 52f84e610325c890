using System;
using System.ComponentModel;

using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Result of a package install. Besides the base error and cancel state, it carries the restart
    /// the package needs and whether the install may be tried again.
    /// </summary>
    public class InstallCompletedEventArgs : AsyncCompletedEventArgs
    {
        private RestartType mRequiredRestartType;

        private bool mRetryable;

        internal InstallCompletedEventArgs(
            Exception error,
            bool canceled,
            RestartType requiredRestartType,
            bool retryable
            )
            : base(error, canceled, null)
        {
            this.mRequiredRestartType = requiredRestartType;
            this.mRetryable = retryable;
        }

        /// <summary>
        /// The type of restart that the package requires.
        /// </summary>
        /// <remarks>
        /// <para>Some packages may require a restart of either the target application or machine-wide depending 
        /// on the kind of software being updated. This property allows the caller to discover this so the appropriate 
        /// actions can be taken following an update.</para>
        /// </remarks>
        public RestartType RequiredRestartType
        {
            get
            {
                return this.mRequiredRestartType;
            }
        }

        /// <summary>
        /// Whether or not the user can attempt to install the package again
        /// </summary>
        public bool Retryable
        {
            get
            {
                return this.mRetryable;
            }
        }

        /// <summary>
        /// (Refer to the <see cref="AsyncCompletedEventArgs" /> base class documentation.)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object UserState
        {
            get
            {
                // Hides the base UserState and always returns null, because no user state is ever
                // supplied to this type.
                return null;
            }
        }
    }
}
