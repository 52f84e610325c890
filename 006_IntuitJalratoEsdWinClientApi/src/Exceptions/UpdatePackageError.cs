/*
 * Pairs an update package's unique id with the error raised for it. The internal constructor
 * stores a BaseException as is and wraps anything else.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.WinClient.Api.Exceptions
{
    [Serializable]
    public class UpdatePackageError
    {
        private string mUpdatePackageUniqueId;
        private Exception mError;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public UpdatePackageError() {}

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal UpdatePackageError(string updatePackageUniqueId, Exception ex)
        {
            mUpdatePackageUniqueId = updatePackageUniqueId;

            // A non-BaseException error is wrapped in a GeneralException that keeps its message
            // and holds the original as the inner exception.
            if (ex is BaseException)
            {
                mError = ex;
            }
            else
            {
                mError = new GeneralException(ex.Message, ex);
            }
        }

        public string UpdatePackageUniqueId { get { return mUpdatePackageUniqueId; } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Exception Error { get { return mError; } }
    }
}
