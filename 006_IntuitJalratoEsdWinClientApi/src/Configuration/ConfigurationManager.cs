using System;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// This class provides access to update-related configuration settings.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// The logger is keyed by the declaring type, which is found through reflection once when
        /// the class is first used.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets the settings for the given application ID.
        /// </summary>
		/// <param name="applicationId">The identifier of the application.</param>
		/// <returns>A <see cref="ApplicationSettings"/> object to manipulate settings
        /// of the application.</returns>
        public static ApplicationSettings GetSettings(string applicationId)
        {
            // Every public entry point uses this same pattern. It logs every failure, passes
            // library exceptions (BaseException) through unchanged, and wraps anything else in
            // GeneralException, so callers see only library exception types.
            try
            {
                mLog.Method(MethodInfo.GetCurrentMethod(), applicationId);
                // This rejects null or empty before any settings object is built, so no store
                // lookup runs for a missing ID.
                ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

                return new ApplicationSettings(applicationId);
            }
            catch (Exception exc)
            {
                mLog.Error(exc);
                if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                // A bare throw keeps the original stack trace of the library exception.
                throw;
            }
        }


        /// <summary>
        /// Gets the settings for the given component ID of the given application.
        /// </summary>
		/// <param name="applicationId">The identifier of the application.</param>
		/// <param name="componentId">The identifier of the component.</param>
		/// <returns>A <see cref="ComponentSettings"/> object to manipulate settings
		/// of the component.</returns>
        public static ComponentSettings GetSettings(string applicationId, string componentId)
        {
            try
            {
                mLog.Method(MethodInfo.GetCurrentMethod(), applicationId, componentId);
                ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
                // The component ID is checked only after the application ID, so when both are bad
                // only the application error is reported.
                ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

                return new ComponentSettings(applicationId, componentId);
            }
            catch (Exception exc)
            {
                mLog.Error(exc);
                if (!(exc is BaseException)) throw new GeneralException(exc.Message, exc);
                throw;
            }
        }

        /// <summary>
        /// This method gets the settings that are shared across all delivery targets.
        /// </summary>
        /// <returns>A <see cref="GlobalSettings"/> object to manipulate settings.</returns>
        internal static GlobalSettings GetGlobalSettings()
        {
            // This internal method has no try/catch, so any exception from the constructor reaches
            // the caller unwrapped.
            mLog.Method(MethodInfo.GetCurrentMethod());
            return new GlobalSettings();
        }
    }
}
