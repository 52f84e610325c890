using System;

using System.Diagnostics;
using System.Reflection;

using Intuit.Jalrato.Esd.Core;
using Intuit.Jalrato.Esd.Core.Portable.Exceptions;
using Intuit.Jalrato.Esd.Core.Specific.RestartManager;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// Represents the application restart manager.
    /// This class provides static methods to register the application for restart.
    /// </summary>
    public static class ApplicationRestartManager
    {
        #region Constants

        /// <summary>
        /// Shared logger named after this static class.
        /// </summary>
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        #region RegisterApplicationRestart

        /// <summary>
        /// Registers the current application to restart after a system restart.
        /// </summary>
        /// <param name="commandLineArgs">The command line arguments to be used if the application is restarted.</param>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public static void RegisterApplicationRestart(string commandLineArgs)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), commandLineArgs);
                ApplicationRecovery appRecovery = ApplicationRecovery.CreateInstance();
                // The restart registration happens before the update-exit registration, so if it
                // throws, the exit registration is left unchanged.
                appRecovery.RegisterApplicationRestart(commandLineArgs);

                // Passing null means no process is registered to exit during updates, the same as
                // the two-argument overload with false.
                appRecovery.RegisterProcessToExitWhenUpdating(null);
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                // Library exceptions pass through unchanged; any other exception is wrapped in
                // GeneralException.
                if (ex is BaseException)
                {
                    throw;
                }
                throw new GeneralException(ex.Message, ex);
            }
            
        }
    
        /// <summary>
        /// Registers the current application to restart after a system restart.
        /// </summary>
        /// <param name="commandLineArgs">The command line arguments to be used if the application is restarted.</param>
        /// <param name="exitCurrentProcessWhenUpdating">A boolean to indicate whether the the current process should exit when an update is installed.</param>
        /// <exception cref="GeneralException">
        ///     Thrown when the call fails for an unspecified reason.
        /// </exception>
        public static void RegisterApplicationRestart(string commandLineArgs, bool exitCurrentProcessWhenUpdating)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), commandLineArgs, exitCurrentProcessWhenUpdating);
                ApplicationRecovery appRecovery = ApplicationRecovery.CreateInstance();
                appRecovery.RegisterApplicationRestart(commandLineArgs);

                if (exitCurrentProcessWhenUpdating)
                {
                    // Registers this process's id so it is made to exit when an update is
                    // installed.
                    appRecovery.RegisterProcessToExitWhenUpdating(Process.GetCurrentProcess().Id);
                }
                else
                {
                    appRecovery.RegisterProcessToExitWhenUpdating(null);
                }
            }
            catch(Exception ex)
            {
                mLog.Error(ex);
                if (ex is BaseException)
                {
                    throw;
                }
                throw new GeneralException(ex.Message, ex);
            }
            
        }
    
        #endregion
    }
}
