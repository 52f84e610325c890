/*
 * Logs errors for API classes through the base ClientLogger and also records them as system error
 * events in the store of the application whose id RegistrationManager currently caches. Each
 * GetInstance call initializes client logging and returns a new logger named after the class's
 * full name. The cached application id and DeliveryPackageDataAccessor are static, so all
 * instances share them. A failure while recording an event clears that cache and goes to standard
 * error rather than to the caller.
 */
using System;

using System.Diagnostics;

using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging
{
    internal class ApiLogger : ClientLogger
    {
        #region Static

        /// <summary>
        /// The registered application and its data accessor used to record system error events.
        /// Cached here so all loggers share the same values.
        /// </summary>
        private static string mCachedApplicationId;
        private static DeliveryPackageDataAccessor mCachedApplicationAccessor;

        /// <summary>
        /// Get an instance of a logger for this calling class.
        /// </summary>
        /// <param name="classType">The 'this' object of the calling component.</param>
        /// <returns>An instance of this logging class.</returns>
        public static ApiLogger GetInstance(Type classType)
        {
            Intuit.Jalrato.Esd.Client.Common.Logging.ClientLogger.InitializeClientLogging();

            return new ApiLogger(classType.FullName);
        }

        #endregion

        #region Constructors

        public ApiLogger(string loggerName)
            : base(loggerName)
        {
        }

        #endregion

        #region Logger Methods

        public override void Error(Exception ex)
        {
            LogSystemErrorEvent(ex.Message, ex);
            base.Error(ex);

        }

        public override void Error(string message, Exception ex)
        {
            // For message "Save failed" and exception message "Access denied", the system event
            // text is "Save failed : Access denied", while the base logger gets the message and
            // exception separately.
            LogSystemErrorEvent(message + " : " + ex.Message, ex);
            base.Error(message, ex);

        }

        /// <summary>
        /// Lets the caller skip the system error event; base logging happens either way.
        /// </summary>
        public void Error(string message, Exception ex, bool logSystemErrorEvent)
        {
            if (logSystemErrorEvent)
            {
                LogSystemErrorEvent(message + " : " + ex.Message, ex);
            }
            base.Error(message, ex);
        }

        #endregion

        #region Error Helpers

        public void Error(string message, bool logSystemErrorEvent)
        {
            // A null exception means the event carries no stack trace and no error code.
            if (logSystemErrorEvent)
                LogSystemErrorEvent(message, null);
            base.Error(message);
        }

         private void LogSystemErrorEvent(string message, Exception toLog)
        {
            try
            {
                // The cache is reinitialized only when the registered application differs from the
                // cached one. If initialization bails out, the ids still differ, so it is retried
                // on the next event.
                if (mCachedApplicationId != RegistrationManager.CachedApplicationId)
                {
                    InitializeSystemErrorLogging();
                }
                // A null accessor means no registered application with an existing store
                // directory, so nothing is recorded.
                if (mCachedApplicationAccessor != null)
                {
                    int? code = null;
                    string stack = null;
                    if (toLog != null)
                    {
                        stack = toLog.StackTrace;
                        IReportErrorOverride ReportErrorOverride = toLog as IReportErrorOverride;
                        // Only exceptions implementing IReportErrorOverride supply an error code.
                        // For them, the application's reporter product name and version are loaded
                        // and passed to ProblemReporter.
                        if (ReportErrorOverride != null)
                        {
                            code = ReportErrorOverride.ErrorCode;
                            ApplicationDescriptor apd = ApplicationDescriptor.FromDatabase(mCachedApplicationId);
                            ReporterSettingsDescriptor rptd = apd.ReporterSettings;
                            Intuit.Jalrato.Esd.Client.Common.Utilities.ProblemReporter.InitializeProductInfo(rptd.ProductName, rptd.Version, ReportErrorOverride);
                        }
                    }
                    ApplicationSettings settings = new ApplicationSettings(mCachedApplicationId);
                    mCachedApplicationAccessor.LogSystemActivity(mCachedApplicationId, DateTime.Now, DateTime.Now, code, toLog, message, stack, settings.IsMetricsSender);
                }
            }
            catch (Exception ex)
            {
                // Clearing both fields makes the next event re-run initialization whenever an
                // application id is registered.
                mCachedApplicationId = null;
                mCachedApplicationAccessor = null;
                Console.Error.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Sets the id and accessor together, and only when an id is registered and its store
        /// directory exists. Otherwise the cache is left unchanged.
        /// </summary>
        private static void InitializeSystemErrorLogging()
        {
            string applicationId = RegistrationManager.CachedApplicationId;
            if (applicationId == null || applicationId.Length == 0)
            {
                return; // No application registered
            }

            string applicationStoragePath = ApplicationDescriptor.GetPersistentStoreDirectory(applicationId);
            if (applicationStoragePath == null || !System.IO.Directory.Exists(applicationStoragePath))
            {
                return; // No settings for this application initialized
            }

            mCachedApplicationId = applicationId;
            mCachedApplicationAccessor = new DeliveryPackageDataAccessor(applicationStoragePath);
        }

        #endregion

    }
}
