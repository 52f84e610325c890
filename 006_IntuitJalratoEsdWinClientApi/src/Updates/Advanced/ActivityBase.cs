/*
 * Defines the result codes that are not installer errors and the abstract base of activity log
 * entries. An entry's timing, result and error are read through public getters and written through
 * internal Set methods. IsSuccessful, IsCancel and IsFailure derive the entry's state from
 * ResultCode and Error together.
 */
using System;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Result codes of an activity that are not installer error codes.
    /// </summary>
    public static class ActivityStatus
    {
        public const int Success = 0;
        /// <summary>The user canceled (the installer's ERROR_INSTALL_USEREXIT).</summary>
        public const int Canceled = 1602;
        /// <summary>The activity was put off, for example because a licence was declined.</summary>
        public const int Postponed = -2;
    }

    /// <summary>
    /// One entry of the activity log: what was done, when, with which result, and the settings and
    /// system it was done under.
    /// </summary>
    public abstract class ActivityBase
    {
        private DateTime mStartDateTime;
        private DateTime mEndDateTime;
        private int? mResultCode;
        private Exception mError;
        private string mErrorMessage;
        private string mErrorDetails;

        /// <summary>
        /// Protected, so only derived activity types create entries.
        /// </summary>
        protected ActivityBase()
        {
        }

        public DateTime StartDateTime { get { return mStartDateTime; } }
        internal void SetStartDateTime(DateTime value) { mStartDateTime = value; }

        public DateTime EndDateTime { get { return mEndDateTime; } }
        internal void SetEndDateTime(DateTime value) { mEndDateTime = value; }

        public int? ResultCode { get { return mResultCode; } }
        internal void SetResultCode(int? value) { mResultCode = value; }

        public Exception Error { get { return mError; } }
        internal void SetError(Exception value) { mError = value; }

        public string ErrorMessage { get { return mErrorMessage; } }
        internal void SetErrorMessage(string value) { mErrorMessage = value; }

        public string ErrorDetails { get { return mErrorDetails; } }
        internal void SetErrorDetails(string value) { mErrorDetails = value; }

        public bool IsSuccessful
        {
            // Needs both a zero code and no exception. A null ResultCode never equals 0 in this
            // lifted comparison, so an entry without a code is not successful.
            get { return mResultCode == ActivityStatus.Success && mError == null; }
        }

        public bool IsCancel
        {
            // Depends on the code alone, so a canceled entry that also has an Error set still
            // counts as a cancel.
            get { return mResultCode == ActivityStatus.Canceled; }
        }

        public bool IsFailure
        {
            // The three states exclude each other, and Postponed (-2) falls in none of them. For
            // example, a null code with no error is a failure, since null != -2 is true.
            get { return !IsSuccessful && !IsCancel && mResultCode != ActivityStatus.Postponed; }
        }

        /// <summary>
        /// Internal properties holding the target, client version, update settings and operating
        /// system that the activity ran under.
        /// </summary>
        internal long Id { get; set; }
        internal string ApplicationId { get; set; }
        internal string DeliveryTargetParentName { get; set; }
        internal string DeliveryTargetName { get; set; }
        internal string DeliveryTargetDomain { get; set; }
        internal string DeliveryTargetVersion { get; set; }
        internal string ClientAssemblyVersion { get; set; }
        internal string ClientFileVersion { get; set; }
        internal AutomaticUpdateSetting? AutomaticUpdateSetting { get; set; }
        internal InstallSchedule AutoInstallSchedule { get; set; }
        internal string OSVersion { get; set; }
        internal string OSServicePack { get; set; }
        internal bool SharedDownloadsClient { get; set; }
        internal bool SharedDownloadsServer { get; set; }
        internal bool SharedDownloadsFeatureEnabled { get; set; }
        /// <summary>
        /// Nullable, so it can hold no value as well as true or false.
        /// </summary>
        internal bool? IsMetricsSender { get; set; }
    }
}
