using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Updates;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// The update engine of one registered application: checks the update server for updates,
    /// tells which apply, downloads and installs them, and what was installed recently.
    /// </summary>
    /// <remarks>
    /// The asynchronous members run the synchronous ones on a worker thread and raise their events
    /// on the synchronization context of the caller (the UI thread of a form).
    /// </remarks>
    public partial class UpdateManagerModel
    {
        /// <summary>The catalog's file name at the update server's address.</summary>
        internal const string CatalogFileName = "catalog.xml";

        private static readonly ApiLogger sLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly object sUploadLock = new object();

        private readonly string mApplicationId;
        private AsyncOperation mOperation;
        private DeliveryPackage mCurrentPackage;
        private volatile bool mCancel;
        private RestartType mRequiredRestartType = RestartType.None;
        private List<UpdatePackage> mRetryableUpdates = new List<UpdatePackage>();

        public UpdateManagerModel(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            // Throws when the application is not registered.
            ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            mApplicationId = applicationId;
        }

        public string ApplicationId
        {
            get { return mApplicationId; }
        }

        /// <summary>The application and its enabled components.</summary>
        internal DeliveryTarget[] GetDeliveryTargets()
        {
            ApplicationDescriptor application = ApplicationDescriptor.FromDatabase(mApplicationId);
            List<DeliveryTarget> targets = new List<DeliveryTarget>();
            targets.Add(application);
            foreach (ComponentDescriptor component in application.Components)
            {
                if (component.GetEnabled())
                {
                    targets.Add(component);
                }
            }
            return targets.ToArray();
        }

        private DeliveryPackageDataAccessor DataAccessor
        {
            get { return new DeliveryPackageDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(mApplicationId)); }
        }

        /// <summary>Whether installs have finished that the user has not yet seen.</summary>
        public bool AreRecentUpdateActivitiesAvailable
        {
            get
            {
                return DataAccessor.GetUnacknowledgedInstallActivities(GetDeliveryTargets()).Count > 0;
            }
        }

        /// <summary>Whether updates are ready to be installed at the application's start.</summary>
        public bool AreStartupUpdatesAvailable
        {
            get { return GetAvailableStartupUpdates().Count > 0; }
        }

        /// <summary>
        /// The installs that the user has not seen yet. Reading them hands them to the user, so they
        /// are marked as seen.
        /// </summary>
        public ReadOnlyCollection<UpdateActivity> RecentUpdateActivities
        {
            get
            {
                DeliveryTarget[] targets = GetDeliveryTargets();
                DeliveryPackageDataAccessor accessor = DataAccessor;
                List<UpdateActivity> activities = new List<UpdateActivity>();
                foreach (ActivityBase activity in accessor.GetUnacknowledgedInstallActivities(targets))
                {
                    activities.Add((UpdateActivity)activity);
                }
                accessor.AcknowledgeUnacknowledgedInstallActivities(targets);
                return new ReadOnlyCollection<UpdateActivity>(activities);
            }
        }

        /// <summary>
        /// The updates that apply to this computer, in install order: the newest stored version of
        /// each package that is not hidden, is valid now and needs no newer client, as the
        /// applicability rules of the installer packages select and sequence them.
        /// </summary>
        public Collection<UpdatePackage> GetAvailableUpdates()
        {
            List<UpdatePackage> packages = new List<UpdatePackage>();
            Version clientVersion = typeof(UpdateManagerModel).Assembly.GetName().Version;
            foreach (DeliveryPackageData data in DataAccessor.GetUpdates(GetDeliveryTargets()))
            {
                try
                {
                    UpdatePackage package = (UpdatePackage)DataConverter.Convert(data, mApplicationId);
                    if (package.MinimumSupportedClientVersion <= clientVersion)
                    {
                        packages.Add(package);
                    }
                }
                catch (Exception e)
                {
                    sLog.Error("Failed to read update " + data.InternalName, e);
                }
            }
            return UpdatePackageApplicabilityManager.DetermineUpdatePackageSequence(new ReadOnlyCollection<UpdatePackage>(packages));
        }

        /// <summary>
        /// The available updates whose content is already downloaded, so that they can be installed
        /// at the application's start without going online.
        /// </summary>
        public Collection<UpdatePackage> GetAvailableStartupUpdates()
        {
            Collection<UpdatePackage> updates = new Collection<UpdatePackage>();
            foreach (UpdatePackage update in GetAvailableUpdates())
            {
                if (update.DownloadPhase == DeliveryPackageDownloadPhase.DownloadCompleted)
                {
                    updates.Add(update);
                }
            }
            return updates;
        }

        /// <summary>
        /// Restarts the computer. Only Windows is restarted from here; elsewhere this throws and the
        /// user restarts the computer.
        /// </summary>
        public static void RestartComputer()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                throw new PlatformNotSupportedException("The computer is restarted by the user on this host.");
            }
            Process.Start(new ProcessStartInfo("shutdown.exe", "/r /t 0") { UseShellExecute = false, CreateNoWindow = true });
        }

        #region Check, download and install

        /// <summary>
        /// Fetches the catalog from the update server (the application's MessageServer setting,
        /// http or file), stores its packages, fetches the licence agreements and release notes of
        /// the available updates and starts the diagnostics upload. A failed check is logged as an
        /// activity and thrown (a <see cref="NetworkCommunicationException"/> when the server could
        /// not be reached).
        /// </summary>
        public void CheckForUpdates()
        {
            DateTime start = DateTime.Now;
            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);
            DeliveryPackageDataAccessor accessor = DataAccessor;
            OnProgress(CheckForUpdatesProgressChanged, new CheckForUpdatesProgressChangedEventArgs(0, null));
            try
            {
                string server = settings.MessageServer;
                if (string.IsNullOrEmpty(server))
                {
                    throw new RequiredConfigEntryMissingException("MessageServer");
                }
                Uri catalogUri = new Uri(new Uri(server.TrimEnd('/') + "/"), CatalogFileName);
                DeliveryPackageData[] packages;
                using (WebResponse response = WebRequest.Create(catalogUri).GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    packages = (DeliveryPackageData[])new System.Xml.Serialization.XmlSerializer(typeof(DeliveryPackageData[])).Deserialize(stream);
                }
                foreach (DeliveryPackageData package in packages)
                {
                    // Content addresses may be given relative to the catalog.
                    ResolveContentAddress(package.FileContent, catalogUri);
                    if (package.InstallerInfo != null)
                    {
                        foreach (LocalizedReleaseNotes notes in package.InstallerInfo.ReleaseNotes) ResolveContentAddress(notes.FileContent, catalogUri);
                        foreach (LocalizedEndUserLicenseAgreement eula in package.InstallerInfo.EndUserLicenseAgreement) ResolveContentAddress(eula.FileContent, catalogUri);
                    }
                }
                sLog.Info(accessor.StoreCatalog(packages, DateTime.Now) + " catalog packages for " + mApplicationId);
            }
            catch (Exception e)
            {
                Exception error = e;
                WebException webError = e as WebException;
                if (webError != null)
                {
                    HttpWebResponse response = webError.Response as HttpWebResponse;
                    error = response != null
                        ? new NetworkCommunicationException(response.StatusCode, e.Message)
                        : new NetworkCommunicationException(webError.Status, e.Message);
                }
                else if (!(e is BaseException))
                {
                    error = new GeneralException(e.Message, e);
                }
                IReportErrorOverride coded = error as IReportErrorOverride;
                accessor.LogCheckForUpdatesActivity(mApplicationId, start, DateTime.Now, coded == null ? (int?)null : coded.ErrorCode,
                    e, e.Message, e.ToString(), true, settings.IsMetricsSender);
                throw error;
            }
            OnProgress(CheckForUpdatesProgressChanged, new CheckForUpdatesProgressChangedEventArgs(50, null));

            foreach (UpdatePackage update in GetAvailableUpdates())
            {
                try
                {
                    bool canceled;
                    update.DownloadPreInstallationFiles(true, true, out canceled);
                }
                catch (Exception e)
                {
                    sLog.Error("Failed to fetch the licence agreement and release notes of " + update.GetUniqueId(), e);
                }
            }
            OnProgress(CheckForUpdatesProgressChanged, new CheckForUpdatesProgressChangedEventArgs(100, null));
            StartDiagnosticsUpload();
        }

        private static void ResolveContentAddress(FileContentData content, Uri catalogUri)
        {
            if (content != null && content.ContentNetworkBaseUri != null)
            {
                content.ContentNetworkBaseUri = new Uri(catalogUri, content.ContentNetworkBaseUri).ToString();
            }
        }

        /// <summary>
        /// Downloads the content of the updates that is not here yet. Failed updates are thrown
        /// together as an <see cref="UpdatePackageErrorSummaryException"/> after the others.
        /// </summary>
        public void DownloadUpdates(Collection<UpdatePackage> updates, out bool userCanceled)
        {
            List<UpdatePackageError> errors = new List<UpdatePackageError>();
            mCancel = false;
            userCanceled = false;
            for (int i = 0; i < updates.Count && !userCanceled; i++)
            {
                try
                {
                    userCanceled = Download(updates[i], i, updates.Count);
                }
                catch (Exception e)
                {
                    errors.Add(new UpdatePackageError(updates[i].GetUniqueId(), e));
                }
            }
            if (errors.Count > 0)
            {
                throw UpdatePackageErrorSummaryException.CreateException("Failed to download updates", errors);
            }
        }

        private bool Download(UpdatePackage update, int index, int count)
        {
            if (update.DownloadPhase == DeliveryPackageDownloadPhase.DownloadCompleted)
            {
                return false;
            }
            EventHandler<DeliveryPackageDownloadProgressChangedEventArgs> progress = delegate(object sender, DeliveryPackageDownloadProgressChangedEventArgs e)
            {
                OnProgress(DownloadUpdatesProgressChanged, new DownloadUpdatesProgressChangedEventArgs((index * 100 + e.ProgressPercentage) / count, e.EstimatedTimeRemaining));
            };
            bool canceled = mCancel;
            update.DownloadProgressChanged += progress;
            mCurrentPackage = update;
            try
            {
                if (!canceled)
                {
                    update.Download(out canceled);
                }
            }
            finally
            {
                update.DownloadProgressChanged -= progress;
                mCurrentPackage = null;
            }
            return canceled;
        }

        /// <summary>
        /// Downloads what is missing and installs the updates in the given order.
        /// <see cref="RequiredRestartType"/> and <see cref="RetryableUpdates"/> then tell the
        /// outcome; failed updates are thrown together as an
        /// <see cref="UpdatePackageErrorSummaryException"/> after the others were installed.
        /// </summary>
        public void InstallUpdates(Collection<UpdatePackage> updates, IWin32Window ownerWindow, out bool userCanceled)
        {
            List<UpdatePackageError> errors = new List<UpdatePackageError>();
            mRequiredRestartType = RestartType.None;
            mRetryableUpdates = new List<UpdatePackage>();
            mCancel = false;
            userCanceled = false;
            for (int i = 0; i < updates.Count && !userCanceled; i++)
            {
                UpdatePackage update = updates[i];
                int index = i;
                EventHandler<InstallProgressChangedEventArgs> progress = delegate(object sender, InstallProgressChangedEventArgs e)
                {
                    OnProgress(InstallUpdatesProgressChanged, new InstallUpdatesProgressChangedEventArgs(
                        (index * 100 + e.ProgressPercentage) / updates.Count, e.EstimatedTimeRemaining, e.WaitingForInstallerService));
                };
                EventHandler<InstallCompletedEventArgs> completed = delegate(object sender, InstallCompletedEventArgs e)
                {
                    if (e.RequiredRestartType > mRequiredRestartType)
                    {
                        mRequiredRestartType = e.RequiredRestartType;
                    }
                    if (e.Retryable)
                    {
                        mRetryableUpdates.Add(update);
                    }
                };
                update.ProgressChanged += progress;
                update.InstallCompleted += completed;
                try
                {
                    userCanceled = Download(update, i, updates.Count);
                    mCurrentPackage = update;
                    userCanceled |= mCancel;
                    if (!userCanceled)
                    {
                        update.Install(true, ownerWindow, out userCanceled);
                    }
                }
                catch (Exception e)
                {
                    errors.Add(new UpdatePackageError(update.GetUniqueId(), e));
                }
                finally
                {
                    update.ProgressChanged -= progress;
                    update.InstallCompleted -= completed;
                    mCurrentPackage = null;
                }
            }
            StartDiagnosticsUpload();
            if (errors.Count > 0)
            {
                throw UpdatePackageErrorSummaryException.CreateException("Failed to install updates", errors);
            }
        }

        /// <summary>The restart that the last <see cref="InstallUpdates"/> needs (the strongest of its updates').</summary>
        public RestartType RequiredRestartType
        {
            get { return mRequiredRestartType; }
        }

        /// <summary>
        /// The updates of the last <see cref="InstallUpdates"/> that failed and that the next
        /// <see cref="GetAvailableUpdates"/> offers again, in fallback mode.
        /// </summary>
        public ReadOnlyCollection<UpdatePackage> RetryableUpdates
        {
            get { return new ReadOnlyCollection<UpdatePackage>(mRetryableUpdates); }
        }

        /// <summary>Cancels the running download or install.</summary>
        public void CancelAsync()
        {
            mCancel = true;
            DeliveryPackage package = mCurrentPackage;
            if (package != null)
            {
                package.CancelAsync();
            }
        }

        /// <summary>
        /// The engine sends the unsent activities to the metrics server after each check and install,
        /// one upload at a time so that no activity is sent twice.
        /// </summary>
        private void StartDiagnosticsUpload()
        {
            try
            {
                UploadDiagnosticDataWorker worker = new UploadDiagnosticDataWorker(mApplicationId);
                DeliveryTarget[] targets = GetDeliveryTargets();
                Thread thread = new Thread(delegate()
                {
                    lock (sUploadLock)
                    {
                        worker.UploadDiagnosticDataThread(targets);
                    }
                });
                thread.Name = "UploadDiagnosticDataWorker Thread";
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }
            catch (Exception e)
            {
                sLog.Error("Failed to start the diagnostics upload.", e);
            }
        }

        #endregion

        #region Asynchronous members

        public event EventHandler<CheckForUpdatesProgressChangedEventArgs> CheckForUpdatesProgressChanged;
        public event EventHandler<CheckForUpdatesCompletedEventArgs> CheckForUpdatesCompleted;
        public event EventHandler<DownloadUpdatesProgressChangedEventArgs> DownloadUpdatesProgressChanged;
        public event EventHandler<DownloadUpdatesCompletedEventArgs> DownloadUpdatesCompleted;
        public event EventHandler<InstallUpdatesProgressChangedEventArgs> InstallUpdatesProgressChanged;
        public event EventHandler<InstallUpdatesCompletedEventArgs> InstallUpdatesCompleted;

        public void CheckForUpdatesAsync()
        {
            RunAsync(delegate
            {
                try
                {
                    CheckForUpdates();
                    Collection<UpdatePackage> updates = GetAvailableUpdates();
                    bool downloadRequired = false;
                    foreach (UpdatePackage update in updates)
                    {
                        downloadRequired |= update.DownloadPhase != DeliveryPackageDownloadPhase.DownloadCompleted;
                    }
                    return new CheckForUpdatesCompletedEventArgs(null, false, updates.Count > 0, downloadRequired);
                }
                catch (Exception e)
                {
                    return new CheckForUpdatesCompletedEventArgs(e, false, false, false);
                }
            }, e => Raise(CheckForUpdatesCompleted, (CheckForUpdatesCompletedEventArgs)e));
        }

        public void DownloadUpdatesAsync(Collection<UpdatePackage> updates)
        {
            RunAsync(delegate
            {
                try
                {
                    bool canceled;
                    DownloadUpdates(updates, out canceled);
                    return new DownloadUpdatesCompletedEventArgs(null, canceled);
                }
                catch (Exception e)
                {
                    return new DownloadUpdatesCompletedEventArgs(e, false);
                }
            }, e => Raise(DownloadUpdatesCompleted, (DownloadUpdatesCompletedEventArgs)e));
        }

        public void InstallUpdatesAsync(Collection<UpdatePackage> updates, IWin32Window ownerWindow)
        {
            RunAsync(delegate
            {
                Exception error = null;
                bool canceled = false;
                try
                {
                    InstallUpdates(updates, ownerWindow, out canceled);
                }
                catch (Exception e)
                {
                    error = e;
                }
                return new InstallUpdatesCompletedEventArgs(error, canceled, mRequiredRestartType, mRetryableUpdates.Count > 0);
            }, e => Raise(InstallUpdatesCompleted, (InstallUpdatesCompletedEventArgs)e));
        }

        private void RunAsync(Func<AsyncCompletedEventArgs> work, Action<AsyncCompletedEventArgs> raiseCompleted)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
            mOperation = operation;
            ThreadPool.QueueUserWorkItem(delegate
            {
                AsyncCompletedEventArgs result = work();
                mOperation = null;
                operation.PostOperationCompleted(delegate { raiseCompleted(result); }, null);
            });
        }

        /// <summary>Raises a progress event, on the caller's context while an asynchronous member runs.</summary>
        private void OnProgress<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            AsyncOperation operation = mOperation;
            if (handler == null)
            {
                return;
            }
            if (operation != null)
            {
                operation.Post(delegate { handler(this, args); }, null);
            }
            else
            {
                handler(this, args);
            }
        }

        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion
    }
}
