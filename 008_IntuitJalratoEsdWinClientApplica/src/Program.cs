/*
 * Entry point of a helper process that shows one update dialog on behalf of a caller. Normal
 * arguments are dialog type, URI of the caller's dialog data, process type and application id; a
 * lone "elevate" argument instead exits with 1 for an admin user and 0 otherwise. Main fetches the
 * caller's dialog data as a remoting proxy and either shows a modal form or runs the update
 * workflow's message loop, writing the result back to the proxy. Every failure reaches
 * HandleUnhandledException, which decides between rethrowing, ignoring a killed caller and opening
 * a problem reporter. The static fields carry state between Main and the exception handlers.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Remoting;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Application.UX;

namespace Intuit.Jalrato.Esd.WinClient.Application.Update {
    internal static class Program {
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Defaults to InProcess, so a failure before args[2] is parsed is always rethrown by
        /// HandleUnhandledException.
        /// </summary>
        private static UXProcessType sProcessType = UXProcessType.InProcess;
        /// <summary>
        /// Set by OnUnhandledException while the update workflow runs, and rethrown by Main once
        /// Application.Run returns.
        /// </summary>
        private static Exception sUnhandledException = null;
        /// <summary>
        /// Non-null only for the Update dialog; it tells OnUnhandledException to stop the loop
        /// rather than handle the error itself.
        /// </summary>
        private static ApplicationContext sWorkflow = null;
        private static string sApplicationId = null;
        /// <summary>
        /// The caller's window; besides owning dialogs, WasProcessKilled checks it to judge whether
        /// the caller is still alive.
        /// </summary>
        private static IWin32Window sOwner = null;
        /// <summary>
        /// Win32 error code that WasProcessKilled treats as a sign that the caller went away.
        /// </summary>
        private static readonly int ERROR_INVALID_HANDLE = 0x6;

        [STAThread]
        internal static void Main( string[] args ) {
            try {
                // Each argument is quoted for the debug log, e.g. {"Update", "uri"} logs "
                // 'Update' 'uri'".
                var sb = new System.Text.StringBuilder();
                foreach ( string arg in args ) {
                    sb.Append( " '" + arg + "'" );
                }
                sLogger.Debug( "Update args =" + sb.ToString() );
                if ( args.Length == 1 && args[ 0 ] == "elevate" ) {
                    var result = WindowsUtilities.IsCurrentUserRunningAsAnAdmin() ? 1 : 0;
                    sLogger.Debug( "Elevate check exiting with code " + result );
                    System.Environment.Exit( result );
                    return;
                }
                // Fewer than four arguments throw IndexOutOfRangeException and an unknown name
                // makes Enum.Parse throw; both land in the outer catch.
                var dialogType = (UXDialogType)Enum.Parse( typeof( UXDialogType ), args[ 0 ] );
                var remoteUXDialogDataUriString = args[ 1 ];
                sProcessType = (UXProcessType)Enum.Parse( typeof( UXProcessType ), args[ 2 ] );
                sApplicationId = args[ 3 ];
                // Visual styles, the cached application id and the global exception hooks are set
                // up only for the Elevated process type. CatchException sends UI-thread exceptions
                // to OnUnhandledException instead of the default error dialog.
                if ( sProcessType == UXProcessType.Elevated ) {
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault( false );
                    System.Windows.Forms.Application.ThreadException += OnUnhandledException;
                    System.Windows.Forms.Application.SetUnhandledExceptionMode( UnhandledExceptionMode.CatchException );
                    // Exceptions on other threads are only logged, and a failure while logging is
                    // swallowed.
                    AppDomain.CurrentDomain.UnhandledException += delegate ( object sender, UnhandledExceptionEventArgs e ) {
                        try {
                            sLogger.Error( "An unhandled non-UI thread exception was caught.", (Exception)e.ExceptionObject );
                        }
                        catch ( Exception ) { }
                    };
                    System.Windows.Forms.Application.Idle += Application_Idle;
                    RegistrationManager.CachedApplicationId = sApplicationId;
                }
                // Activator.GetObject returns a remoting proxy, so reading or writing its members
                // can throw RemotingException if the caller's process has gone away.
                // The proxy is asked for with the dialog's own data type: Mono casts the proxy of a
                // well-known object only to the type it was obtained for.
                var remoteDialogDataType = dialogType == UXDialogType.Update ? typeof( UXUpdateDialogData )
                    : dialogType == UXDialogType.SetAutomaticUpdateSetting ? typeof( UXSetupDialogData ) : typeof( UXDialogData );
                var remoteDialogData = (UXDialogData)Activator.GetObject( remoteDialogDataType, remoteUXDialogDataUriString );
                // Zero means the caller passed no window, so dialogs show unowned and
                // WasProcessKilled cannot judge remoting failures.
                if ( remoteDialogData.OwnerHandleInt64 != 0 ) {
                    sOwner = new Win32Window( new IntPtr( remoteDialogData.OwnerHandleInt64 ) );
                }
                else {
                    sLogger.Debug( "remoteDialogData.OwnerHandleInt64 == 0" );
                }
                try {
                    // Every dialog type except Update shows a modal form through
                    // SetUpAndShowDialog; Update runs its own workflow message loop instead.
                    switch ( dialogType ) {
                        case UXDialogType.SetAutomaticUpdateSetting:
                            SetUpAndShowDialog( new SetAutomaticUpdateSettingForm(), remoteDialogData );
                            break;
                        case UXDialogType.AskUserCheckForUpdates:
                            SetUpAndShowDialog( new AskUserCheckForUpdatesForm(), remoteDialogData );
                            break;
                        case UXDialogType.Update:
                            // The cast holds because the proxy for this type was obtained as
                            // UXUpdateDialogData.
                            sWorkflow = new UXUpdateWorkflow( (UXUpdateDialogData)remoteDialogData );
                            System.Windows.Forms.Application.Run( sWorkflow );
                            // OnUnhandledException stored this and ended the loop; throwing it
                            // here sends it through the outer catch and HandleUnhandledException.
                            if ( sUnhandledException != null ) {
                                sLogger.Error( "Throwing unhandled exception", sUnhandledException );
                                throw sUnhandledException;
                            }
                            break;
                        case UXDialogType.RecentUpdates:
                            SetUpAndShowDialog( new RecentUpdatesForm( false ), remoteDialogData );
                            break;
                        case UXDialogType.ViewUpdateHistory:
                            SetUpAndShowDialog( new ViewUpdateHistoryForm(), remoteDialogData );
                            break;
                        case UXDialogType.RemindUserCheckForUpdates:
                            SetUpAndShowDialog( new RemindUserCheckForUpdatesForm(), remoteDialogData );
                            break;
                        default:
                            throw new NotImplementedException();
                    }
                }
                finally {
                    // Runs whether the dialog finished normally or threw, before the outer catch
                    // sees any exception.
                    BaseForm.CloseReentrantForms();
                }
            }
            catch ( Exception ex ) {
                // A bare throw keeps the original stack trace when the exception must reach the
                // caller.
                bool shouldRethrow = HandleUnhandledException( ex );
                if ( shouldRethrow ) {
                    sLogger.Warning( "Rethrowing exception" );
                    throw;
                }
            }
        }
        /// <summary>
        /// Unsubscribing first makes the memory trim run on the first idle only.
        /// </summary>
        private static void Application_Idle( object sender, EventArgs e ) {
            System.Windows.Forms.Application.Idle -= Application_Idle;
            OSUtilities.MinimizeMemoryFootprint();
        }

        /// <summary>
        /// Returns true when the caller should rethrow. InProcess always gives true; a caller
        /// judged killed gives false; otherwise an opened problem reporter gives false and a failed
        /// one true. A null from WasProcessKilled counts as not killed. The activity is logged
        /// first in every case.
        /// </summary>
        private static bool HandleUnhandledException( Exception ex ) {
            LogUnhandledException( ex );
            bool shouldRethrow = true;
            if ( sProcessType == UXProcessType.InProcess ) {
                sLogger.Error( "An unexpected error occurred. Throwing...", ex );
                return shouldRethrow;
            }
            var wasProcessKilled = WasProcessKilled( ex );
            if ( wasProcessKilled.HasValue && wasProcessKilled.Value ) {
                sLogger.Warning( "We got an exception, but it's probably because the user killed the process", ex );
                return !shouldRethrow;
            }
            sLogger.Error( "We got an exception..", ex );
            var problemReporterOpened = LaunchProblemReporter( ex );
            if ( !problemReporterOpened ) {
                sLogger.Error( "Failed to LaunchProblemReporter" );
                return shouldRethrow;
            }
            return !shouldRethrow;
        }

        /// <summary>
        /// An activity is written only when WasProcessKilled returns false; true or null skip it.
        /// Every failure here, including a missing store directory, is logged at Info level and
        /// never escapes.
        /// </summary>
        private static void LogUnhandledException( Exception unhandledEx ) {
            try {
                // Open the db

                var persistentStoreDirectory = ApplicationDescriptor.GetExistingPersistentStoreDirectory( sApplicationId );
                var dataAccessor = new DeliveryPackageDataAccessor( persistentStoreDirectory );
                // Log an "Update Failed" activity
                var wasProcessKilled = WasProcessKilled( unhandledEx );
                if ( wasProcessKilled.HasValue && !wasProcessKilled.Value ) {
                    sLogger.Debug( "Log an activity for this error" );
                    var appSettings = new ApplicationSettings( sApplicationId );
                    dataAccessor.LogSystemActivity( sApplicationId, DateTime.Now /*activityDate*/, DateTime.Now /*finishedOn*/, null /*sequenceNumber*/, unhandledEx /*failureVerbose*/, unhandledEx.Message /*failureMessage*/, unhandledEx.StackTrace /*stackTrace*/, appSettings.IsMetricsSender );
                }
                else {
                    sLogger.Debug( "I think the user killed the process" );
                }
            }
            catch ( Exception ex ) {
                sLogger.Info( "Exception thrown while trying to log a SystemActivity", ex );
                sLogger.Info( "Unable to log a SystemActivity for the unhandled exception: " + unhandledEx );
            }
        }

        /// <summary>
        /// Returns true, false or null. A Win32Exception counts as a kill only with
        /// ERROR_INVALID_HANDLE. A RemotingException counts as one when the caller's window no
        /// longer exists, or gives null when there is no owner to check. Anything else gives false.
        /// </summary>
        private static bool? WasProcessKilled( Exception ex ) {
            if ( ex is Win32Exception ) {
                var win32Exception = (Win32Exception)ex;
                sLogger.Debug( "win32Exception.NativeErrorCode = " + win32Exception.NativeErrorCode );
                return win32Exception.NativeErrorCode == ERROR_INVALID_HANDLE;
            }
            else if ( ex is RemotingException ) {
                if ( sOwner == null ) {
                    sLogger.Warning( "Got a remoting exception.. can't tell whether or not it was because the process was killed" );
                    return null;
                }
                else {
                    // IsWindow is false once the owner handle no longer names a window, which is
                    // read as the caller having died.
                    var wasProcessKilled = !User32NativeMethods.IsWindow( sOwner.Handle );
                    sLogger.Debug( "WasProcessKilled = " + wasProcessKilled );
                    return wasProcessKilled;
                }
            }
            else {
                // Assume the user didn't kill the process
                sLogger.Warning( "As far as we know the process is there." );
                return false;
            }
        }

        /// <summary>
        /// Returns true once the reporter ran and the message loops were asked to exit, and false
        /// if any step threw, such as the descriptor lookup.
        /// </summary>
        private static bool LaunchProblemReporter( Exception ex ) {
            sLogger.Error( "An unexpected error occurred. Showing problem reporter...", ex );
            try {
                var applicationDescriptor = ApplicationDescriptor.FromDatabase( sApplicationId );
                var productDisplayName = applicationDescriptor.DisplayName;
                var reporterSettings = applicationDescriptor.ReporterSettings;
                string appIconLocation = null;
                if ( applicationDescriptor.UXSettings != null ) {
                    appIconLocation = applicationDescriptor.UXSettings.AppIconLocation;
                }
                //Create GeneralException in case we have an unchecked exception and we want to capture user activity
                if ( !ContainsClientModuleException( ex ) ) {
                    ex = new GeneralException( "An unexpected error occurred.", ex );
                }
                var settingsDataAccessor = new SettingsDataAccessor();
                var metricsSource = settingsDataAccessor.GetMetricsSource();
                var problemReporter = new ProblemReporter( null, ex, reporterSettings.ProblemReporterSettings.Destination, reporterSettings.ProductName, reporterSettings.Version ) {
                    AlternateDestination = reporterSettings.ProblemReporterSettings.AlternateDestination,
                    AppIconLocation = appIconLocation,
                    UserSolicited = false,
                    ProductDisplayName = productDisplayName,
                    MetricsSource = metricsSource
                };
                bool isSolutionSubmitted;
                problemReporter.CheckForSolutionAndSend( out isSolutionSubmitted );

                // Exits every message loop so the process ends after the report.
                System.Windows.Forms.Application.Exit();
                return true;
            }
            catch ( Exception ex2 ) {
                sLogger.Error( "Unable to show problem reporter.", ex2 );
                return false;
            }
        }

        /// <summary>
        /// Walks the InnerException chain recursively, e.g. an InvalidOperationException whose
        /// inner exception is a ClientModuleException gives true.
        /// </summary>
        private static bool ContainsClientModuleException( Exception ex ) {
            if ( ex is ClientModuleException ) {
                return true;
            }
            else {
                return ex.InnerException != null && ContainsClientModuleException( ex.InnerException );
            }
        }

        /// <summary>
        /// With a workflow running, the exception is stored and the loop is ended so Main can
        /// rethrow it after Run. Without one, it is handled here and, if needed, rethrown wrapped
        /// in GeneralException.
        /// </summary>
        private static void OnUnhandledException( object sender, ThreadExceptionEventArgs e ) {
            sLogger.Error( "An unhandled exception was caught.", e.Exception );
            if ( sWorkflow != null ) {
                sLogger.Debug( "sWorkflow != null" );
                sUnhandledException = e.Exception;
                sWorkflow.ExitThread();
            }
            else {
                var shouldRethrow = HandleUnhandledException( e.Exception );
                if ( shouldRethrow ) {
                    throw new GeneralException( "An unexpected error occurred.", e.Exception );
                }
            }
        }

        /// <summary>
        /// Disposes the form on return. The cast to UXSetupDialogData holds because Main obtains
        /// the proxy as that type for the setup dialog. Writing the result back goes through the
        /// proxy and can throw if the caller has gone.
        /// </summary>
        private static void SetUpAndShowDialog( BaseForm form, UXDialogData remoteDialogData ) {
            using ( form ) {
                var setupForm = form as SetAutomaticUpdateSettingForm;
                if ( setupForm != null ) {
                    var setupDialogData = (UXSetupDialogData)remoteDialogData;
                    setupForm.SharedDownloadsSettingsHidden = setupDialogData.SharedDownloadsSettingsHidden;
                    sLogger.Debug( "SharedDownloadsSettingsHidden = " + setupForm.SharedDownloadsSettingsHidden );
                }
                // The caller's dialog data is applied to the form through ApplySkin before it is
                // shown.
                form.ApplySkin( remoteDialogData );
                DialogResult dialogResult;
                if ( sOwner != null ) {
                    // Provide an owner to "block" input to any windows above
                    dialogResult = form.ShowDialog( sOwner );
                }
                else {
                    dialogResult = form.ShowDialog();
                }
                remoteDialogData.DialogResult = dialogResult;

                sLogger.Debug( "DialogResult = " + dialogResult );
            }
        }
    }
}
