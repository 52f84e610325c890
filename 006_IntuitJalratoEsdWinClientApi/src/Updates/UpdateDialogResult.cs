using System;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// Represents the result of the user interaction with the update dialog to determine if some action should 
    /// continue. 
    /// </summary>
    [Serializable]
	public class UpdateDialogResult
	{
        private static ApiLogger mLog = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private UpdateDialogStatus mStatus;
        private bool mExitNow;

        #region Constructors

        /// <summary>
        /// Internal, so only this library creates results. The status and exit flag cannot be
        /// changed after construction.
        /// </summary>
        internal UpdateDialogResult(UpdateDialogStatus status, bool exitNow)
		{
			mStatus = status;
			mExitNow = exitNow;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Status of user response
        /// </summary>
        public UpdateDialogStatus Status
        {
            get
            {
                try
                {
                    return mStatus;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                        throw new GeneralException(ex.Message, ex);
                    throw;
                }
            }
        }

		/// <summary>
		/// This property is irrelevant when the status is Cancel.  If the 
		/// status is ProceedLater, this prop indicates if user wants to
		/// terminate operation. If the status Proceed, this prop indicates
		/// if the user wants to wait on blocking install.
		/// </summary>
		public bool ExitNow
		{
			get
			{
                try
                {
                    return mExitNow;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);
                    if (!(ex is BaseException))
                        throw new GeneralException(ex.Message, ex);
                    throw;
                }
			}
		}
		#endregion

		#region Overrides
		public override string ToString()
		{
            try
            {
                // Example output: Status='Proceed', ExitNow=True.
                return ("Status='" + mStatus + "', ExitNow=" + mExitNow);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                    throw new GeneralException(ex.Message, ex);
                throw;
            }
		}
		#endregion
	}
}
