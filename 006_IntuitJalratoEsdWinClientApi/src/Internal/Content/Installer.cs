/*
 * Drives an installer package from pre-installation downloads through the install itself to the
 * completion report, while keeping a stored running average of install speed that later time
 * estimates use. DownloadPreInstallationFiles gathers the release-notes and license-agreement
 * files for every locale, then downloads them with an HTTP client or, failing that, a foreground
 * download. DoInstall hands the real work to an IInstallProvider and wires up its pause, resume,
 * cancel, progress and files-in-use callbacks. It then times the run, logs the outcome and raises
 * InstallCompleted. Subclasses supply the time estimate and the public Install entry point, and
 * may override the fallback, administrator and size members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
    /// <summary>
    /// Abstract base for installable packages, combining the delivery package with installer
    /// metadata (InstallerInfo) and the install workflow; subclasses implement Install, usually by
    /// calling DoInstall with a provider.
    /// </summary>
    public abstract class Installer : DeliveryPackage, IInstallerInfo, IInstaller
    {
        private string mInstallCommandLine = "";
        /// <summary>
        /// Defaults to allowing cancellation until a caller turns it off.
        /// </summary>
        private bool mAllowCancelation = true;
        /// <summary>
        /// One logger shared by every instance, keyed to the declaring type found by reflection at
        /// type initialization.
        /// </summary>
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        protected Installer()
        {
            
        }

        public string InstallCommandLine
        {
            get { return mInstallCommandLine; }
            internal set { mInstallCommandLine = value; }
        }

        public bool AllowCancelation
        {
            get { return mAllowCancelation; }
            set { mAllowCancelation = value; }
        }

        #region IInstaller Members

        public abstract TimeSpan? CalculateTimeEstimate();

        /// <summary>
        /// userCanceled reports whether the run ended because the user canceled, as opposed to
        /// finishing or throwing.
        /// </summary>
        public abstract void Install(bool userSolicited, IWin32Window ownerWindow, out bool userCanceled);

        public virtual bool IsAdministratorRequiredToInstall
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Backing delegate for DownloadPreInstallationFilesProgressChanged; it is read once into a
        /// local before raising, so a handler removed on another thread between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        private System.EventHandler<Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.DownloadContentProgressChangedEventArgs>
            mDownloadPreInstallationFilesProgressChanged;

        /// <summary>
        /// Base implementation reports no fallback; DoInstall compares this value before and after
        /// the install to decide whether the completed event is retryable.
        /// </summary>
        internal virtual bool FallbackMode
        {
            get { return false; }
        }

        internal virtual int? FallbackTrigger
        {
            get { return null; }
        }

        /// <summary>
        /// Builds one FileGroup per localized release-notes entry and per localized license
        /// agreement, then downloads them all through a single FileManager. Progress is forwarded
        /// to DownloadPreInstallationFilesProgressChanged. Any failure is recorded as download
        /// activity and rethrown. The cancel callback is always cleared afterwards.
        /// </summary>
        internal virtual void DownloadPreInstallationFiles(bool userSolicited, bool internetIsAvailableHint,
                                                           out bool userCanceled)
        {
            // Settings are read up front so the failure paths can pass IsMetricsSender without
            // another lookup.
            var settings = ConfigurationManager.GetSettings(ApplicationId);
            var groups = new List<FileGroup>();

            // Release notes go under subdirectories derived from the "N" tag and license
            // agreements under the "E" tag, both combined with the locale; the ReleaseNotes getter
            // below rebuilds the same path to find the downloaded file.
            foreach (LocalizedReleaseNotes releaseNotes in InstallerInfo.ReleaseNotes)
            {
                string subdirectory = GetLocalizedSubdirectory("N", releaseNotes.Locale);
                groups.Add(new FileGroup(subdirectory, releaseNotes.FileContent));
            }

            foreach (LocalizedEndUserLicenseAgreement eula in InstallerInfo.EndUserLicenseAgreement)
            {
                string subdirectory = GetLocalizedSubdirectory("E", eula.Locale);
                groups.Add(new FileGroup(subdirectory, eula.FileContent));
            }

            var fileManager = new FileManager(ApplicationId, groups);
            // The FileManager event args are unpacked and re-raised so subscribers see this
            // package as the sender, not the FileManager.
            fileManager.DownloadProgressChanged += (object sender, Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.DownloadContentProgressChangedEventArgs args) =>
            {
                OnDownloadPreInstallationFilesChangedEvent(args.ProgressPercentage, args.EstimatedTimeRemaining);
            };

            // If registering the cancel callback reports false, the download is not started and
            // the result is reported as a user cancel with no download activity logged.
            if (!SetOnCancelAsync(fileManager.CancelAsync))
            {
                mLog.Info("Canceling download");
                userCanceled = true;
                return;
            }
            var startTime = DateTime.Now;

            try
            {
                // The overload below picks the transport; exceptions from it reach the handlers
                // here with their original stack.
                DownloadPreInstallationFiles(fileManager, internetIsAvailableHint, out userCanceled);
            }
            catch (DownloadException e)
            {
                // A DownloadException carries its own error code, byte count and remote/local
                // names, so those details go into the activity record before the exception
                // propagates unchanged.
                DataAccessor.LogDownloadActivity(this, startTime, DateTime.Now, e.ErrorCode, e, e.Message, e.StackTrace,
                                                 e.BytesTransferred, e.RemoteName, e.LocalName, userSolicited,
                                                 settings.IsMetricsSender);
                throw;
            }
            catch (Exception e)
            {
                // Any other exception is logged with no error code, zero bytes and no file names,
                // then rethrown.
                DataAccessor.LogDownloadActivity(this, startTime, DateTime.Now, null, e, e.Message, e.StackTrace, 0,
                                                 null, null, userSolicited, settings.IsMetricsSender);
                throw;
            }
            finally
            {
                // Clearing the callback here keeps a later cancel request from reaching a
                // FileManager that has already finished.
                SetOnCancelAsync(null);
            }
        }

        /// <summary>
        /// Tries the HTTP-client download first only when the caller hints that the internet is
        /// reachable; any exception there is logged and swallowed so the foreground download gets a
        /// chance. An exception from the foreground download is logged and rethrown.
        /// </summary>
        private void DownloadPreInstallationFiles(FileManager fileManager, bool internetIsAvailableHint,
                                                  out bool userCanceled)
        {
            if (internetIsAvailableHint)
            {
                try
                {
                    // Returning here skips the foreground path entirely; userCanceled is assigned
                    // by whichever path completes.
                    fileManager.DownloadFileGroupsUsingHttpClient(out userCanceled);
                    return;
                }
                catch (Exception e)
                {
                    mLog.Error("Error downloading using HttpClient", e);
                }
            }

            try
            {
                string path = ApplicationDescriptor.GetExistingPersistentStoreDirectory(ApplicationId);
                // The foreground download receives the application's persistent store directory
                // and the demote-on-cancel choice, which the HTTP-client path does not take.
                bool demoteOnCancel = DetermineDemoteOnCancel();
                fileManager.DownloadContentInForeground(path, demoteOnCancel, out userCanceled);
            }
            catch (Exception e)
            {
                mLog.Error("Error downloading using DownloadContentInForeground", e);
                throw;
            }
        }

        /// <summary>
        /// Explicit add/remove accessors serialize subscription changes under a lock on this
        /// instance.
        /// </summary>
        internal event System.EventHandler<Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.DownloadContentProgressChangedEventArgs>
            DownloadPreInstallationFilesProgressChanged
        {
            add
            {
                lock (this)
                {
                    mDownloadPreInstallationFilesProgressChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mDownloadPreInstallationFilesProgressChanged -= value;
                }
            }
        }

        /// <summary>
        /// Wraps the percentage and optional remaining time in the download progress args and
        /// raises the event with this package as sender.
        /// </summary>
        protected virtual void OnDownloadPreInstallationFilesChangedEvent(int progressPercentage,
                                                                          TimeSpan? estimatedTimeRemaining)
        {
            System.EventHandler<Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.DownloadContentProgressChangedEventArgs>
                handler = mDownloadPreInstallationFilesProgressChanged;
            if (handler != null)
            {
                handler(this,
                        new Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.DownloadContentProgressChangedEventArgs(progressPercentage, estimatedTimeRemaining));
            }
        }

        /// <summary>
        /// Returns the restart requirement parsed from InstallerInfo by the RequiresComputerRestart
        /// property, so parse failures surface as the same exceptions that property throws.
        /// </summary>
        public virtual RequiresComputerRestart DetermineRequiresComputerRestart
        {
            get
            {
                IInstallerInfo info = this;
                if (info == null)
                    return RequiresComputerRestart.Maybe;

                return info.RequiresComputerRestart;
            }
        }

        /// <summary>
        /// Gives a seed install speed in bytes per second: the two named domains use fixed rates of
        /// 36,000 and 100,000, and any other domain falls back to the rate stored in the settings.
        /// </summary>
        protected internal double GetDomainSpecificBytesPerSecond(string domain, SettingsDataAccessor accessor)
        {
            double installRate = 0;
            switch (domain)
            {
                case "DALVEVIK":
                    installRate = 36*1000; // 9M in 4 minutes.
                    break;
                case "POS":
                    installRate = 100*1000; // 5M in 50 seconds.
                    break;
                default:
                    installRate = accessor.GetInstallRate_BytesPerSec();
                    break;
            }
            return installRate;
        }

        /// <summary>
        /// Estimates install time as bytes divided by bytes per second. The rate is the domain seed
        /// before any install has been recorded, and the stored running average afterwards. The
        /// result is capped at 300 seconds.
        /// </summary>
        protected internal TimeSpan CalculateTimeEstimate(double totalByteCount)
        {
            var accessor = new SettingsDataAccessor();

            double installRate = 0;
            // A count of zero means UpdateAverageInstallRate has never stored a measurement, so
            // the stored rate cannot yet be relied on.
            var installCount = accessor.GetInstallCount();
            if (installCount == 0)
                installRate = GetDomainSpecificBytesPerSecond(Domain, accessor);
            else
                installRate = accessor.GetInstallRate_BytesPerSec();

            // Example: 9,000,000 bytes at the seeded 36,000 bytes per second gives 250 seconds;
            // 18,000,000 bytes would give 500, which the next check caps at 300. A zero rate with
            // a positive byte count yields infinity and is also capped to 300.
            var estimate = totalByteCount/installRate;
            if (estimate > 300 || estimate < 0) // safeguards against minute values
                estimate = 300;
            var time = TimeSpan.FromSeconds(estimate);
            mLog.Debug("Estimating Install to take " + time.TotalSeconds + " seconds");
            return time;
        }

        /// <summary>
        /// Folds one measured install into the stored average speed and install count. Tiny or
        /// implausibly slow samples are discarded, and any storage error is only logged so a failed
        /// bookkeeping step never fails the install.
        /// </summary>
        protected static void UpdateAverageInstallRate(double totalByteCount, TimeSpan elapsedTime)
        {
            try
            {
                // Zero or negative time or size gives no usable rate and would divide by zero
                // below.
                if (elapsedTime.TotalSeconds <= 0 || totalByteCount <= 0)
                    return;

                // Can't use any data smaller than this because they inffict too much granularity errors
                // or are not relevant to config. data.
                if (totalByteCount < 100*1000)
                {
                    mLog.Debug("Skipping setting install rate as total bytes (" + totalByteCount + ") < 100,000");
                    return;
                }
                // Example: 2,000,000 bytes in 40 seconds is 50,000 bytes per second, above the
                // 10,000 floor, so it is kept.
                var bytesPerSecond = totalByteCount/elapsedTime.TotalSeconds;
                if (bytesPerSecond < 10*1000)
                {
                    mLog.Debug("Skipping setting install rate as bytes/second (" + bytesPerSecond + ") < 10,000");
                    return;
                }
                else
                {
                    var accessor = new SettingsDataAccessor();
                    var installCount = accessor.GetInstallCount();
                    if (installCount > 0)
                    {
                        // Running mean: with a stored rate of 50,000 over 3 installs and a new
                        // sample of 90,000, the result is (150,000 + 90,000) / 4 = 60,000 and the
                        // count becomes 4.
                        bytesPerSecond = ((accessor.GetInstallRate_BytesPerSec()*installCount) + bytesPerSecond)/
                                         (installCount + 1);
                        installCount++;
                    }
                    else
                    {
                        // The first accepted sample becomes the average as-is, and
                        // CalculateTimeEstimate stops using the domain seed from then on.
                        installCount = 1;
                    }

                    mLog.Debug("Setting install rate to " + bytesPerSecond + " bytes/second");
                    accessor.SetInstallRate_BytesPerSec(bytesPerSecond);
                    accessor.SetInstallCount(installCount);
                }
            }
            catch (Exception e)
            {
                mLog.Error("Failed to set average install rate", e);
            }
        }

        /// <summary>
        /// Runs one install through the provider. It turns on verbose install logging when needed,
        /// hooks pause, resume, cancel, progress and files-in-use, and times provider.Install to
        /// update the average rate. The result, success or failure, is logged as install activity.
        /// InstallCompleted is raised on both paths, and exceptions are rethrown after the event.
        /// </summary>
        internal void DoInstall(IInstallProvider provider, bool userSolicited, IWin32Window ownerWindow,
                                out bool userCanceled)
        {
            userCanceled = false;
            // Starts at None; a files-in-use callback raises it to Application, and a true result
            // from provider.Install raises it to Computer, which wins because it is assigned
            // later.
            RestartTypeInternal requiredRestartType = RestartTypeInternal.None;
            ApplicationSettings settings = ConfigurationManager.GetSettings(ApplicationId);
            DateTime startTime = DateTime.Now;
            // Captured before the install so the completed event can flag "retryable" only when
            // fallback mode was switched on during this run.
            bool originalFallbackMode = FallbackMode;

            try
            {
                // See if we need to enable verbose logging for this install
                var loggingMode = ShouldEnableVerboseLogging();
                // The provider is told about logging before Install starts; the inner finally
                // turns it off again whatever the outcome.
                if (loggingMode != InstallLoggingMode.None)
                {
                    // We do, so let's prepare for it by telling the provider about it
                    string logFile = GetVerboseLogFile();
                    provider.EnableInstallLogging(loggingMode, logFile);
                }

                IntPtr ownerWindowHandle = IntPtr.Zero;
                if (ownerWindow != null)
                {
                    ownerWindowHandle = ownerWindow.Handle;
                }

                // Registering pause and resume before cancel means a pause requested earlier is
                // applied to the provider right away (see SetPauseAndResumeHandlers).
                SetPauseAndResumeHandlers(provider.PauseAsync, provider.ResumeAsync);

                // When cancel registration reports false, the method returns as canceled without
                // calling the provider. The outer finally still clears the callback, but no
                // install activity is logged and InstallCompleted is not raised on this path.
                if (!SetOnCancelAsync(provider.CancelAsync))
                {
                    mLog.Info("Canceling install");
                    userCanceled = true;
                    return;
                }

                provider.ProgressChanged += provider_ProgressChanged;
                // Processes holding files are shut down through the restart manager, and the
                // install then needs at least an application restart.
                provider.FilesInUseDetected += (sender, args) =>
                                                   {
                                                       ShutdownApplications(args.Processes);
                                                       requiredRestartType = RestartTypeInternal.Application;
                                                   };

                try
                {
                    // Read before installing so the rate update measures the same size that
                    // EstimatedInstallTime used.
                    long totalInstallByteCount = InstallableContentSizeInBytes;

                    var stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var stageResult = provider.Install(ownerWindowHandle, out userCanceled);
                    stopwatch.Stop();

                    // The rate is updated even when the user canceled, because only the size and
                    // elapsed time are checked.
                    UpdateAverageInstallRate(totalInstallByteCount, stopwatch.Elapsed);

                    if (stageResult)
                    {
                        requiredRestartType = RestartTypeInternal.Computer;
                    }
                }
                catch (InvalidSignatureException x)
                {
                    // A file with an invalid signature is deleted, with delete errors only logged,
                    // so it is not reused; the exception then goes on to the outer handler for
                    // logging and the completed event.
                    mLog.Error("Failed to install due to Invalid Signature Exception", x);
                    TryDelete(x.FileName);
                    throw;
                }
                finally
                {
                    // Tell the provider to stop logging the install data if we turned it on.
                    if (loggingMode != InstallLoggingMode.None)
                        provider.EnableInstallLogging(InstallLoggingMode.None, null);
                }

                // A successful, uncanceled install is logged with result code 0; a canceled one is
                // not logged here.
                if (!userCanceled)
                {
                    DataAccessor.LogInstallActivity(this, startTime, DateTime.Now, 0, null, null, null,
                                                    RestartTypeConverter.FromRestartTypeInternal(requiredRestartType),
                                                    false, userSolicited, FallbackMode, FallbackTrigger,
                                                    settings.IsMetricsSender);
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Exceptions implementing IReportErrorOverride provide their own result code
                    // for the activity record; all others are logged with none.
                    int? resultCode = null;
                    var professionalizedException = e as IReportErrorOverride;
                    if (professionalizedException != null)
                    {
                        resultCode = professionalizedException.ErrorCode;
                    }

                    DataAccessor.LogInstallActivity(this, startTime, DateTime.Now, resultCode, e, e.Message,
                                                    e.ToString(),
                                                    RestartTypeConverter.FromRestartTypeInternal(requiredRestartType),
                                                    false, userSolicited, FallbackMode, FallbackTrigger,
                                                    settings.IsMetricsSender);
                }
                catch (Exception x)
                {
                    mLog.Error("Failed to log install activity", x);
                }

                // The completed event carries the exception and whatever restart type had been
                // reached before the failure; the exception is rethrown only after subscribers
                // have run.
                OnInstallCompletedEvent(e, userCanceled,
                                        RestartTypeConverter.FromRestartTypeInternal(requiredRestartType),
                                        (!originalFallbackMode && FallbackMode));
                throw;
            }
            finally
            {
                // Clears the provider's cancel callback on every exit path, including the early
                // cancel return and rethrown exceptions.
                SetOnCancelAsync(null);
            }

            // Reached on normal completion, whether or not the user canceled inside the provider.
            OnInstallCompletedEvent(null, userCanceled,
                                    RestartTypeConverter.FromRestartTypeInternal(requiredRestartType),
                                    (!originalFallbackMode && FallbackMode));
        }

        public event EventHandler<Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.InstallProgressChangedEventArgs> ProgressChanged
        {
            add
            {
                lock (this)
                {
                    mProgressChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mProgressChanged -= value;
                }
            }
        }

        public event EventHandler<InstallCompletedEventArgs> InstallCompleted
        {
            add
            {
                lock (this)
                {
                    mInstallCompleted += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mInstallCompleted -= value;
                }
            }
        }

        private EventHandler<Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.InstallProgressChangedEventArgs> mProgressChanged;
        private EventHandler<InstallCompletedEventArgs> mInstallCompleted;

        /// <summary>
        /// Packs the progress values into the public progress args and raises ProgressChanged,
        /// copying the delegate to a local first for the same reason as the download event.
        /// </summary>
        protected virtual void OnInstallProgressChangedEvent(int progressPercentage, TimeSpan estimatedTimeRemaining,
                                                             string currentTaskDescription, bool allowCancelation,
                                                             bool waitingForInstallerService)
        {
            EventHandler<Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.InstallProgressChangedEventArgs> handler = mProgressChanged;
            if (handler != null)
            {
                var args = new Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.InstallProgressChangedEventArgs(progressPercentage, estimatedTimeRemaining,
                                                               currentTaskDescription, allowCancelation,
                                                               waitingForInstallerService);
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises InstallCompleted with the failure (null on success), the cancel flag, the public
        /// restart type and whether the failure came after fallback mode was newly entered.
        /// </summary>
        protected virtual void OnInstallCompletedEvent(Exception ex, bool canceled, RestartType requiredRestartType,
                                                       bool retryable)
        {
            EventHandler<InstallCompletedEventArgs> handler = mInstallCompleted;
            if (handler != null)
            {
                handler(this, new InstallCompletedEventArgs(ex, canceled, requiredRestartType, retryable));
            }
        }

        /// <summary>
        /// Translates the provider's progress into the public event, supplying a zero remaining
        /// time and always allowing cancellation.
        /// </summary>
        private void provider_ProgressChanged(object sender, Intuit.Jalrato.Esd.Core.Specific.Installation.InstallProgressChangedEventArgs args)
        {
            OnInstallProgressChangedEvent(args.ProgressPercentage, default(TimeSpan), args.Description, true,
                                          args.WaitingForInstallerService);
        }

        /// <summary>
        /// Creates the instance's single restart-manager session and uses it to shut down the given
        /// processes so their files can be replaced. A second call, like any other failure here, is
        /// logged and not thrown.
        /// </summary>
        protected void ShutdownApplications(Collection<Process> processes)
        {
            try
            {
                // The session is kept for RestartApplications, so a second session would lose
                // track of the first set of processes.
                if (mRestartManagerSession != null)
                {
                    throw new InvalidOperationException("Method can only be called once.");
                }

                mRestartManagerSession = RestartManagerSession.CreateInstance();
                mRestartManagerSession.RegisterProcesses(processes);
                mRestartManagerSession.ShutdownProcesses();
            }
            catch (Exception e)
            {
                mLog.Error(e);
            }
        }

        /// <summary>
        /// Restarts the processes that ShutdownApplications stopped and reports whether that
        /// worked. True when nothing was shut down, false on any exception. The session is ended in
        /// every case once one exists.
        /// </summary>
        internal virtual bool RestartApplications()
        {
            if (mRestartManagerSession == null)
                return true;

            try
            {
                return mRestartManagerSession.RestartProcesses();
            }
            catch (Exception e)
            {
                mLog.Error(e);
                return false;
            }
            finally
            {
                mRestartManagerSession.EndSession();
            }
        }

        internal static void TryDelete(string fileName)
        {
            try
            {
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                mLog.Error("Error deleting " + fileName, ex);
            }
        }

        /// <summary>
        /// Chooses the install logging mode. A mode set in the application settings always wins.
        /// Otherwise verbose failure logging is used only when the most recent recorded install for
        /// this package ended with a non-zero result code. With no recorded install it returns
        /// None.
        /// </summary>
        protected InstallLoggingMode ShouldEnableVerboseLogging()
        {
            ApplicationSettings settings = ConfigurationManager.GetSettings(ApplicationId);

            // If the user set us to force verbose logging via the App Settings, then we give that priority.
            if (settings.InstallLoggingMode != InstallLoggingMode.None)
            {
                return settings.InstallLoggingMode;
            }

            InstallUpdateActivity installUpdateActivity = GetLatestActivity();
            if (installUpdateActivity == null)
            {
                return InstallLoggingMode.None;
            }

            if (installUpdateActivity.ResultCode != 0)
            {
                return InstallLoggingMode.VerboseFailureLogging;
            }
            else
            {
                return InstallLoggingMode.None;
            }
        }

        /// <summary>
        /// Returns the recorded activity with the latest end time, or null when there are none or
        /// when that latest entry is not an InstallUpdateActivity.
        /// </summary>
        protected InstallUpdateActivity GetLatestActivity()
        {
            // Get the list of install updates for the package in question.
            List<ActivityBase> installUpdateActivities = DataAccessor.GetInstallActivitiesForPackage(this);
            if (installUpdateActivities.Count == 0)
            {
                return null;
            }

            // Step thru the list to find the one with the latest end date.
            ActivityBase mostRecentinstallUpdateActivity = installUpdateActivities[0];
            for (int index = 1; index < installUpdateActivities.Count; index++)
            {
                ActivityBase currentActivity = installUpdateActivities[index];
                // Strictly greater keeps the earliest-listed entry when several share the same end
                // time.
                if (currentActivity.EndDateTime > mostRecentinstallUpdateActivity.EndDateTime)
                {
                    mostRecentinstallUpdateActivity = currentActivity;
                }
            }

            // Return the install activity to caller.
            return mostRecentinstallUpdateActivity as InstallUpdateActivity;
        }

        /// <summary>
        /// Builds a unique verbose log path under the client log directory's "MSI" folder, named
        /// from the internal name, major.minor version and a 14-digit local timestamp with a ".wil"
        /// extension, and makes sure the folder exists.
        /// </summary>
        internal string GetVerboseLogFile()
        {
            string logFileDir = ClientDirectoryUtilities.GetLogFileDirectory();
            string msiLogFileDir = Path.Combine(logFileDir, "MSI");

            string timestampFormat = "yyyyMMddHHmmss";
            DateTime now = DateTime.Now;
            // The invariant culture keeps the digits and order of the timestamp independent of the
            // user's regional settings.
            string timestamp = now.ToString(timestampFormat, CultureInfo.InvariantCulture);

            string finalLogFileName = InternalName + "_" + MajorVersion + "." + MinorVersion + "_" + timestamp +
                                      ".wil";

            string finalLogFilePath = Path.Combine(msiLogFileDir, finalLogFileName);
            string finalLogFileDir = Path.GetDirectoryName(finalLogFilePath);
            DirectoryUtilities.CreateDirectoryIfMissing(finalLogFileDir, true);

            return finalLogFilePath;
        }

        internal bool UseApplicableContentOnly
        {
            get { return mUseApplicableContentOnly; }
            set { mUseApplicableContentOnly = value; }
        }

        /// <summary>
        /// Set only by ShutdownApplications; null means no processes were shut down for this
        /// install.
        /// </summary>
        private RestartManagerSession mRestartManagerSession;
        private bool mUseApplicableContentOnly;

        #region Pause and Resume

        /// <summary>
        /// Signaled while paused and reset on resume, so a pause requested before a provider is
        /// attached is remembered.
        /// </summary>
        private ManualResetEvent mPauseCurrentAction = new ManualResetEvent(false);
        /// <summary>
        /// Guards the pause state together with the two handler delegates, so a pause cannot slip
        /// in between a handler swap and the paused-state check.
        /// </summary>
        private Object mPauseSyncRoot = new object();

        /// <summary>
        /// Callback delegate for sub classes to stop work
        /// </summary>
        private GenericEventHandler OnPauseAsync = null;

        /// <summary>
        /// Callback delegate for sub classes to resume work
        /// </summary>
        private GenericEventHandler OnResumeAsync = null;

        /// <summary>
        /// Records the paused state and forwards the request to the current handler, if one is
        /// registered; the lock serializes this with ResumeAsync and handler registration.
        /// </summary>
        public void PauseAsync()
        {
            lock (mPauseSyncRoot)
            {
                mPauseCurrentAction.Set();
                if (OnPauseAsync != null)
                    OnPauseAsync();
            }
        }

        /// <summary>
        /// Clears the paused state and forwards to the current resume handler, if any.
        /// </summary>
        public void ResumeAsync()
        {
            lock (mPauseSyncRoot)
            {
                mPauseCurrentAction.Reset();
                if (OnResumeAsync != null)
                    OnResumeAsync();
            }
        }
        
        /// <summary>
        /// Support for Pause and Resume Operation
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never)]
        protected void SetPauseAndResumeHandlers( GenericEventHandler pauseHandler, GenericEventHandler resumeHandler )
        {
            lock (mPauseSyncRoot)
            {
                OnPauseAsync = pauseHandler;
                OnResumeAsync = resumeHandler;
                // A zero timeout polls without blocking; if a pause arrived before these handlers
                // existed, the new pause handler is called at once so the pending pause takes
                // effect.
                if (mPauseCurrentAction.WaitOne(0, true))
                {
                    pauseHandler();
                }
            }
        }

        #endregion

        #region IInstallerInfo Members

        private InstallerInfoData mInstallerInfo;

        /// <summary>
        /// Setting requires the info itself and its restart text, summary, license agreement list
        /// and release notes list to be present. The summary is also copied to LocalizedSummary.
        /// </summary>
        internal InstallerInfoData InstallerInfo
        {
            get { return mInstallerInfo; }
            set
            {
                ParamValidator.CheckIsNotNull(value, "InstallerInfo");
                ParamValidator.CheckIsNotNullOrEmptyString(value.RequiresComputerRestart, "RequiresComputerRestart");
                ParamValidator.CheckIsNotNull(value.Summary, "Summary");
                ParamValidator.CheckIsNotNull(value.EndUserLicenseAgreement, "EndUserLicenseAgreement");
                ParamValidator.CheckIsNotNull(value.ReleaseNotes, "ReleaseNotes");
                mInstallerInfo = value;
                LocalizedSummary = value.Summary;
            }
        }

        /// <summary>
        /// True when at least one localized license agreement is listed.
        /// </summary>
        public bool HasEndUserLicenseAgreement
        {
            get { return mInstallerInfo.EndUserLicenseAgreement.Length > 0; }
        }

        /// <summary>
        /// Returns null when no license agreement is listed; otherwise resolves one through
        /// GetEndUserLicenseAgreement. Errors are logged, and anything that is not already a
        /// BaseException is wrapped in GeneralException, the same convention the following members
        /// use.
        /// </summary>
        public Uri EndUserLicenseAgreement
        {
            get
            {
                try
                {
                    if (mInstallerInfo.EndUserLicenseAgreement.Length == 0)
                        return null;

                    return GetEndUserLicenseAgreement(mInstallerInfo.EndUserLicenseAgreement);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (e is BaseException)
                    {
                        throw;
                    }
                    else
                    {
                        throw new GeneralException(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Records through the data accessor that this package's license agreement was not
        /// declined.
        /// </summary>
        public void AcceptEndUserLicenseAgreement()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                DataAccessor.SetEndUserLicenseAgreementDeclined(this, false);
            }
            catch (Exception e)
            {
                mLog.Error(e);
                if (e is BaseException)
                {
                    throw;
                }
                throw new GeneralException(e.Message, e);
            }
        }

        /// <summary>
        /// Records through the data accessor that the license agreement was declined for this
        /// package.
        /// </summary>
        public void DeclineEndUserLicenseAgreement()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                DataAccessor.SetEndUserLicenseAgreementDeclined(this, true);
            }
            catch (Exception e)
            {
                mLog.Error(e);
                if (e is BaseException)
                {
                    throw;
                }
                throw new GeneralException(e.Message, e);
            }
        }

        public bool IsEndUserLicenseAgreementDeclined
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());

                    return DataAccessor.IsEndUserLicenseAgreementDeclined(this);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (e is BaseException)
                    {
                        throw;
                    }
                    throw new GeneralException(e.Message, e);
                }
            }
        }

        public bool HasReleaseNotes
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());

                    return mInstallerInfo.ReleaseNotes.Length > 0;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (e is BaseException)
                    {
                        throw;
                    }
                    throw new GeneralException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Picks the localized release notes, rebuilds the subdirectory used by
        /// DownloadPreInstallationFiles, and returns a URI only when the main file has actually
        /// been downloaded; otherwise null.
        /// </summary>
        public Uri ReleaseNotes
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());

                    if (mInstallerInfo.ReleaseNotes.Length == 0)
                        return null;

                    LocalizedReleaseNotes result = GetLocalizedReleaseNotes(mInstallerInfo.ReleaseNotes);
                    string subdirectory = GetLocalizedSubdirectory("N", result.Locale);
                    string filePath = Combine(subdirectory, result.MainFile);
                    if (File.Exists(filePath))
                    {
                        return GetReleaseNotesUri(filePath);
                    }

                    return null;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (e is BaseException)
                    {
                        throw;
                    }
                    throw new GeneralException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// A ".txt" main file containing exactly one line that is a well-formed absolute URI is
        /// treated as a link and that URI is returned, with a warning logged when the scheme is not
        /// https. Any other file, or a read or parse error, yields a URI for the local file itself.
        /// </summary>
        private static Uri GetReleaseNotesUri(string releaseNotesPath)
        {
            try
            {
                if (Path.GetExtension(releaseNotesPath).ToLowerInvariant() == ".txt")
                {
                    string[] lines = File.ReadAllLines(releaseNotesPath);
                    // A file of two or more lines is read as ordinary release notes even if its
                    // first line is a URL.
                    if (lines.Length == 1)
                    {
                        string url = lines[0].Trim();
                        if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                        {
                            Uri uri = new Uri(url);
                            if (uri.Scheme != "https")
                            {
                                mLog.Warning("Release Notes URLs should only be 'https'. Found: '" + uri + "'");
                            }
                            return uri;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                mLog.Error("Failed to parse the release notes main file.", e);
            }
            return new Uri(releaseNotesPath);
        }

        /// <summary>
        /// Parses the stored restart text into the enum, ignoring case; text that matches no member
        /// ends up as a GeneralException.
        /// </summary>
        public RequiresComputerRestart RequiresComputerRestart
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());

                    return
                        (RequiresComputerRestart)
                        Enum.Parse(typeof(RequiresComputerRestart), mInstallerInfo.RequiresComputerRestart, true);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if (e is BaseException)
                    {
                        throw;
                    }
                    throw new GeneralException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Hidden from editor browsing; estimates from InstallableContentSizeInBytes using the
        /// stored or seeded install rate.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never)]
        public virtual TimeSpan EstimatedInstallTime
        {
            get { return CalculateTimeEstimate(InstallableContentSizeInBytes); }
        }

        // If you insist on overriding this member, just remember that InstallerPackages are more than just an Executable and whatever indirect/direct files they depend on.
        // They can also contain other non-installable support files, including, but not limited to:
        //    -Release Notes
        //    -End User License Agreements (EULAs)
        //    -Digital Signatures
        public virtual long InstallableContentSizeInBytes
        {
            // The base version counts the full package size, including any non-installable support
            // files.
            get { return ContentSizeInBytes; }
        }
        #endregion
    }
}
