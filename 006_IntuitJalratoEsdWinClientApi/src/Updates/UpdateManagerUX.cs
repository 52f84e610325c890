namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using Intuit.Jalrato.Esd.Client.Common.Utilities;
    using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
    using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
    using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
    using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

    /// <summary>
    /// Provides access for setting and administering application updates.
    /// </summary>
    public class UpdateManagerUX
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private UpdateManagerModel mModel;
        private ApplicationSettings mSettings;
        private string mApplicationId;

        /// <summary>
        /// Static constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        static UpdateManagerUX()
        {
            // determine whether the user has IE Enhanced Security enabled
            InternetSecurityManager ism = new InternetSecurityManager();
            // The trusted list is changed only when Internet Explorer Enhanced Security is turned
            // on. Otherwise this returns and the browser configuration is left as it is.
            try
            {
                if (!ism.IsInternetExplorerEnhancedSecurityEnabled())
                {
                    return;
                }

                // trust the executables
                List<string> executables = new List<string>();
                // Both the host process executable and the updater executable are added, since both of
                // them reach out to the update service.
                executables.Add(Process.GetCurrentProcess().ProcessName + ".exe");
                executables.Add("AlsaRior.exe");

                // This runs once per application domain, the first time the type is used. An exception
                // thrown here is logged and not rethrown, so the type stays usable.
                ism.AddExecutablesToInternetExplorerTrustedList(executables.ToArray());
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
            }
        }

        /// <summary>
        /// Construct a new instance of the class.
        /// </summary>
        /// <param name="applicationId">
        /// The unique application ID. 
        /// </param>
        /// <exception cref="ArgumentException">
        /// The requested application identification string was <see langword="null"/> or empty.
        /// </exception>
        /// <exception cref="Exception">
        /// General exceptions that may occur during initialization.
        /// </exception>
        public UpdateManagerUX(string applicationId)
        {
            try
            {
                // Every public member follows the same pattern. Library exceptions are logged and
                // rethrown as they are. Any other exception is logged and wrapped in a
                // GeneralException, so callers only ever see library exception types.
                mLog.Method(MethodBase.GetCurrentMethod(), applicationId);

                // validate the parameter(s)
                ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");            

                // assign
                mApplicationId = applicationId;
            }
            catch(BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The model is created lazily on first use, so constructing this object does no
        /// configuration or model work. The lazy creation is not synchronized between threads.
        /// </summary>
        private UpdateManagerModel Model
        {
            get
            {
                if (mModel == null)
                {
                    mModel = new UpdateManagerModel(mApplicationId);
                }

                return mModel;
            }
        }

        /// <summary>
        /// Settings are loaded lazily and cached for the lifetime of this instance, so later
        /// changes to the configuration are not picked up.
        /// </summary>
        private ApplicationSettings Settings
        {
            get
            {
                if (mSettings == null)
                {
                    mSettings = ConfigurationManager.GetSettings(mApplicationId);
                }

                return mSettings;
            }
        }

        /// <summary>
        /// Gets the application identification string.
        /// </summary>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public string ApplicationId
        {
            get
            {
                try
                {
                    return mApplicationId;
                }
                catch(BaseException ex)
                {
                    mLog.Error(ex);
                    throw;
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the UpdateManagerUX has been setup for application updates.
        /// </summary>
        /// <remarks>
        /// This property exposes a simple standard approach using configuration. Developers are welcome 
        /// to implement their own approach but it's acknowledged in documentation that a <see cref="Exception"/> 
        /// will be thrown if this object is used subsequently without setup.
        /// </remarks>
        /// <returns>
        /// True if the UpdateManagerUX has been setup for application updates otherwise false.
        /// </returns>
        public bool IsSetupRequired
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());

                    // The setting name suggests the opposite meaning of the summary above. The
                    // value is returned exactly as configuration supplies it.
                    bool result = this.Settings.IsSetupRequired;

                    mLog.Debug("IsSetupRequired = " + result);

                    return result;
                }
                catch(BaseException ex)
                {
                    mLog.Error(ex);
                    throw;
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SetupDialog"/> class.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="SetupDialog"/> class.
        /// </returns>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public SetupDialog CreateSetupDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                // Each call creates a new dialog for the same application id. The caller owns the
                // dialog and is responsible for disposing it.
                return SetupDialog.CreateInstance(mApplicationId);
            }
            catch(BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the given application has application 
        /// component(s) ready to be updated at startup.
        /// </summary>
        /// <returns>
        /// True if there are application component(s) ready to be updated at 
        /// startup otherwise false.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The requested application association was not found in this instance.
        /// </exception>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public bool AreStartupUpdatesAvailable
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return this.Model.AreStartupUpdatesAvailable;
                }
                catch(BaseException ex)
                {
                    mLog.Error(ex);
                    throw;
                }
                catch(Exception ex)
                {
                    mLog.Error(ex);
                    throw new GeneralException(ex.Message, ex);
                }
            }

        }

        /// <summary>
        /// Creates a new instance of the <see cref="UpdateDialog"/> class.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="UpdateDialog"/> class.
        /// </returns>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public UpdateDialog CreateUpdateDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                return UpdateDialog.CreateInstance(mApplicationId);
            }
            catch(BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="AskUserCheckForUpdatesDialog"/> class.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// The requested application association was not found in this instance.
        /// </exception>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public AskUserCheckForUpdatesDialog CreateAskUserCheckForUpdatesDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                return AskUserCheckForUpdatesDialog.CreateInstance(mApplicationId);
            }
            catch(BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RemindUserCheckForUpdatesDialog"/> class.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// The requested application association was not found in this instance.
        /// </exception>
        /// <exception cref="Exception">
        /// General exceptions that may occur during this method.
        /// </exception>
        public RemindUserCheckForUpdatesDialog CreateRemindUserCheckForUpdatesDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());

                return RemindUserCheckForUpdatesDialog.CreateInstance(mApplicationId);
            }
            catch(BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates and displays dialog to view all recent update activities.
        /// </summary>
        /// <exception cref="Exception">General exceptions that may occur during this method.</exception>
        /// <returns>The newly instantiated dialog for viewing all recent update activity.</returns>
        public ViewUpdateHistoryDialog CreateViewUpdateHistoryDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return ViewUpdateHistoryDialog.CreateInstance(mApplicationId);
            }
            catch (BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is any recent update activity to report.
        /// </summary>
        /// <exception cref="Exception">General exceptions that may occur during this method.</exception>
        /// <returns>true if there is any recent update activity to report other wise false.</returns>
        public bool AreRecentUpdateActivitiesAvailable
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return this.Model.AreRecentUpdateActivitiesAvailable;
                }
                catch (BaseException ex)
                {
                    mLog.Error(ex);
                    throw;
                }
                catch (Exception ex)
                {
                    mLog.Error(ex);
                    throw new GeneralException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Creates and displays a dialog with the most recent update history.
        /// </summary>
        /// <returns>A newly instantiated dialog to display the most recent update history.</returns>
        /// <exception cref="Exception">General exceptions that may occur during this method.</exception>
        public RecentUpdateActivitiesDialog CreateRecentUpdateActivitiesDialog()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return RecentUpdateActivitiesDialog.CreateInstance(mApplicationId);
            }
            catch (BaseException ex)
            {
                mLog.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                throw new GeneralException(ex.Message, ex);
            }
        }
    }
}
