/*
 * Exposes persisted update settings for an application and, through ComponentSettings, for one
 * registered component. Values are read and written through a DeliveryTargetDataAccessor opened on
 * the application's existing persistent store directory. Every public accessor logs the call; on
 * failure it logs the error, passes a BaseException through unchanged and wraps any other
 * exception in GeneralException. Changing a component's automatic update setting away from an
 * auto-download or auto-install mode cancels that component's in-progress download jobs, using the
 * shared static CancelJobs, before the new value is stored.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// Base for application- and component-level settings; its constructor is internal, so
    /// instances come only from this assembly.
    /// </summary>
    public abstract class Settings
    {
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        private string mApplicationId;
        private DeliveryTargetDataAccessor mDataAccessor;

        public string ApplicationId { get { return this.mApplicationId; } }

        /// <summary>
        /// Validation runs before the store directory is looked up, so a null or empty id fails
        /// with the validator's exception rather than a lookup error.
        /// </summary>
        internal Settings(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            this.mApplicationId = applicationId;

            // instantiate the data accessor relative to the existing data directory
            string dir = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            this.mDataAccessor = new DeliveryTargetDataAccessor(dir);
        }

        public DateTime? LastServerCheck
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return this.mDataAccessor.GetLastServerCheck(mApplicationId);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                        throw new Exceptions.GeneralException(e.Message, e);
                    else
                        throw;
                }
            }
        }

        public TimeSpan? TimeSinceLastServerCheck
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    DateTime? val = this.mDataAccessor.GetLastServerCheck(mApplicationId);
                    // The lifted subtraction yields null when no check is recorded; otherwise it
                    // gives the elapsed local time, so a check stored at 10:00 and read at 10:30
                    // gives 00:30:00.
                    return val != null ? DateTime.Now - val : null;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                        throw new Exceptions.GeneralException(e.Message, e);
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Cancels every download job that the package store reports as in progress for the given
        /// targets. Each job's background download is cancelled first, and then its record is
        /// finished with the current time. A 'Canceled' activity entry is logged only when
        /// FinishDownloadJob returns true, so a job that could not be finished gets no activity
        /// record.
        /// </summary>
        internal static void CancelJobs(DeliveryTarget[] targets, string applicationId)
        {
            string applicationDataDir = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            DeliveryPackageDataAccessor accessor =
                new DeliveryPackageDataAccessor(applicationDataDir);

            string[] jobIds = accessor.GetDownloadJobsInProgress(targets);
            foreach (string jobId in jobIds)
            {
                FileManager manager = new FileManager(applicationId, jobId);
                mLog.Debug("Canceling job " + jobId);
                manager.CancelBackgroundDownloadJob(applicationDataDir);
                if (accessor.FinishDownloadJob(jobId, DateTime.Now) == true)
                {
                    // log the activity
                    ApplicationSettings set = new ApplicationSettings(applicationId);
                    // The job is read back after FinishDownloadJob, and the logged entry uses its
                    // package and its start and finish times; the metrics flag comes from the
                    // application's settings.
                    DownloadJob job = accessor.GetDownloadJobById(jobId, applicationId);
                    accessor.LogDownloadActivity(job.DeliveryPackage, job.StartDateTime, job.FinishDateTime,
                        0, null, "Canceled", null, 0, null, null, true,
                        set.IsMetricsSender);
                }
            }
        }

    }

    public class ComponentSettings : Settings
    {
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        private DeliveryTargetDataAccessor mDataAccessor;
        private string mComponentId;

        
        /// <summary>
        /// The base constructor has already validated applicationId and opened a data accessor.
        /// This one opens its own accessor on the same directory and throws
        /// ComponentNotRegisteredException if the component is not registered, so the id is stored
        /// only for a component that was registered at construction time.
        /// </summary>
        internal ComponentSettings(string applicationId, string componentId)
            : base(applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string dir = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            mDataAccessor = new DeliveryTargetDataAccessor(dir);
            if (!mDataAccessor.IsDeliveryTargetRegistered(applicationId, componentId))
                throw new ComponentNotRegisteredException(applicationId, componentId);
            mComponentId = componentId;
        }

        /// <summary>
        /// A component-level setting; a null value stands for falling back to the application's
        /// value, as the setter's cancellation check shows.
        /// </summary>
        public AutomaticUpdateSetting? AutoUpdateSetting
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return this.mDataAccessor.GetAutomaticUpdateSetting(ApplicationId, this.mComponentId);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                        throw new Exceptions.GeneralException(e.Message, e);
                    else
                        throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);

                    // Only a non-null value is validated as a defined enum member; null is stored
                    // as is.
                    if (value != null)
        ParamValidator.CheckIsValidEnum(value.Value, "value");

                    /// if previous setting was automatically install, and we
                    /// are now about to change it to either check or prompt,
                    /// then cancel all downloads in progress.
                    AutomaticUpdateSetting? oldSetting = this.mDataAccessor.GetAutomaticUpdateSetting(ApplicationId, mComponentId);
                    // Cancellation is considered only when an old setting exists and was
                    // AutoDownload or AutoInstall; in every other case the value is simply stored.
                    if (oldSetting != null)
                    {
                        if (oldSetting == AutomaticUpdateSetting.AutoDownload ||
                            oldSetting == AutomaticUpdateSetting.AutoInstall)
                        {
                            /// we are resetting the setting to default.  We need to get the default
                            /// value at application and go back and check it.
                            AutomaticUpdateSetting? newSetting = value;
                            if (value == null)
                                newSetting = this.mDataAccessor.GetAutomaticUpdateSetting(ApplicationId);

                            /// we are only interested in changing to any paused state
                            if (newSetting == AutomaticUpdateSetting.AutoCheck ||
                                newSetting == AutomaticUpdateSetting.AskUserToCheck ||
                                newSetting == AutomaticUpdateSetting.AutoCheck)
                            {
                                // For example, with old setting AutoInstall, value null and
                                // application-level AskUserToCheck, newSetting becomes
                                // AskUserToCheck, so the jobs are cancelled before null is stored.
                                this.CancelJobs();
                            }
                        }
                    }

                    // The new value is stored after any cancellation, whether or not jobs were
                    // cancelled.
                    this.mDataAccessor.SetAutomaticUpdateSetting(ApplicationId, this.mComponentId, value);


                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (!(e is BaseException))
                        throw new Exceptions.GeneralException(e.Message, e);
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Component descriptors are collected as DeliveryTargets from the application descriptor
        /// loaded from the database, keeping those whose GetComponentId matches this component's
        /// id. If none match, an empty array is passed on.
        /// </summary>
        internal void CancelJobs()
        {
            // create a specific set just for the component
            System.Collections.Generic.List<DeliveryTarget> targets = new System.Collections.Generic.List<DeliveryTarget>();
            ApplicationDescriptor appDescriptor = ApplicationDescriptor.FromDatabase(this.ApplicationId);
            foreach (var componentDescriptor in appDescriptor.Components)
            {

                if (componentDescriptor.GetComponentId() == this.mComponentId)
                {
                    targets.Add(componentDescriptor);
                }

            }

            Settings.CancelJobs(targets.ToArray(), this.ApplicationId);
        }

    }


}
