using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    /// <summary>
    /// Summary exception that collects all update package-specific exceptions that occur
    /// during the installation process.  Use the <see cref="PackageErrors"/> property to
    /// access the individual errs.
    /// </summary>
    [Serializable]
    public class UpdatePackageErrorSummaryException : BaseException
    {
        /// <summary>
        /// This can be null when the instance came from the parameterless or message-only
        /// constructor, so readers of PackageErrors must handle null.
        /// </summary>
        private UpdatePackageError[] mPackageErrors;

        #region Constructors

        /// <summary>
        /// This constructor is required for serialization compatibility, but should
        /// never be used directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UpdatePackageErrorSummaryException()
        {
        }

        /// <summary>
        /// This constructor is required for serialization compatibility, but should
        /// never be used directly.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected UpdatePackageErrorSummaryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This key string must match the one written in GetObjectData, or deserialization
            // fails to find the value.
            mPackageErrors = (UpdatePackageError[]) info.GetValue("mPackageErrors", typeof(UpdatePackageError[]));
        }
        #endregion

        /// <summary>
        /// This method is required for serialization compatibility, but should never
        /// be used directly.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This writes the array under the same key the deserializing constructor reads; rename
            // both together.
            info.AddValue("mPackageErrors", mPackageErrors);
            base.GetObjectData(info, context);
        }


        #region Internal Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePackageErrorSummaryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="packageErrors">The package errors.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal UpdatePackageErrorSummaryException(string message, UpdatePackageError [] packageErrors) : base(message)
        {
            // The array is stored by reference, so later changes to it by the caller show through
            // PackageErrors.
            mPackageErrors = packageErrors;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePackageErrorSummaryException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UpdatePackageErrorSummaryException(string message) : base(message)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePackageErrorSummaryException"/> class.
        /// </summary>
        /// <param name="packageErrors">The package errors.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal UpdatePackageErrorSummaryException(UpdatePackageError[] packageErrors)
            : base("Failed to process updates")
        {
            mPackageErrors = packageErrors;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// This copies the list into a new array, so changes to the list after the call do not
        /// affect the exception. A null list throws before the exception is built.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static UpdatePackageErrorSummaryException CreateException(string message, List<UpdatePackageError> packageErrors)
        {
            return new UpdatePackageErrorSummaryException(message, packageErrors.ToArray());
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Provides access to the post-update exceptions related to the failure.
        /// </summary>
        /// <value>The package errors.</value>
        public UpdatePackageError [] PackageErrors
        {
            // This returns the stored array itself, so callers can change its elements in place.
            get
            {
                return mPackageErrors;
            }
            set
            {
                mPackageErrors = value;
            }
        }
        #endregion





    }
}
