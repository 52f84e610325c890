/*
 * Drives application start-up and the last-resort handling of unhandled exceptions. The
 * constructor hooks the Windows Forms, app-domain and dispatcher exception events and shows the
 * splash window. Application_Startup then runs a fixed sequence: logger and configuration, a
 * single-instance check, a signature check, a font check, the style sheet, the signed
 * configuration cache, service registration and finally the main window, which receives the splash
 * and its two callbacks. Known failures end in ShutdownAppGracefully. The three exception handlers
 * all lead to one routine that reports the crash, writes the verbose level into the file
 * InitializeLogger reads on the next start, and kills the process.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Infragistics.Win.AppStyling;
using SoldaRix;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.Security;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Logger = Intuit.Dalvevik.Map.Logger;
using Microsoft.Win32;

namespace TurboTax
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// This path is appended directly to Application.StartupPath, so the leading backslash
        /// supplies the separator.
        /// </summary>
        private const string styleSheetPath = "\\TurboTax.isl";
        /// <summary>
        /// Shared by the constructor, Application_Startup and CloseSplashScreen; it is null once
        /// the splash has been closed.
        /// </summary>
        private static SplashScreen splash;
        
        private const string DefaultLoggingLevel = "INFO";
        /// <summary>
        /// Written to the logging-level file after a crash, so the next start logs at ALL.
        /// </summary>
        private const string VerboseLoggingLevel = "ALL";
        
        /// <summary>
        /// The handlers are hooked before the splash is created, so failures from then on reach
        /// them.
        /// </summary>
        public App()
        {

            // CatchException makes exceptions on Windows Forms message loops raise
            // ThreadException, which is handled below, instead of propagating.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
            splash = new SplashScreen();
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call splash is null and nothing more happens.
        /// MainWin receives it as its close callback.
        /// </summary>
        private void CloseSplashScreen()
        {
            if (splash != null)
            {
                splash.Dispose();
                splash = null;
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Logger, configuration and problem reporter are fundamental. Any failure here kills
            // the process without showing any UI, so later stages never run.
            try
            {
                InitializeLogger();
                Logger.Instance().Trace("TurboTax Main: ");
                InitializeConfig();
                SetupUnhandledExceptionHandlers();
            }
            catch (Exception ex)
            {
                Logger.Instance().Fatal("Exception Thrown in fundamental setup methods");
                Logger.Instance().Fatal(ex);
                Process.GetCurrentProcess().Kill();
            }

            try
            {
                // States other than the two handled below fall through, and start-up continues as
                // a first instance.
                SingleInstance.SingleInstanceStates appState = SingleInstance.ActivateOriginalInstance();

                switch (appState)
                {
                    case SingleInstance.SingleInstanceStates.RunningAsSameUser:
                        // We need to exit right here
                        Shutdown();
                        Process.GetCurrentProcess().Kill();
                        return;

                    // The product title comes from configuration and is empty when missing. The
                    // dialog is modal, and the process exits only after the user dismisses it.
                    case SingleInstance.SingleInstanceStates.RunningAsDifferentUser:
                        // The prompt names the program ({0}), as the recovery prompt does.
                        string productTitle = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                            "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", AppConst.ProductTitleXPath, string.Empty);
                        AlertEventArgs args = new AlertEventArgs(string.Format(UserPrompts.AlreadyRunningDifferenceUser, productTitle))
                        {
                            Caption = UserPrompts.AlreadyRunningCaption,
                            Icon = MessageBoxIcon.Asterisk,
                            Buttons = MessageBoxButtons.OK,
                            LegacyError = 70001
                        };

                        AlertDialog dlg = new AlertDialog(args);
                        dlg.ShowDialog();

                        // We need to exit right here
                        Shutdown();
                        Process.GetCurrentProcess().Kill();
                        return;
                }
            }
            catch (Exception ex)
            {
                // An error occuring in this code section shouldn't block the start of the application, so
                // we will simply log the error and continue on
                Logger.Instance().Error("Failed to find second instance, assuming there is not one and proceeding to create this instance");
                // Any failure in the check is treated as no other instance, so start-up goes on.
                Logger.Instance().Error(ex);
            }


            // Verify digital signature
            FileSignatureHandler verifier = new FileSignatureHandler();
            // Checks the signature of this application's .config file before any of its signed
            // configuration is cached.
            verifier.VerifySignature(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);


            // Lets check system fonts
            if (VerifySystemFonts() == false)
            {
                // Oops lets panic
                Process.GetCurrentProcess().Kill();
            }

            // A missing or unreadable style sheet is logged only; start-up continues.
            LoadAppStyleSheet();

            try
            {
                // A bad signature shows its message, shuts down and returns, so no main window is
                // built.
                ConfigManager.CacheSignedAppConfigFiles(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            }
            catch (InvalidSignatureException ex)
            {
                AlertEventArgs args = new AlertEventArgs(ex.Message);
                args.Caption = "Error";
                args.Icon = MessageBoxIcon.Error;
                args.Buttons = MessageBoxButtons.OK;
                AlertDialog dlg = new AlertDialog(args);
                dlg.ShowDialog();

                ShutdownAppGracefully();
                return;
            }

            MainWin mainWin;

            try
            {
                // MainWin takes over the splash, updates it through UpdateStatusText and closes it
                // through CloseSplashScreen.
                // The engine's implementations of the service contracts are registered before
                // the start-up use case needs them.
                Intuit.Dalvevik.ServiceManagerInterop.ServiceManager.RegisterServices();
                // Wrapping puts the marker at the start of the message: a scan failure "x" becomes
                // "BuildCacheException: x", which the outer catch matches by substring.
                try
                {
                    // MainWin gets the command-line arguments, the splash, its UpdateStatusText
                    // method and CloseSplashScreen, and from here on it owns closing the splash.
                    mainWin = new MainWin(e.Args, splash, splash.UpdateStatusText, CloseSplashScreen);
                }
                catch (BuildCacheException ex)
                {
                    // The engine's form-file scan failure is no ApplicationException; it takes the
                    // "BuildCacheException" branch below.
                    throw new ApplicationException("BuildCacheException: " + ex.Message, ex);
                }
                // Registering the window as the application's main window precedes Show.
                MainWindow = mainWin;
                mainWin.Show();
            }
            catch (ApplicationException ex)
            {
                // Markers are matched anywhere in the message and in this order, so the first one
                // found decides. Restart and licence rejection are logged as Info, the two startup
                // failures as Error, and each ends in a graceful shutdown.
                if (ex.Message.Contains("DeliveryNeedsRestart"))
                {
                    Logger.Instance().Info("eDelivery wants us to restart. The following exception, System.ApplicationException: DeliveryNeedsRestart, does not represent an error. Patches at startup are being applied.");
                    Logger.Instance().Info(ex);
                    ShutdownAppGracefully();
                    return;
                }

                if (ex.Message.Contains("UserRejectsLicense"))
                {
                    Logger.Instance().Info("User Rejected License Aggrement");
                    Logger.Instance().Info(ex);
                    ShutdownAppGracefully();
                    return;
                }

                if (ex.Message.Contains("BuildCacheException"))
                {
                    Logger.Instance().Error("Form File Scan Failed");
                    Logger.Instance().Error(ex);
                    ShutdownAppGracefully();
                    return;
                }


                if (ex.Message.Contains("ManagedStartupException"))
                {
                    Logger.Instance().Error("TTax.dll Failed to Startup");
                    Logger.Instance().Error(ex);
                    ShutdownAppGracefully();
                    return;
                }

                // Messages with no known marker are rethrown unchanged; throw; keeps the original
                // stack trace.
                throw;
            }
            catch (InvalidSignatureException ex)
            {
                AlertEventArgs args = new AlertEventArgs(ex.Message);
                args.Caption = "Error";
                args.Icon = MessageBoxIcon.Error;
                args.Buttons = MessageBoxButtons.OK;
                AlertDialog dlg = new AlertDialog(args);
                dlg.ShowDialog();

                ShutdownAppGracefully();
            }
        }

        /// <summary>
        /// Shutdown(0) ends the application with exit code 0 but returns to its caller, which is
        /// why each caller returns right after. Without a current application the process is killed
        /// instead.
        /// </summary>
        private static void ShutdownAppGracefully()
        {
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Shutdown(0);
            }
            else
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Tries 2 fonts × 3 styles, 6 constructions in all, and collects every ArgumentException
        /// instead of stopping at the first. For example, one failing Arial Italic gives a single
        /// dialog holding the header line plus " -" and that message. It returns false after the
        /// dialog closes.
        /// </summary>
        private static bool VerifySystemFonts()
        {
            // Lets try to load a custom font
            // list fonts needed
            string[] fonts = { "Arial", "Verdana" };
            System.Drawing.FontStyle[] styles = {System.Drawing.FontStyle.Bold, System.Drawing.FontStyle.Italic, System.Drawing.FontStyle.Regular};

            ArrayList errors = new ArrayList();

            bool result = true;

            foreach (string fontname in fonts)
            {
                foreach (System.Drawing.FontStyle style in styles)
                {
                    try
                    {
                        Font fn = new Font(fontname, 10, style, GraphicsUnit.Point, 0);
                    }
                    catch (ArgumentException ex)
                    {
                        Logger.Instance().Error("VerifySystemFonts() Failed: " + ex.Message);
                        errors.Add(" -" + ex.Message);
                    }
                }
            }


            if (errors.Count > 0)
            {
                result = false;

                string text = "TurboTax has detected one or more invalid fonts and is unable to continue.\n";
                foreach (string err in errors)
                {
                    text += err + "\n";
                }

                AlertEventArgs args = new AlertEventArgs(text);
                args.Caption = "TurboTax Font Verification";
                args.Icon = MessageBoxIcon.Error;
                args.Buttons = MessageBoxButtons.OK;
                args.LegacyError = 7284;
                AlertDialog alert = new AlertDialog(args);

                alert.ShowDialog();
            }

            return result;
        }

        /// <summary>
        /// The name of the file containing the starting logging level.
        /// </summary>
        private static string LoggingLevelFileName
        {
            get
            {
                // The file is under the user's Personal (Documents) folder, and the path is
                // rebuilt on each access.
                string result = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TurboTax\\2009Logging.txt";
                return result;
            }
        }

        /// <summary>
        /// Only the first line of the file counts. Spaces are trimmed and the text is upper-cased,
        /// so " debug " becomes "DEBUG". An empty file, an empty first line, an unreadable file or
        /// an unknown word such as "VERBOSE" all give INFO.
        /// </summary>
        private static void InitializeLogger()
        {
            // The version of the calling assembly becomes the versionStamp logging context.
            BaseLogManager.PutContext("versionStamp", Assembly.GetCallingAssembly().GetName().Version.ToString());
            PathFinder.AddMacroDefinition("ProductFamily", @"TTWin");


            string loggingLevel = DefaultLoggingLevel;

            // Attempt to read logging level from disk. If the read fails, the default level will be used.
            try
            {
                string fileName = LoggingLevelFileName;
                if (File.Exists(fileName))
                {
                    // We expect a single string in the file.
                    string[] strLines = File.ReadAllLines(fileName);
                    if (strLines.Length > 0)
                    {
                        loggingLevel = strLines[0];
                        loggingLevel = loggingLevel.TrimEnd(' ');
                        loggingLevel = loggingLevel.TrimStart(' ');
                        loggingLevel = loggingLevel.ToUpper();
                    }
                }
            }
            catch (Exception)
            {
                // Best effort... If the read to disk fails, swallow the exception.
            }

            // If the read failure, this will be the default logging level.
            switch (loggingLevel)
            {
                // These values are accepted as they are; anything else falls to the default.
                case "OFF":
                case "FATAL":
                case "ERROR":
                case "WARN":
                case DefaultLoggingLevel:
                case "DEBUG":
                case "TRACE":
                case VerboseLoggingLevel:
                    break;
                default:
                    loggingLevel = DefaultLoggingLevel;
                    break;
            }

            // The chosen level is published as the LoggerLevel macro for PathFinder.
            PathFinder.AddMacroDefinition("LoggerLevel", loggingLevel);
        }

        /// <summary>
        /// Any build whose AssemblyConfiguration contains "ebug" sets URLKey to QA. A URLKey
        /// registry value is applied afterwards and overrides it: a Debug build with a registry
        /// value "X" ends with "X".
        /// </summary>
        private static void InitializeConfig()
        {
            // Preload uses the WntaPreferences object (and its descendants)
            ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // Check if this is the Debug product. If so, set the URLKey value in the environment to QA.
            object[] attributes = typeof(App).Assembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
            // Null when the assembly carries no AssemblyConfigurationAttribute; the build then
            // counts as non-debug.
            AssemblyConfigurationAttribute configurationAttribute = (attributes == null || attributes.Length == 0) ? null : attributes[0] as AssemblyConfigurationAttribute;
            bool debug = (configurationAttribute != null) ? configurationAttribute.Configuration.Contains("ebug") : false;
            if (debug)
            {
                EvaluatingStrategy.SetEnvVariable("URLKey", "QA");
            }
            // Check the registry. We do this here and not in Launch.cpp to make it easier to override in a debug build, even though we'll be paying to open (and GC) the key each time
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\\\Contoso\\\\TurboTax");
            if (registryKey != null)
            {
                object urlKey = registryKey.GetValue("URLKey");
                if (urlKey != null)
                {
                    EvaluatingStrategy.SetEnvVariable("URLKey", urlKey as string);
                }
            }

            // Enable the custom file dialog?
            string sUseInternalDialog = ConfigManager.GetString(ConfigConst.WntaPreferences, "TurboTax.App.UseInternalFileDialog", "");
            bool useInternalDialog = false;
            // Only a value that parses as a bool, such as "true" or "False", changes the dialog
            // setting. The empty default leaves the proxy unchanged.
            if (bool.TryParse(sUseInternalDialog, out useInternalDialog))
            {
                CommonDialogPromptProxy.UseInternalDialog = useInternalDialog;
            }
        }

        private static void LoadAppStyleSheet()
        {
            try
            {

                StyleManager.Load(System.Windows.Forms.Application.StartupPath + styleSheetPath);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed Reading Application Style Sheet: " + System.Windows.Forms.Application.StartupPath +
                                        styleSheetPath);
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Called from the first stage of Application_Startup, after configuration is loaded. A
        /// failure to start the problem reporter is logged but does not stop start-up.
        /// </summary>
        private static void SetupUnhandledExceptionHandlers()
        {
            try
            {
                ProblemReporterService.Instance.Initalize();
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Unable to installed unhandled Exception Handlers");
                Logger.Instance().Error(ex);
            }

        }

        #region Unhandled Exception Handlers

        /// <summary>
        /// Each of the three handlers logs, then calls the universal handler, which ends by killing
        /// the process. The throw after it is reached only if that call returns.
        /// </summary>
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Instance().Trace("App_DispatcherUnhandledException");
            Logger.Instance().Error(e.Exception);
            UniversalUnhandledExpectionHandler(sender, e.Exception);
            throw new InvalidProgramException("Should never return from call to UniversalUnhandledExpectionHandler");
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Instance().Trace("Application_ThreadException");
            Logger.Instance().Error(e.Exception);
            UniversalUnhandledExpectionHandler(sender, e.Exception);
            throw new InvalidProgramException("Should never return from call to UniversalUnhandledExpectionHandler");
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Instance().Trace("CurrentDomain_UnhandledException: IsTerminating=" + e.IsTerminating);
            // Thrown objects that are not System.Exception are wrapped, keeping their ToString
            // text, so the logger and reporter always get an Exception.
            Exception exception = e.ExceptionObject as Exception;
            if (exception == null)
            {
                exception = new ApplicationException("Unhandled Thread Exception (not System.Exception based); " + e.ExceptionObject.ToString());
            }
            Logger.Instance().Error(exception);
            UniversalUnhandledExpectionHandler(sender, exception);
            throw new InvalidProgramException("Should never return from call to UniversalUnhandledExpectionHandler");
        }

        static void UniversalUnhandledExpectionHandler(object sender, Exception exception)
        {
            UniversalUnhandledExpectionHandlerImpl(sender, exception);
        }

        /// <summary>
        /// Each step is guarded, so a failure in one still lets the finally block kill the process.
        /// Disposing AppManager has its own catch, so the crash report is still sent if disposal
        /// fails.
        /// </summary>
        static void UniversalUnhandledExpectionHandlerImpl(object sender, Exception exception)
        {

            try
            {
                Logger.Instance().Trace("UniversalUnhandledExpectionHandlerImpl");
                Logger.Instance().Trace(exception);

                try
                {
                    AppManager.Instance().Dispose();
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Caught Exception Thrown by SoldaRix.AppManager.Instance().Dispose() in UniversalUnhandledExpectionHandlerImpl");
                    Logger.Instance().Error(ex);
                }

                ProblemReporterService.Instance.ReportException(sender, exception);

                // If the community window is up, close it down because this will crash to desktop
                Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel.SideBarStatePersistence.CloseCommunityOnCrash();

                // The next start's InitializeLogger reads this and logs at ALL. If the folder does
                // not exist, the write throws and the outer catch logs that.
                File.WriteAllText(LoggingLevelFileName, VerboseLoggingLevel);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("UniversalUnhandledExpectionHandler threw exception");
                Logger.Instance().Error(ex);
            }
            finally
            {
                Logger.Instance().Info("Calling System.Diagnostics.Process.GetCurrentProcess().Kill() from UniversalUnhandledExpectionHandlerImpl");
                // Kill runs asynchronously. The five-second wait after it holds this thread while
                // termination completes.
                Process.GetCurrentProcess().Kill();

                //Kill this now so we dont draw the MainWindow and color screen
                Process.GetCurrentProcess().WaitForExit(5000);
            }

        }
        #endregion
    }
}
