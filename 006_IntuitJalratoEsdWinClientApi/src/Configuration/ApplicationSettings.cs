using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// This class provides access to update-related configuration settings of an application package.
    /// </summary>
    public partial class ApplicationSettings : Settings
    {
        #region Instance Fields

        private DeliveryTargetDataAccessor mDeliveryTargetDataAccessor;
        private GlobalSettings mGlobalSettings;
        private string mPersistentStoreDirectory;

        #endregion

        #region Static Fields

        private static string mDefaultMessageServer;
        private static string mDefaultMetricsServer;

        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region Private/Internal Methods

        internal ApplicationSettings(string applicationId) : base(applicationId)
        {
            // This resolves an existing store directory for the ID, so a failure here makes the
            // constructor throw and no settings object is returned.
            mPersistentStoreDirectory = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            mDeliveryTargetDataAccessor = new DeliveryTargetDataAccessor(mPersistentStoreDirectory);

            // Each instance reads global settings once, here. The global overrides checked in the
            // logging-mode getters come from this snapshot.
            mGlobalSettings = new GlobalSettings();
        }
        #endregion

        #region Public Properties


        /// <summary>
        /// This property indicates whether the user needs to answer the
        /// "Automatic Update Setup Question" is needed.  This property will
        /// be true when applications are upgraded, for instance.
        /// </summary>
        /// <value><c>true</c> if this instance is setup required; otherwise, <c>false</c>.</value>
        public bool IsSetupRequired
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());

                    // Setup counts as required exactly when no automatic-update setting has been
                    // stored yet for this application.
                    return !mDeliveryTargetDataAccessor.IsAutomaticUpdateSettingSet(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// This setting controls whether Automatic Update is turned on, and if so,
        /// what circumstances trigger an auto check.
        /// </summary>
        /// <value>The auto update setting.</value>
        public AutomaticUpdateSetting AutoUpdateSetting
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return mDeliveryTargetDataAccessor.GetAutomaticUpdateSetting(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);
                    ParamValidator.CheckIsValidEnum(value, "value");

                    // The old value must be read before the new one is written, because both the
                    // cancel decision and the elevation decision depend on the transition.
                    AutomaticUpdateSetting oldSetting = mDeliveryTargetDataAccessor.GetAutomaticUpdateSetting(this.ApplicationId);
                    // Moving from a mode that downloads (AutoDownload or AutoInstall) to one that
                    // does not cancels pending jobs first, so no download or install carries on
                    // under a setting that no longer allows it.
                    if ((oldSetting == AutomaticUpdateSetting.AutoDownload || oldSetting == AutomaticUpdateSetting.AutoInstall) &&
                        (value == AutomaticUpdateSetting.AutoCheck || value == AutomaticUpdateSetting.AskUserToCheck || value == AutomaticUpdateSetting.Disabled))
                    {
                        // This runs before the new setting is saved. CancelJobs looks at component
                        // AutoUpdateSetting values, and a component with no value of its own falls
                        // back to this application's setting.
                        this.CancelJobs();
                    }

                    mDeliveryTargetDataAccessor.SetAutomaticUpdateSetting(this.ApplicationId, value);

                    // The elevated helper is called only when going from off (Disabled or
                    // AskUserToCheck) to on. Changes between two "on" modes, or from on to off,
                    // skip it.
                    if (oldSetting == AutomaticUpdateSetting.Disabled
                        || oldSetting == AutomaticUpdateSetting.AskUserToCheck)
                    {
                        if (value != AutomaticUpdateSetting.Disabled && value != AutomaticUpdateSetting.AskUserToCheck)
                        {
                            // Turning automatic updates on is handled by the elevated utilities.
                            ElevatedUtilitiesProxy elevatedUtilities = new ElevatedUtilitiesProxy();
                            elevatedUtilities.HandleUpdateSettingChanged(this.ApplicationId);
                        }
                    }
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }


        /// <summary>
        /// This setting provides access to the date and time on which the last
        /// reminder to check for updates was sent.  If no reminder has yet been
        /// sent, this property will contain an arbitrary date from the past.  This
        /// property can be read or reset to schedule the next update check.
        /// </summary>
        /// <value>The last check for updates reminder.</value>
        public DateTime LastCheckForUpdatesReminder
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return mDeliveryTargetDataAccessor.GetLastCheckForUpdatesReminder(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);
                    mDeliveryTargetDataAccessor.SetLastCheckForUpdatesReminder(this.ApplicationId, value);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }


        /// <summary>
        /// This setting provides access to the time that has elapsed since the
        /// last reminder to check for updates was sent.  When this time exceeds
        /// the desired amount, it is time to send another update check reminder.
        /// </summary>
        /// <value>The time since last check for updates reminder.</value>
        public TimeSpan TimeSinceLastCheckForUpdatesReminder
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    DateTime lastCheckForUpdatesReminder =
                        mDeliveryTargetDataAccessor.GetLastCheckForUpdatesReminder(this.ApplicationId);

                    // This uses local time. If the stored value is later than now, for example
                    // after a clock change, the result is negative.
                    return DateTime.Now - lastCheckForUpdatesReminder;
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines if elevation is needed to set or clear the SharedDownloadsClient or SharedDownloadsServer properties
        /// </summary>
        public bool ElevationNeededToSetSharedDownloadsClientOrServer
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());

                    ElevatedUtilitiesProxy elevatedUtilities = new ElevatedUtilitiesProxy();
                    // If the service cannot be reached, this reports that elevation is needed
                    // instead of throwing, so callers take the elevated path.
                    if (!elevatedUtilities.Available)
                    {
                        mLog.Warning("Couldn't communicate with service. In all likelihood Shared Downloads is not working anyway.");
                        return true;
                    }
                    
                    // The server check runs only when the client change needs no elevation; either
                    // one being true is enough.
                    bool result = elevatedUtilities.IsElevationNeededForSharedDownloadsClientChange(this.ApplicationId);
                    if (!result)
                        result = elevatedUtilities.IsElevationNeededForSharedDownloadsServerChange(this.ApplicationId);
                    
                    return result;
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Enables sharing of software downloads by this machine (Shared Downloads Server)
        /// with other machines that support Shared Downloads (Shared Downloads Client).
        /// Prior to setting this property, you must check <see cref="ElevationNeededToSetSharedDownloadsClientOrServer"/>
        /// and if it's true elevate your user using <see cref="ApiSettings.ElevatePermissions"/>
        /// </summary>
        public bool SharedDownloadsServer
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return mDeliveryTargetDataAccessor.GetSharedDownloadsServer(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);

                    // Check to see if the value has changed
                    bool oldValue = mDeliveryTargetDataAccessor.GetSharedDownloadsServer(this.ApplicationId);
                    // Setting the same value again returns early, so it adds or removes no
                    // registration, calls no service, and leaves the firewall alone.
                    if (oldValue == value)
                    {
                        return;
                    }

                    // Setup the server
                    SharedDownloadsServerDataAccessor sharedDownloadsServerDataAccessor = new SharedDownloadsServerDataAccessor();
                    if (value)
                    {
                        // The server registration changes before the stored flag. If this throws,
                        // the flag keeps its old value.
                        sharedDownloadsServerDataAccessor.AddServer(this.ApplicationId);
                    }
                    else
                    {
                        sharedDownloadsServerDataAccessor.RemoveServer(this.ApplicationId);
                    }
                    // The flag is saved before the service check below, so an unavailable service
                    // still leaves the new value stored and the registration changed, while the
                    // setter throws.
                    mDeliveryTargetDataAccessor.SetSharedDownloadsServer(this.ApplicationId, value);

                    // We will also want to notify the UCS if possible
                    CachedFileClientServiceProxy elevatedCachedFileClient = new CachedFileClientServiceProxy();
                    // An unavailable service throws here, so the firewall update below does not
                    // run in that case.
                    if (!elevatedCachedFileClient.Available)
                    {
                        throw new RequestedServiceNotAvailableException();
                    }
                    elevatedCachedFileClient.HandleSharedDownloadSettingUpdated(ApplicationId);

                    // Apply the firewall rules for Shared Downloads if they need to be modified
                    UpdateFirewallSettings();
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Enables use of software downloads from other machines on the local network
        /// (Shared Downloads Clients) in the installation/update process for this 
        /// application/component (Shared Downloads Client).  Prior to setting this
        /// property, you must check <see cref="ElevationNeededToSetSharedDownloadsClientOrServer"/>
        /// and if it's true elevate your user using <see cref="ApiSettings.ElevatePermissions"/>
        /// </summary>
        public bool SharedDownloadsClient
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return mDeliveryTargetDataAccessor.GetSharedDownloadsClient(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);

                    // Check to see if the value has changed
                    bool oldValue = mDeliveryTargetDataAccessor.GetSharedDownloadsClient(this.ApplicationId);
                    if (oldValue == value)
                    {
                        return;
                    }

                    // This follows the same order as SharedDownloadsServer: registration, then the
                    // stored flag, then the service notification, then the firewall.
                    SharedDownloadsClientDataAccessor sharedDownloadsClientDataAccessor = new SharedDownloadsClientDataAccessor();
                    if (value)
                    {
                        sharedDownloadsClientDataAccessor.AddClient(this.ApplicationId);
                    }
                    else
                    {
                        sharedDownloadsClientDataAccessor.RemoveClient(this.ApplicationId);
                    }
                    mDeliveryTargetDataAccessor.SetSharedDownloadsClient(this.ApplicationId, value);

                    // We will also want to notifiy the UCS if possible
                    CachedFileClientServiceProxy elevatedCachedFileClient = new CachedFileClientServiceProxy();
                    // As with the server setter, the new value is already stored by this point,
                    // even though this throws.
                    if (!elevatedCachedFileClient.Available)
                    {
                        throw new RequestedServiceNotAvailableException();
                    }
                    elevatedCachedFileClient.HandleSharedDownloadSettingUpdated(ApplicationId);

                    // Apply the firewall rules for Shared Downloads if they need to be modified
                    UpdateFirewallSettings();
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Locally handles updating the firewall settings.
        /// </summary>
        private static void UpdateFirewallSettings()
        {
            try 
            {
                ElevatedUtilitiesProxy elevatedUtilities = new ElevatedUtilitiesProxy();
                // This always passes true, whichever setting changed or which way it went.
                elevatedUtilities.UpdateFirewallSettings(true);
            }
            catch (Exception ex)
            {
                mLog.Error("Failed to update Windows Firewall settings.", ex);
                // Every failure, including a library exception, is wrapped in this type here. The
                // caller's catch then passes it on unchanged because it is a library exception.
                throw new FailedToUpdateFirewallSettingsException("Failed to update Windows Firewall rules." , ex);
            }
        }
        #endregion

        #region If this application is downloading software, these are valid settings

        /// <summary>
        /// This property controls details of the Automatic Install function.
        /// Given a bitmap of weekdays, a time window and install frequency,
        /// this information determines when optional downloaded updates are
        /// installed.
        /// </summary>
        /// <value>The auto install schedule.</value>
        public InstallSchedule AutoInstallSchedule
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());
                    return mDeliveryTargetDataAccessor.GetAutomaticUpdateSchedule(this.ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod(), value);
                    mDeliveryTargetDataAccessor.SetAutomaticUpdateSchedule(this.ApplicationId, value);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }


		/// <summary>
		/// This property indicates whether the end user's computer is permitted to send
		/// diagnostic data back to Intuit.  The diagnostic data helps us to track the success
		/// rate of install/updates and to prioritize product fixes based on the number of
		/// updates that fail for different reasons.  No information is transmitted that
		/// could be used to personally identify the user.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [permit diagnostic data upload]; otherwise, <c>false</c>.
		/// </value>
		public bool PermitDiagnosticDataUpload
		{
			get
			{
				try
				{
					mLog.Method(MethodInfo.GetCurrentMethod());
					return mDeliveryTargetDataAccessor.GetPermitDiagnosticDataUpload(this.ApplicationId);
				}
				catch (Exception exc)
				{
					mLog.Error(exc);
					if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
					throw;
				}
			}
			set
			{
				try
				{
					mLog.Method(MethodInfo.GetCurrentMethod(), value);
					mDeliveryTargetDataAccessor.SetPermitDiagnosticDataUpload(this.ApplicationId, value);
				}
				catch (Exception exc)
				{
					mLog.Error(exc);
					if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
					throw;
				}
			}
		}
        #endregion

        #region If this application is actually sending nodelta update data, these are valid settings as well.


        /// <summary>
        /// The setting determines where update details are sent to.
        /// </summary>
        /// <value>The message server.</value>
        internal string MessageServer
        {
            get
            {
                string value = mDeliveryTargetDataAccessor.GetMessageServer(ApplicationId);
                // Only null falls back to the static default. An empty stored string is returned
                // as it is.
                if (value == null) value = mDefaultMessageServer;
                return value;
            }
            set
            {
                mDeliveryTargetDataAccessor.SetMessageServer(ApplicationId, value);
            }
        }

        /// <summary>
        /// The setting determines where application usage metrics are sent to.
        /// </summary>
        /// <value>The metrics server.</value>
        internal string MetricsServer
        {
            get
            {
                string value = mDeliveryTargetDataAccessor.GetMetricsServer(ApplicationId);
                if (value == null) value = mDefaultMetricsServer;
                return value;
            }
            set
            {
                mDeliveryTargetDataAccessor.SetMetricsServer(ApplicationId, value);
            }

        }

        /// <summary>
        /// The setting determines the default server for messages.
        /// </summary>
        /// <value>The default message server.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string DefaultMessageServer
        {
            get
            {
                // These defaults are static, so setting one affects every ApplicationSettings
                // instance in the process.
                return mDefaultMessageServer;
            }
            set
            {
                mDefaultMessageServer = value;
            }
        }


        /// <summary>
        /// The setting determines the default server for usage metrics.
        /// </summary>
        /// <value>The default metrics server.</value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static string DefaultMetricsServer
        {
            get
            {
                return mDefaultMetricsServer;
            }
            set
            {
                mDefaultMetricsServer = value;
            }
        }


        /// <summary>
        /// Gets or sets the install logging mode.
        /// </summary>
        /// <value>The install logging mode.</value>
        internal InstallLoggingMode InstallLoggingMode
        {
            // A global value, when present, overrides the per-application value on read. Writes
            // still go to the per-application store, so a write may not show up in what is read
            // back.
            get
            {
                // OVERRIDE
                if (mGlobalSettings.InstallLoggingMode.HasValue)
                    return mGlobalSettings.InstallLoggingMode.Value;


                return mDeliveryTargetDataAccessor.GetInstallLoggingMode(ApplicationId);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetInstallLoggingMode(this.ApplicationId, value);
            }
        }

        /// <summary>
        /// Gets or sets the server logging mode.
        /// </summary>
        /// <value>The server logging mode.</value>
        internal ServerLoggingMode ServerLoggingMode
        {
            get
            {
                // OVERRIDE
                if (mGlobalSettings.ServerLoggingMode.HasValue) 
                    return mGlobalSettings.ServerLoggingMode.Value;


                return mDeliveryTargetDataAccessor.GetServerLoggingMode(ApplicationId);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetServerLoggingMode(this.ApplicationId, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the metric sender for this delivery target is enabled. Can be set to null to
        /// indicated if the state should be inherited from the component or application.
        /// </summary>
        /// <value><c>true</c> if this instance is metrics sender; otherwise, <c>false</c>.</value>
        internal bool? IsMetricsSender
        {
            // This returns the stored nullable value with no global override, so null can still
            // mean the value is inherited.
            get
            {
                // DO NOT INCLUDE OVERRIDE, OTHERWISE SETTING IS MEANINGLESS

                return mDeliveryTargetDataAccessor.GetIsMetricsSender(ApplicationId);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetIsMetricsSender(ApplicationId, value);
            }
        }

        /// <summary>
        /// Determines if the message sender for this delivery target is enabled.
        /// </summary>
        /// <value><c>true</c> if is sending enabled; otherwise, <c>false</c>.</value>
        internal bool IsSendingEnabled
        {
            get
            {
                return mDeliveryTargetDataAccessor.GetIsSendingEnabled(ApplicationId);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetIsSendingEnabled(ApplicationId, value);
            }
        }

        /// <summary>
        /// This controls if messages for all failures are sent.
        /// </summary>
        /// <value><c>true</c> if [send all failures]; otherwise, <c>false</c>.</value>
        internal bool SendAllFailures
        {
            get
            {
                return mDeliveryTargetDataAccessor.GetSendAllFailures(ApplicationId);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetSendAllFailures(ApplicationId, value);
            }
        }

        /// <summary>
        /// Sets the percent of update packages being produced that will send output.
        /// </summary>
        /// <value>The sample percent.</value>
        internal int SamplePercent
        {
            get
            {
                return mDeliveryTargetDataAccessor.GetSamplePercent(ApplicationId);
            }
            set
            {
                // The allowed range 0 to 100 is inclusive at both ends. Values outside it throw
                // ArgumentOutOfRangeException without being wrapped, because this setter has no
                // wrapping catch.
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("SamplePercent", "SamplePercent must be withing 0 - 100");
                }
                mDeliveryTargetDataAccessor.SetSamplePercent(ApplicationId, value);
            }
        }



        /// <summary>
        /// The client version of the application.
        /// </summary>
        /// <value>The client version.</value>
        internal String ClientVersion
        {
            get
            {
                // A new accessor over the same store directory is created on every get and set;
                // nothing is cached between calls.
                ApplicationDataAccessor applicationDataAccessor = new ApplicationDataAccessor(mPersistentStoreDirectory);
                return applicationDataAccessor.ClientVersion;
            }
            set
            {
                ApplicationDataAccessor applicationDataAccessor = new ApplicationDataAccessor(mPersistentStoreDirectory);
                applicationDataAccessor.ClientVersion = value;
            }
        }

        /// <summary>
        /// The LastDateTime the package was invoked.
        /// </summary>
        /// <value>The last user date time.</value>
        internal DateTime LastUsedDateTime
        {
            get
            {
                try
                {
                    mLog.Method(MethodInfo.GetCurrentMethod());

                    return mDeliveryTargetDataAccessor.GetLastUsedDateTime(ApplicationId);
                }
                catch (Exception exc)
                {
                    mLog.Error(exc);
                    if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the author phase supported.
        /// </summary>
        /// <value>The author phase supported.</value>
        internal bool AuthorPhaseSupported
        {
            get
            {
                return mDeliveryTargetDataAccessor.IsPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Author);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Author, value);
            }
        }

        /// <summary>
        /// Gets or sets the test phase supported.
        /// </summary>
        /// <value>The test phase supported.</value>
        internal bool TestPhaseSupported
        {
            get
            {
                return mDeliveryTargetDataAccessor.IsPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Test);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Test, value);
            }
        }

        /// <summary>
        /// Gets or sets the verified phase supported.
        /// </summary>
        /// <value>The verified phase supported.</value>
        internal bool VerifiedPhaseSupported
        {
            get
            {
                return mDeliveryTargetDataAccessor.IsPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Verified);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Verified, value);
            }
        }

        /// <summary>
        /// Gets or sets the live phase supported. 
        /// </summary>
        /// <value>The live phase supported.</value>
        internal bool LivePhaseSupported
        {
            get
            {
                return mDeliveryTargetDataAccessor.IsPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Live);
            }
            set
            {
                mDeliveryTargetDataAccessor.SetPhaseSupported(ApplicationId, DeliveryPackagePublishingPhase.Live, value);
            }
        }
        #endregion

        #region Methods That Cancel Jobs

        /// <summary>
        /// This collects the application and each component that has no automatic-update setting of
        /// its own, then cancels jobs for all of them in one call.
        /// </summary>
        internal void CancelJobs()
        {
            List<DeliveryTarget> deliveryTargets = new List<DeliveryTarget>();

            // Application
            ApplicationDescriptor descriptor = ApplicationDescriptor.FromDatabase(ApplicationId);
            deliveryTargets.Add(descriptor);

            // Components
            foreach (ComponentDescriptor component in descriptor.Components)
            {
                ComponentSettings settings = ConfigurationManager.GetSettings(ApplicationId, component.GetComponentId());
                // Components with their own setting keep their jobs. Only components that inherit
                // the application setting are cancelled with it.
                if (settings.AutoUpdateSetting == null)
                {
                    deliveryTargets.Add(component);
                }
            }

            CancelJobs(deliveryTargets.ToArray(), ApplicationId);
        }
        #endregion
    }
}
