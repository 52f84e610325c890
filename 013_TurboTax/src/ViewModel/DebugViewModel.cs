/*
 * Backs a debug menu: it exposes checkbox and visibility state for binding, a generated list of
 * menu items, and a set of RelayCommands that are each built on first use. Initialize must run
 * first; it creates the item list, subscribes the crash handler to a mediator event, decides menu
 * visibility from the release-debugging preference and the build configuration, and fills the item
 * list. Most commands pass a numeric command id to AppManager, using CommandTargetEnabled with
 * that id for CanExecute and PostCommandMessage with the same id to execute. The rest toggle
 * settings, show test dialogs through the use-case mediator, or throw on purpose to crash the
 * process on the calling thread or on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.DebitCard.WPF;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Microsoft.Win32;
using SoldaRix;

namespace TurboTax.ViewModel
{
    /// <summary>
    /// Until Initialize runs, both menus stay collapsed because of their field defaults, and
    /// DebugItemsMenuList is null.
    /// </summary>
    public class DebugViewModel : ViewModelBase
    {
        /// <summary>
        /// Both references are stored by Initialize and kept for the lifetime of this instance.
        /// </summary>
        private IMainView myMainView;
        private IMainViewModel myMainViewModel;

        #region "Properties"

        /// <summary>
        /// Starts as Collapsed so the debug menu stays hidden until RetrieveAppInformation decides
        /// otherwise.
        /// </summary>
        private Visibility myDebugMenuVisibility = Visibility.Collapsed;

        /// <summary>
        /// Visible when the build configuration name contains "debug" or the release-debugging
        /// preference is on. It is set once in RetrieveAppInformation and is not recomputed when
        /// ExecuteReleaseDebugging toggles that preference.
        /// </summary>
        public Visibility DebugMenuVisibility
        {
            get { return myDebugMenuVisibility;  }
            // Each setter in this region raises PropertyChanged with the property name as a string
            // literal. If a property is renamed, its literal must be renamed too, or bindings stop
            // updating.
            set { myDebugMenuVisibility = value; OnPropertyChanged("DebugMenuVisibility"); }
        }

        private Visibility myTdDebugMenuVisibility = Visibility.Collapsed;
        /// <summary>
        /// Shown only for builds whose configuration name contains "debug". The release-debugging
        /// preference alone does not reveal this menu.
        /// </summary>
        public Visibility TdDebugMenuVisibility
        {
            get { return myTdDebugMenuVisibility; }
            set { myTdDebugMenuVisibility = value; OnPropertyChanged("TdDebugMenuVisibility"); }
        }

        private bool myIsDebug;
        /// <summary>
        /// True for debug builds, or when release debugging is enabled. The setter is private, so
        /// only RetrieveAppInformation and ExecuteReleaseDebugging change it.
        /// </summary>
        public bool IsDebugMode
        {
            get { return myIsDebug; }
            private set { myIsDebug = value; OnPropertyChanged("IsDebugMode"); }
        }

        private bool myReleaseDebuggingCheckedState = false;

        /// <summary>
        /// Mirrors the stored release-debugging preference. RetrieveAppInformation loads it, and
        /// ExecuteReleaseDebugging flips it together with the stored value.
        /// </summary>
        public bool ReleaseDebuggingCheckedState
        {
            get { return myReleaseDebuggingCheckedState; }
            set { myReleaseDebuggingCheckedState = value; OnPropertyChanged("ReleaseDebuggingCheckedState"); }
        }

        private bool myTaxDebugWindowCheckedState = false;
        /// <summary>
        /// ExecuteTaxDebugWindow reads this to choose between enabling and showing the tax debug
        /// window or disabling it. It is set to true at startup in debug builds.
        /// </summary>
        public bool TaxDebugWindowCheckedState
        {
            get { return myTaxDebugWindowCheckedState; }
            set { myTaxDebugWindowCheckedState = value; OnPropertyChanged("TaxDebugWindowCheckedState"); }
        }

        private bool myInternalFileDlgCheckedState = false;

        public bool InternalFileDlgCheckedState
        {
            get { return myInternalFileDlgCheckedState; }
            set { myInternalFileDlgCheckedState = value; OnPropertyChanged("InternalFileDlgCheckedState"); }
        }

        private ObservableCollection<MenuItem> myDebugItemsMenuList;

        /// <summary>
        /// UpdateTpsMenuItems replaces the whole collection rather than editing it, so bindings get
        /// one change notification for the new collection.
        /// </summary>
        public ObservableCollection<MenuItem> DebugItemsMenuList
        {
            get { return myDebugItemsMenuList; }
            set 
            { 
                myDebugItemsMenuList = value; 
                OnPropertyChanged("DebugItemsMenuList");
            }
        }

        private bool myFileEncryptedCheckedState = false;
        /// <summary>
        /// Initialized from AuthenticationService.AuthenticationSupported and copied back to it by
        /// ExecuteSaveFileEncrypted, so the checkbox and the service flag stay in step.
        /// </summary>
        public bool FileEncryptedCheckedState
        {
            get { return myFileEncryptedCheckedState; }
            set 
            { 
                myFileEncryptedCheckedState = value; 
                OnPropertyChanged("FileEncryptedCheckedState");
            }
        }

        private string myBackgroundCalcText;
        /// <summary>
        /// Caption for the background-calculation toggle. CanExecuteBackgroundCalcs rewrites it
        /// each time the command's availability is queried.
        /// </summary>
        public string BackgroundCalcText
        {
            get { return myBackgroundCalcText; }
            set
            {
                myBackgroundCalcText = value;
                OnPropertyChanged("BackgroundCalcText");
            }
        }
        #endregion

        #region "Commands"

        /// <summary>
        /// Each command field starts null and is built the first time its property is read. Every
        /// later read returns that same instance.
        /// </summary>
        private RelayCommand myReleaseDebuggingCommand;
        private RelayCommand myInternalFileDlgCommand;
        private RelayCommand myTaxDebugWindowCommand;
        private RelayCommand myShowTaxDebugWindowCommand;
        private RelayCommand myUpgradeCommand;
        private RelayCommand myCrashManagedCommand;
        private RelayCommand myCrashManagedBackgroundCommand;
        private RelayCommand myCrashUnmanagedCommand;
        private RelayCommand myCrashUnmanagedPostMsgCommand;
        private RelayCommand myShowUrlsInUse;
        private RelayCommand mySaveFileEncrypted;
        private RelayCommand myCreditCardToken;
        private RelayCommand myProReviewDebug;
        private RelayCommand myProgressDialogDebug;
        private RelayCommand myPickIdoFile;
        private RelayCommand myDumpEzHistory;
        private RelayCommand myDumpIntHistory;
        private RelayCommand myRefreshTopicList;
        private RelayCommand myRevertToSaved; 
        private RelayCommand myCurrentEfStatus;
        private RelayCommand myCurrentEfToken;
        private RelayCommand myClearEfCounter;
        private RelayCommand myClearEfInfo;
        private RelayCommand myFormsetEfTransmitted;
        private RelayCommand myFormsetEfPotentiallyFiled;
        private RelayCommand myTestCriticalSection;
        private RelayCommand myCalcDebugger;
        private RelayCommand myCalcDebugger2;
        private RelayCommand myBackgroundCalcs;
        private RelayCommand mySaveAsciiFormat;
        private RelayCommand myCopyTagDebug;
        private RelayCommand myCalcTests;
        private RelayCommand myFileDiff;
        private RelayCommand myShowCurrentGroup;
        private RelayCommand myInterviewBoundsCheck;
        private RelayCommand myDiagnosticsBoundsCheck;
        private RelayCommand myInterviewShowCells;
        private RelayCommand myVerifyFormLinks;
        private RelayCommand myUpdateDateFields;
        /// <summary>
        /// Typed as ICommand because it holds a RelayCommand&lt;int&gt;, whose parameter is the
        /// index of the chosen generated menu item.
        /// </summary>
        private ICommand myDebugItemCommand;
        private RelayCommand myDebitCardCommand;
        private RelayCommand myClearStateEntitlementFlag;

        #region "Command Properties"

        /// <summary>
        /// Toggle Release Debug mode  
        /// </summary>
        public ICommand ReleaseDebuggingCommand
        {
            get
            {
                // Lazy creation: a binding that reads the property more than once still gets the
                // one command object, so its CanExecute wiring is not duplicated.
                if (myReleaseDebuggingCommand == null)
                {
                    myReleaseDebuggingCommand = new RelayCommand(
                                            () => { ExecuteReleaseDebugging(); },
                                            () => { return CanExecuteReleaseDebugging; });
                }
                return myReleaseDebuggingCommand;
            }
        }

        /// <summary>
        /// Always available; the toggle works in any application state.
        /// </summary>
        private bool CanExecuteReleaseDebugging
        {
            get { return true; }
        }

        private void ExecuteReleaseDebugging()
        {
            // A missing key reads as false. The negated value is written back and persisted, so
            // the choice survives a restart.
            IBaseConfiguration rPrefs = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            bool allowDebugFunctions = rPrefs.GetBoolean("TurboTax.App.ReleaseDebugging", false);
            rPrefs.SetBoolean("TurboTax.App.ReleaseDebugging", !allowDebugFunctions);
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, rPrefs);
            // Example: a stored false becomes true, and the checkbox shows checked to match.
            ReleaseDebuggingCheckedState = !allowDebugFunctions;

            //  check to see if debug mode has changed
            var entryAssemblyLocal = Assembly.GetExecutingAssembly();
            // The configuration name is lower-cased before the search, so "Debug" and "debug" both
            // match while "Release" does not. The code assumes the executing assembly carries this
            // attribute.
            AssemblyConfigurationAttribute assemblyConfigurationAttribute = (AssemblyConfigurationAttribute)
                Attribute.GetCustomAttribute(entryAssemblyLocal, typeof(AssemblyConfigurationAttribute));
            bool isDebugMode = assemblyConfigurationAttribute.Configuration.ToLower().Contains("debug");
            // A debug build stays in debug mode whatever the preference. A release build follows
            // the new checkbox value. Only IsDebugMode is recomputed here; the menu visibilities
            // keep the values set at startup.
            IsDebugMode = isDebugMode || ReleaseDebuggingCheckedState;
        }

        /// <summary>
        /// Toggle Internal Tax File Dialog
        /// </summary>
        public ICommand InternalFileDlgCommand
        {
            get
            {
                if (myInternalFileDlgCommand == null)
                {
                    myInternalFileDlgCommand = new RelayCommand(
                                            () => { ExecuteInternalFileDlg(); },
                                            () => { return CanExecuteInternalFileDlg; });
                }
                return myInternalFileDlgCommand;
            }
        }

        private bool CanExecuteInternalFileDlg
        {
            get { return true; }
        }

        private void ExecuteInternalFileDlg()
        {
        }

        /// <summary>
        /// Toggle Tax Debug Window
        /// </summary>
        public ICommand TaxDebugWindowCommand
        {
            get
            {
                if (myTaxDebugWindowCommand == null)
                {
                    myTaxDebugWindowCommand = new RelayCommand(
                                            () => { ExecuteTaxDebugWindow(); },
                                            () => { return CanExecuteTaxDebugWindow; });
                }
                return myTaxDebugWindowCommand;
            }
        }

        private bool CanExecuteTaxDebugWindow
        {
            get { return true; }
        }

        private void ExecuteTaxDebugWindow()
        {
            // The checked state is read here, so the bound checkbox must already have changed it
            // when the command runs. Checking enables and opens the window; unchecking only
            // disables it.
            if (TaxDebugWindowCheckedState)
            {
                AppManager.Instance().EnableTaxDebugWindow(true);
                AppManager.Instance().ShowTaxDebugWindow();
            }
            else
            {
                AppManager.Instance().EnableTaxDebugWindow(false);
            }
        }

        /// <summary>
        /// Show Tax Debug Window
        /// </summary>
        public ICommand ShowTaxDebugWindowCommand
        {
            get
            {
                if (myShowTaxDebugWindowCommand == null)
                {
                    myShowTaxDebugWindowCommand = new RelayCommand(
                                            () => { ExecuteShowTaxDebugWindow(); },
                                            () => { return CanExecuteShowTaxDebugWindow; });
                }
                return myShowTaxDebugWindowCommand;
            }
        }

        private bool CanExecuteShowTaxDebugWindow
        {
            get { return true; }
        }

        private void ExecuteShowTaxDebugWindow()
        {
            // Opens the window without changing its enabled flag or the checkbox state.
            AppManager.Instance().ShowTaxDebugWindow();
        }

        /// <summary>
        /// Upgrade to All Editions 
        /// </summary>
        public ICommand UpgradeCommand
        {
            get
            {
                if (myUpgradeCommand == null)
                {
                    myUpgradeCommand = new RelayCommand(
                                            () => { ExecuteUpgrade(); },
                                            () => { return CanExecuteUpgrade; });
                }
                return myUpgradeCommand;
            }
        }

        private bool CanExecuteUpgrade
        {
            get { return true; }
        }

        private void ExecuteUpgrade()
        {
            // Moves up one edition from the current entitlement. Any edition not listed, including
            // the top one, leaves the target at Undefined and shows no dialog.
            UpgradeItem upg = new UpgradeItem();
            VariantConst.EditionNames targetUpgrade = VariantConst.EditionNames.Undefined;
            VariantConst.EditionNames initialEdition = EntitlementService.Instance.EntitledEdition;
            // The trace message is formatted only when tracing is enabled.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("edition = {0}; ExecuteUpgrade function; DebugViewModel", initialEdition.ToString()));
            }
            // Example: an entitlement of Basic maps to Deluxe, and the purchase dialog then opens
            // with Deluxe as its target.
            switch (initialEdition)
            {
                case VariantConst.EditionNames.EasyStart:
                    targetUpgrade = VariantConst.EditionNames.Basic;
                    break;
                case VariantConst.EditionNames.Basic:
                    targetUpgrade = VariantConst.EditionNames.Deluxe;
                    break;
                case VariantConst.EditionNames.Deluxe:
                    targetUpgrade = VariantConst.EditionNames.Premier;
                    break;
                case VariantConst.EditionNames.Premier:
                    targetUpgrade = VariantConst.EditionNames.HomeAndBusiness;
                    break;
            }
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("target = {0}; ExecuteUpgrade function; DebugViewModel", targetUpgrade.ToString()));
            }
            // Undefined means no next edition exists, so the purchase dialog is skipped.
            if (targetUpgrade != VariantConst.EditionNames.Undefined)
            {
                upg.TargetUpgrade = targetUpgrade;
                // The UpgradeItem is filled in and handed to the purchase dialog only when a next
                // edition was found.
                EntitlementPresenter.InvokePurchaseDialog(upg);
            }
        }

        /// <summary>
        /// Trigger Managed App Crash
        /// </summary>
        public ICommand CrashManagedCommand
        {
            get
            {
                if (myCrashManagedCommand == null)
                {
                    myCrashManagedCommand = new RelayCommand(
                                            () => { ExecuteCrashManaged(); },
                                            () => { return CanExecuteCrashManaged; });
                }
                return myCrashManagedCommand;
            }
        }

        private bool CanExecuteCrashManaged
        {
            get { return true; }
        }

        private void ExecuteCrashManaged()
        {
            // Crashes indirectly: it publishes the event name that Initialize subscribed
            // CrashApplication to, so the exception comes out of the mediator dispatch on the
            // thread that ran this command. If Initialize has not run, this instance has not
            // subscribed that handler.
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.LiveCommunityStatus", this, new System.EventArgs());
        }

        /// <summary>
        /// Trigger Background Crash
        /// </summary>
        public ICommand CrashManagedBackgroundCommand
        {
            get
            {
                if (myCrashManagedBackgroundCommand == null)
                {
                    myCrashManagedBackgroundCommand = new RelayCommand(
                                            () => { ExecuteCrashManagedBackground(); },
                                            () => { return CanExecuteCrashManagedBackground; });
                }
                return myCrashManagedBackgroundCommand;
            }
        }

        private bool CanExecuteCrashManagedBackground
        {
            get { return true; }
        }

        private void ExecuteCrashManagedBackground()
        {
            // CrashAppliationInBackground throws on a thread-pool thread, where no caller can
            // catch the exception. Under the .NET runtime, an unhandled exception on such a thread
            // ends the process.
            ThreadPool.QueueUserWorkItem(new WaitCallback(CrashAppliationInBackground));
        }

        /// <summary>
        /// Trigger Unmanaged App Crash
        /// </summary>
        public ICommand CrashUnmanagedCommand
        {
            get
            {
                if (myCrashUnmanagedCommand == null)
                {
                    myCrashUnmanagedCommand = new RelayCommand(
                                            () => { ExecuteCrashUnmanaged(); },
                                            () => { return CanExecuteCrashUnmanaged; });
                }
                return myCrashUnmanagedCommand;
            }
        }

        private bool CanExecuteCrashUnmanaged
        {
            get { return true; }
        }

        private void ExecuteCrashUnmanaged()
        {
            // Calls AppManager directly inside the command handler. ExecuteCrashUnmanagedPostMsg
            // goes through the posted-command path instead.
            AppManager.Instance().CrashUnmanagedApplication();
        }

        /// <summary>
        /// Trigger Unmanaged App Crash
        /// </summary>
        public ICommand CrashUnmanagedPostMsgCommand
        {
            get
            {
                if (myCrashUnmanagedPostMsgCommand == null)
                {
                    myCrashUnmanagedPostMsgCommand = new RelayCommand(
                                            () => { ExecuteCrashUnmanagedPostMsg(); },
                                            () => { return CanExecuteCrashUnmanagedPostMsg; });
                }
                return myCrashUnmanagedPostMsgCommand;
            }
        }

        private bool CanExecuteCrashUnmanagedPostMsg
        {
            get { return true; }
        }

        private void ExecuteCrashUnmanagedPostMsg()
        {
            // Uses the command-message path rather than a direct call. The trace line only records
            // that the message was posted.
            AppManager.Instance().PostCommandMessage(12254u);
            Logger.Instance().Trace("crashInBackgroundUnmanagedToolStripMenuItem_Click Posted Command Message");
        }

        /// <summary>
        /// Show Urls In Use
        /// </summary>
        public ICommand ShowUrlsInUseCommand
        {
            get
            {
                if (myShowUrlsInUse == null)
                {
                    myShowUrlsInUse = new RelayCommand(
                                            () => { ExecuteShowUrlsInUse(); },
                                            () => { return CanExecuteShowUrlsInUse; });
                }
                return myShowUrlsInUse;
            }
        }

        private bool CanExecuteShowUrlsInUse
        {
            get { return true; }
        }

        private void ExecuteShowUrlsInUse()
        {
            // A static call that uses no state from this view model.
            DebugDisplayUrlsInUse.ShowUrlsInUse();
        }


        /// <summary>
        /// Toggle Save File Encryption
        /// Allows the user to set to save the file ecrypted or not. 
        /// </summary>
        public ICommand SaveFileEncryptedCommand
        {
            get
            {
                if (mySaveFileEncrypted == null)
                {
                    mySaveFileEncrypted = new RelayCommand(
                                            () => { ExecuteSaveFileEncrypted(); },
                                            () => { return CanExecuteSaveFileEncrypted; });
                }
                return mySaveFileEncrypted;
            }
        }

        private bool CanExecuteSaveFileEncrypted
        {
            get { return true; }
        }

        private void ExecuteSaveFileEncrypted()
        {
            // Copies the checkbox value into the service flag without toggling anything. It relies
            // on the checkbox binding having already flipped FileEncryptedCheckedState.
            AuthenticationService.AuthenticationSupported = FileEncryptedCheckedState;
        }

        /// <summary>
        /// Store Credit Card Token Dialog
        /// </summary>
        public ICommand CreditCardTokenCommand
        {
            get
            {
                if (myCreditCardToken == null)
                {
                    myCreditCardToken = new RelayCommand(
                                            () => { ExecuteCreditCardToken(); },
                                            () => { return CanExecuteCreditCardToken; });
                }
                return myCreditCardToken;
            }
        }

        private bool CanExecuteCreditCardToken
        {
            // The menu entry is enabled only while AppManager reports command 23900 enabled for
            // the current command target. Executing posts that same id.
            get { return AppManager.Instance().CommandTargetEnabled(23900u); }
        }

        private void ExecuteCreditCardToken()
        {
            // Uses the same id as the availability check above.
            AppManager.Instance().PostCommandMessage(23900u);
        }

        /// <summary>
        /// Pro Review Dialog
        /// Trigger ViewModel Pro Review Dialog
        /// </summary>
        public ICommand ProReviewDebugCommand
        {
            get
            {
                if (myProReviewDebug == null)
                {
                    myProReviewDebug = new RelayCommand(
                                            () => { ExecuteProReviewDebug(); },
                                            () => { return CanExecuteProReviewDebug; });
                }
                return myProReviewDebug;
            }
        }

        private bool CanExecuteProReviewDebug
        {
            get
            {
                // Enabled only when the tax data service exists, it has an active tax return
                // project, and command 30500 is enabled. The && short-circuits, so
                // CommandTargetEnabled is not consulted when no project is open.
                ITaxDataModelService service = TaxDataModelService.Instance;
                bool enabled = false;
                if (null != service)
                {
                    enabled = null != service.ActiveTaxReturnProject;
                }
                return enabled && AppManager.Instance().CommandTargetEnabled(30500u);
            }
        }

        private void ExecuteProReviewDebug()
        {
            // Posted only after the project check in CanExecuteProReviewDebug has passed for this
            // binding.
            AppManager.Instance().PostCommandMessage(30500u);
        }

        /// <summary>
        /// Progress Dialog Test Value
        /// </summary>
        public ICommand ProgressDialogDebugCommand
        {
            get
            {
                if (myProgressDialogDebug == null)
                {
                    myProgressDialogDebug = new RelayCommand(
                                            () => { ExecuteProgressDialogDebug(); },
                                            () => { return CanExecuteProgressDialogDebug; });
                }
                return myProgressDialogDebug;
            }
        }

        private bool CanExecuteProgressDialogDebug
        {
            get { return true; }
        }

        private void ExecuteProgressDialogDebug()
        {
            // The test dialog collects a prompt text, cancel and animation options, and a
            // duration. It is shown through the mediator's DialogPrompt command, whose result
            // arrives as a boxed bool.
            DebugProgressDialogTest pd = new DebugProgressDialogTest();
            object boolResult = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", new WpfDialogPromptProxy(pd), null);
            // A null result or false skips the whole test, so no progress event is published.
            if ((boolResult != null) && ((bool)boolResult))
            {
                ProgressEventArgs e = new ProgressEventArgs();
                // An empty status text leaves the Prompt of the event args at its default value.
                if (!string.IsNullOrEmpty(pd.statusMessage.Text))
                {
                   e.Prompt = pd.statusMessage.Text;
                }

                // IsChecked is a nullable bool, and these casts assume each checkbox holds true or
                // false rather than an indeterminate value.
                e.CanCancel = (bool)pd.hasCancelButton.IsChecked;
                e.UseTransition = (bool)pd.useAnimation.IsChecked;
                // Publishing the Progress event starts the progress display before the wait loop
                // below.
                UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress", this, e);

                int iDuration = 0;
                // Text that does not parse as an integer leaves iDuration at 0, so the loop ends
                // at once. Example: "5" keeps it running for about five seconds.
                int.TryParse(pd.duration.Text, out iDuration);

                Stopwatch watch = new Stopwatch();
                watch.Start();
                // The loop blocks the calling thread while it polls the elapsed time and the
                // progress manager's cancel flag. It exits on whichever comes first; if the user
                // cancels after 2 seconds of a 5-second run, it stops at about 2.
                while (watch.Elapsed.TotalSeconds < iDuration && !ProgressManager.Instance.Cancelled)
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Pick IDO File Dialog
        /// </summary>
        public ICommand PickIdoFileCommand
        {
            get
            {
                if (myPickIdoFile == null)
                {
                    myPickIdoFile = new RelayCommand(
                                            () => { ExecutePickIdoFile(); },
                                            () => { return CanExecutePickIdoFile; });
                }
                return myPickIdoFile;
            }
        }

        private bool CanExecutePickIdoFile
        {
            // This and each id-based command after it use the same id for the availability check
            // and for the posted message, so changing one id means changing both.
            get { return AppManager.Instance().CommandTargetEnabled(22535u); }
        }

        private void ExecutePickIdoFile()
        {
            // Nothing beyond posting happens here; any file picking is done by whoever handles id
            // 22535.
            AppManager.Instance().PostCommandMessage(22535u);
        }

        /// <summary>
        /// Dump e-Z eSpan State
        /// </summary>
        public ICommand DumpEzHistoryCommand
        {
            get
            {
                if (myDumpEzHistory == null)
                {
                    myDumpEzHistory = new RelayCommand(
                                            () => { ExecuteDumpEzHistory(); },
                                            () => { return CanExecuteDumpEzHistory; });
                }
                return myDumpEzHistory;
            }
        }

        private bool CanExecuteDumpEzHistory
        {
            // Disabled whenever AppManager reports id 21032 unavailable for the current target.
            get { return AppManager.Instance().CommandTargetEnabled(21032u); }
        }

        private void ExecuteDumpEzHistory()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21032u);
        }

        /// <summary>
        /// Dump Interview Engine History 
        /// </summary>
        public ICommand DumpIntHistoryCommand
        {
            get
            {
                if (myDumpIntHistory == null)
                {
                    myDumpIntHistory = new RelayCommand(
                                            () => { ExecuteDumpIntHistory(); },
                                            () => { return CanExecuteDumpIntHistory; });
                }
                return myDumpIntHistory;
            }
        }

        private bool CanExecuteDumpIntHistory
        {
            // Same availability pattern, with id 21036.
            get { return AppManager.Instance().CommandTargetEnabled(21036u); }
        }

        private void ExecuteDumpIntHistory()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21036u);
        }

        /// <summary>
        /// Refresh Topic List
        /// </summary>
        public ICommand RefreshTopicListCommand
        {
            get
            {
                if (myRefreshTopicList == null)
                {
                    myRefreshTopicList = new RelayCommand(
                                            () => { ExecuteRefreshTopicList(); },
                                            () => { return CanExecuteRefreshTopicList; });
                }
                return myRefreshTopicList;
            }
        }

        private bool CanExecuteRefreshTopicList
        {
            // Enabled state comes entirely from AppManager for id 21019.
            get { return AppManager.Instance().CommandTargetEnabled(21019u); }
        }

        private void ExecuteRefreshTopicList()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21019u);
        }

        /// <summary>
        /// Revert File To Last Saved
        /// </summary>
        public ICommand RevertToSavedCommand
        {
            get
            {
                if (myRevertToSaved == null)
                {
                    myRevertToSaved = new RelayCommand(
                                            () => { ExecuteRevertToSaved(); },
                                            () => { return CanExecuteRevertToSaved; });
                }
                return myRevertToSaved;
            }
        }

        private bool CanExecuteRevertToSaved
        {
            // Availability comes from AppManager for id 20030.
            get { return AppManager.Instance().CommandTargetEnabled(20030u); }
        }

        private void ExecuteRevertToSaved()
        {
            // Posts the command with no confirmation step in this method.
            AppManager.Instance().PostCommandMessage(20030u);
        }
        /// <summary>
        /// e-Z Bank Product State Status
        /// </summary>
        public ICommand CurrentEfStatusCommand
        {
            get
            {
                if (myCurrentEfStatus == null)
                {
                    myCurrentEfStatus = new RelayCommand(
                                            () => { ExecuteCurrentEfStatus(); },
                                            () => { return CanExecuteCurrentEfStatus; });
                }
                return myCurrentEfStatus;
            }
        }

        private bool CanExecuteCurrentEfStatus
        {
            // Availability and execution both use id 12255.
            get { return AppManager.Instance().CommandTargetEnabled(12255u); }
        }

        private void ExecuteCurrentEfStatus()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12255u);
        }
        /// <summary>
        /// e-Z Bank Product Token Needed
        /// </summary>
        public ICommand CurrentEfTokenCommand
        {
            get
            {
                if (myCurrentEfToken == null)
                {
                    myCurrentEfToken = new RelayCommand(
                                            () => { ExecuteCurrentEfToken(); },
                                            () => { return CanExecuteCurrentEfToken; });
                }
                return myCurrentEfToken;
            }
        }

        private bool CanExecuteCurrentEfToken
        {
            // Availability and execution both use id 12256.
            get { return AppManager.Instance().CommandTargetEnabled(12256u); }
        }

        private void ExecuteCurrentEfToken()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12256u);
        }
        /// <summary>
        /// Clear e-Z Counter
        /// </summary>
        public ICommand ClearEfCounterCommand
        {
            get
            {
                if (myClearEfCounter == null)
                {
                    myClearEfCounter = new RelayCommand(
                                            () => { ExecuteClearEfCounter(); },
                                            () => { return CanExecuteClearEfCounter; });
                }
                return myClearEfCounter;
            }
        }

        private bool CanExecuteClearEfCounter
        {
            // Uses id 12243; the next command uses 12244, and each pairs its own check with its
            // own post.
            get { return AppManager.Instance().CommandTargetEnabled(12243u); }
        }

        private void ExecuteClearEfCounter()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12243u);
        }

        /// <summary>
        /// Clear e-file DataBase
        /// </summary>
        public ICommand ClearEfInfoCommand
        {
            get
            {
                if (myClearEfInfo == null)
                {
                    myClearEfInfo = new RelayCommand(
                                            () => { ExecuteClearEfInfo(); },
                                            () => { return CanExecuteClearEfInfo; });
                }
                return myClearEfInfo;
            }
        }

        private bool CanExecuteClearEfInfo
        {
            // Availability and execution both use id 12244.
            get { return AppManager.Instance().CommandTargetEnabled(12244u); }
        }

        private void ExecuteClearEfInfo()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12244u);
        }

        /// <summary>
        /// Set Formset And Efile State To Transmitted (command to release debug only)
        /// </summary>
        public ICommand FormsetEfTransmittedCommand
        {
            get
            {
                if (myFormsetEfTransmitted == null)
                {
                    myFormsetEfTransmitted = new RelayCommand(
                                            () => { ExecuteFormsetEfTransmitted(); },
                                            () => { return CanExecuteFormsetEfTransmitted; });
                }
                return myFormsetEfTransmitted;
            }
        }

        private bool CanExecuteFormsetEfTransmitted
        {
            // Availability depends only on CommandTargetEnabled for 12086; this view model adds no
            // debug-mode check of its own.
            get { return AppManager.Instance().CommandTargetEnabled(12086u); }
        }

        private void ExecuteFormsetEfTransmitted()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12086u);
        }

        /// <summary>
        /// Set Formset And Efile State To Potentially Filed (command to release debug only)
        /// </summary>
        public ICommand FormsetEfPotentiallyFiledCommand
        {
            get
            {
                if (myFormsetEfPotentiallyFiled == null)
                {
                    myFormsetEfPotentiallyFiled = new RelayCommand(
                                            () => { ExecuteFormsetEfPotentiallyFiled(); },
                                            () => { return CanExecuteFormsetEfPotentiallyFiled; });
                }
                return myFormsetEfPotentiallyFiled;
            }
        }

        private bool CanExecuteFormsetEfPotentiallyFiled
        {
            // Same gating as the transmitted command, with id 12087.
            get { return AppManager.Instance().CommandTargetEnabled(12087u); }
        }

        private void ExecuteFormsetEfPotentiallyFiled()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12087u);
        }

        /// <summary>
        /// Critical Section Test 
        /// </summary>
        public ICommand TestCriticalSectionCommand
        {
            get
            {
                if (myTestCriticalSection == null)
                {
                    myTestCriticalSection = new RelayCommand(
                                            () => { ExecuteTestCriticalSection(); },
                                            () => { return CanExecuteTestCriticalSection; });
                }
                return myTestCriticalSection;
            }
        }

        private bool CanExecuteTestCriticalSection
        {
            // Always enabled, so id 24684 is posted without first asking AppManager whether the
            // command target enables it.
            get { return true; }
        }

        private void ExecuteTestCriticalSection()
        {
            // Posts unconditionally, since CanExecuteTestCriticalSection always returns true.
            AppManager.Instance().PostCommandMessage(24684u);
        }

        /// <summary>
        /// Calculation Debugger
        /// </summary>
        public ICommand CalcDebuggerCommand
        {
            get
            {
                if (myCalcDebugger == null)
                {
                    myCalcDebugger = new RelayCommand(
                                            () => { ExecuteCalcDebugger(); },
                                            () => { return CanExecuteCalcDebugger; });
                }
                return myCalcDebugger;
            }
        }

        private bool CanExecuteCalcDebugger
        {
            // Availability and execution both use id 12216.
            get { return AppManager.Instance().CommandTargetEnabled(12216u); }
        }

        private void ExecuteCalcDebugger()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12216u);
        }

        /// <summary>
        /// Calculation Debugger 2
        /// </summary>
        public ICommand CalcDebugger2Command
        {
            get
            {
                if (myCalcDebugger2 == null)
                {
                    myCalcDebugger2 = new RelayCommand(
                                            () => { ExecuteTestCalcDebugger2(); },
                                            () => { return CanExecuteTestCalcDebugger2; });
                }
                return myCalcDebugger2;
            }
        }

        private bool CanExecuteTestCalcDebugger2
        {
            // The second calculation debugger pairs its check and post on id 25500.
            get { return AppManager.Instance().CommandTargetEnabled(25500u); }
        }

        private void ExecuteTestCalcDebugger2()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(25500u);
        }

        /// <summary>
        /// Background Calculations
        /// </summary>
        public ICommand BackgroundCalcsCommand
        {
            get
            {
                if (myBackgroundCalcs == null)
                {
                    myBackgroundCalcs = new RelayCommand(
                                            () => { ExecuteBackgroundCalcs(); },
                                            () => { return CanExecuteBackgroundCalcs; });
                }
                return myBackgroundCalcs;
            }
        }

        private bool CanExecuteBackgroundCalcs
        {
            get
            {
                // This CanExecute getter has a side effect: each time WPF requeries availability,
                // the caption is refreshed from AreCalcsOn. After the toggle, the text flips at
                // the next requery.
                if (AppManager.Instance().AreCalcsOn())
                {
                    this.BackgroundCalcText = "Disable Background Calculations";
                }
                else
                {
                    this.BackgroundCalcText = "Enable Background Calculations";
                }
                // The caption is set before the enabled check, so it stays current even while the
                // command is disabled.
                return AppManager.Instance().CommandTargetEnabled(12219u);
            }
        }

        private void ExecuteBackgroundCalcs()
        {
            // Only posts the toggle; the caption is not updated here but by the next CanExecute
            // query.
            AppManager.Instance().PostCommandMessage(12219u);
        }

        /// <summary>
        /// Save File As ASCII Format
        /// </summary>
        public ICommand SaveAsciiFormatCommand
        {
            get
            {
                if (mySaveAsciiFormat == null)
                {
                    mySaveAsciiFormat = new RelayCommand(
                                            () => { ExecuteSaveAsciiFormat(); },
                                            () => { return CanExecuteSaveAsciiFormat; });
                }
                return mySaveAsciiFormat;
            }
        }

        private bool CanExecuteSaveAsciiFormat
        {
            // Availability and execution both use id 12217.
            get { return AppManager.Instance().CommandTargetEnabled(12217u); }
        }

        private void ExecuteSaveAsciiFormat()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12217u);
        }

        /// <summary>
        /// Copy Tag (debug only)
        /// </summary>
        public ICommand CopyTagDebugCommand
        {
            get
            {
                if (myCopyTagDebug == null)
                {
                    myCopyTagDebug = new RelayCommand(
                                            () => { ExecuteCopyTagDebug(); },
                                            () => { return CanExecuteCopyTagDebug; });
                }
                return myCopyTagDebug;
            }
        }

        private bool CanExecuteCopyTagDebug
        {
            // Availability and execution both use id 12229.
            get { return AppManager.Instance().CommandTargetEnabled(12229u); }
        }

        private void ExecuteCopyTagDebug()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12229u);
        }

        /// <summary>
        /// Calc Tests
        /// </summary>
        public ICommand CalcTestsCommand
        {
            get
            {
                if (myCalcTests == null)
                {
                    myCalcTests = new RelayCommand(
                                            () => { ExecuteCalcTests(); },
                                            () => { return CanExecuteCalcTests; });
                }
                return myCalcTests;
            }
        }

        private bool CanExecuteCalcTests
        {
            // Availability and execution both use id 12230.
            get { return AppManager.Instance().CommandTargetEnabled(12230u); }
        }

        private void ExecuteCalcTests()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(12230u);
        }

        /// <summary>
        /// File Diff
        /// </summary>
        public ICommand FileDiffCommand
        {
            get
            {
                if (myFileDiff == null)
                {
                    myFileDiff = new RelayCommand(
                                            () => { ExecuteFileDiff(); },
                                            () => { return CanExecuteFileDiff; });
                }
                return myFileDiff;
            }
        }

        private bool CanExecuteFileDiff
        {
            // Always enabled, so 12231 is posted without a CommandTargetEnabled check.
            get { return true; }
        }

        private void ExecuteFileDiff()
        {
            // Posts unconditionally, since CanExecuteFileDiff always returns true.
            AppManager.Instance().PostCommandMessage(12231u);
        }

        /// <summary>
        /// Display Interview Current Group
        /// </summary>
        public ICommand ShowCurrentGroupCommand
        {
            get
            {
                if (myShowCurrentGroup == null)
                {
                    myShowCurrentGroup = new RelayCommand(
                                            () => { ExecuteShowCurrentGroup(); },
                                            () => { return CanExecuteShowCurrentGroup; });
                }
                return myShowCurrentGroup;
            }
        }

        private bool CanExecuteShowCurrentGroup
        {
            // Availability and execution both use id 21017.
            get { return AppManager.Instance().CommandTargetEnabled(21017u); }
        }

        private void ExecuteShowCurrentGroup()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21017u);
        }

        /// <summary>
        /// Perform Interview Bounds Check
        /// </summary>
        public ICommand InterviewBoundsCheckCommand
        {
            get
            {
                if (myInterviewBoundsCheck == null)
                {
                    myInterviewBoundsCheck = new RelayCommand(
                                            () => { ExecuteInterviewBoundsCheck(); },
                                            () => { return CanExecuteInterviewBoundsCheck; });
                }
                return myInterviewBoundsCheck;
            }
        }

        private bool CanExecuteInterviewBoundsCheck
        {
            // Availability and execution both use id 21014.
            get { return AppManager.Instance().CommandTargetEnabled(21014u); }
        }

        private void ExecuteInterviewBoundsCheck()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21014u);
        }

        /// <summary>
        /// Perform Diagnostics Bounds Check
        /// </summary>
        public ICommand DiagnosticsBoundsCheckCommand
        {
            get
            {
                if (myDiagnosticsBoundsCheck == null)
                {
                    myDiagnosticsBoundsCheck = new RelayCommand(
                                            () => { ExecuteDiagnosticsBoundsCheck(); },
                                            () => { return CanExecuteDiagnosticsBoundsCheck; });
                }
                return myDiagnosticsBoundsCheck;
            }
        }

        private bool CanExecuteDiagnosticsBoundsCheck
        {
            // Availability and execution both use id 21016.
            get { return AppManager.Instance().CommandTargetEnabled(21016u); }
        }

        private void ExecuteDiagnosticsBoundsCheck()
        {
            // Posts the id checked just above.
            AppManager.Instance().PostCommandMessage(21016u);
        }

        /// <summary>
        /// Try Some New Interview Features
        /// </summary>
        public ICommand InterviewShowCellsCommand
        {
            get
            {
                if (myInterviewShowCells == null)
                {
                    myInterviewShowCells = new RelayCommand(
                                            () => { ExecuteInterviewShowCells(); },
                                            () => { return CanExecuteInterviewShowCells; });
                }
                return myInterviewShowCells;
            }
        }

        private bool CanExecuteInterviewShowCells
        {
            // Availability and execution both use id 21034.
            get { return AppManager.Instance().CommandTargetEnabled(21034u); }
        }

        private void ExecuteInterviewShowCells()
        {
            AppManager.Instance().PostCommandMessage(21034u);
            // Two steps: the engine command message is posted first, then the mediator's
            // ToggleInterviewDisplayInfo command is published with this view model as the sender.
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.ToggleInterviewDisplayInfo", this, EventArgs.Empty);
        }

        /// <summary>
        /// Validate view, form, and group links.
        /// </summary>
        public ICommand VerifyFormLinksCommand
        {
            get
            {
                if (myVerifyFormLinks == null)
                {
                    myVerifyFormLinks = new RelayCommand(
                                            () => { ExecuteVerifyFormLinks(); },
                                            () => { return CanExecuteVerifyFormLinks; });
                }
                return myVerifyFormLinks;
            }
        }

        private bool CanExecuteVerifyFormLinks
        {
            // Always enabled, so id 12232 is posted without an availability check.
            get { return true; }
        }

        private void ExecuteVerifyFormLinks()
        {
            // Posts unconditionally, since CanExecuteVerifyFormLinks always returns true.
            AppManager.Instance().PostCommandMessage(12232u);
        }

        /// <summary>
        /// Scan for Date fields and update all date special values
        /// </summary>
        public ICommand UpdateDateFieldsCommand
        {
            get
            {
                if (myUpdateDateFields == null)
                {
                    myUpdateDateFields = new RelayCommand(
                                            () => { ExecuteUpdateDateFields(); },
                                            () => { return CanExecuteUpdateDateFields; });
                }
                return myUpdateDateFields;
            }
        }

        private bool CanExecuteUpdateDateFields
        {
            // Always enabled, like the file-diff and link-check commands.
            get { return true; }
        }

        private void ExecuteUpdateDateFields()
        {
            // Posts unconditionally, since CanExecuteUpdateDateFields always returns true.
            AppManager.Instance().PostCommandMessage(12233u);
        }
        /// <summary>
        /// Debug Items Menu List
        /// </summary>
        public ICommand DebugItemCommand
        {
            get
            {
                if (myDebugItemCommand == null)
                {
                    // No CanExecute delegate is supplied, so every generated menu item stays
                    // enabled. The int parameter is the CommandParameter that UpdateTpsMenuItems
                    // sets.
                    myDebugItemCommand = new RelayCommand<int>(
                        (param) => ExecuteDebugItem(param));
                }
                return myDebugItemCommand;
            }
        }

        private void ExecuteDebugItem(int param)
        {
            // A new presenter is created for each click. The index only picks the right entry if
            // the presenter's DebugMenuItemList keeps the order it had when the menu was built.
            // Example: the third listed item carries index 2.
            DebugMenuPresenter presenter = new DebugMenuPresenter();
            presenter.GotoDebugMenuItem(param);
        }

        /// <summary>
        /// Debit Card Ping
        /// </summary>
        public ICommand DebitCardPing
        {
            get
            {
                if (myDebitCardCommand == null)
                {
                    myDebitCardCommand = new RelayCommand(
                                            () => { ExecuteDebitCardPing(); },
                                            () => { return CanExecuteDebitCardPing; });
                }
                return myDebitCardCommand;
            }
        }

        private bool CanExecuteDebitCardPing
        {
            get { return true; }
        }

        private void ExecuteDebitCardPing()
        {
            var deptestDialog = new DebitCardTestDialog();
            var testDialogProxy = new WpfDialogPromptProxy(deptestDialog);
            // The mediator's result is discarded; this method only shows the dialog.
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", testDialogProxy, new System.EventArgs());
        }

        /// <summary>
        /// ClearStateEntitlementFlag
        /// 
        /// Clear the state selection registry flags. NEEDEBIZSTATES & NEEDEPERSTATES
        /// </summary>
        public ICommand ClearStateEntitlementFlag
        {
            get
            {
                if (myClearStateEntitlementFlag == null)
                {
                    // Built without a CanExecute delegate, unlike most commands here.
                    myClearStateEntitlementFlag = new RelayCommand(
                                            () => { ExecuteClearStateEntitlementFlag(); });
                }
                return myClearStateEntitlementFlag;
            }
        }

        private void ExecuteClearStateEntitlementFlag()
        {
            try
            {
                // Opens the per-user application key with write access. OpenSubKey returns null
                // when the key is missing, and in that case nothing is deleted.
                RegistryKey appKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Intuit\TY09", true);
                if (appKey != null)
                {
                    // Each subkey is probed first, because DeleteSubKeyTree throws when the subkey
                    // does not exist. Either one, both or neither may end up removed.
                    RegistryKey tdkey = appKey.OpenSubKey("NEEDEBIZSTATES");
                    if (tdkey != null)
                    {
                        appKey.DeleteSubKeyTree("NEEDEBIZSTATES");
                    }
                    tdkey = appKey.OpenSubKey("NEEDEPERSTATES");
                    if (tdkey != null)
                    {
                        appKey.DeleteSubKeyTree("NEEDEPERSTATES");
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures such as denied access are logged and swallowed, so the command never
                // raises an exception to the menu.
                Logger.Instance().Trace("DeliveryTest.Setup() - deleting keys failed");
                Logger.Instance().Fatal(exc);
            }
        }
        #endregion  // "Command Properties"
        #endregion // "Commands"

        /// <summary>
        /// Store the main view and view model, subscribe to the crash event,
        /// and set up the debug menu state.
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            // Order matters. The menu collection must exist before UpdateTpsMenuItems calls Clear
            // on it, and the crash subscription must be in place before CrashManagedCommand can do
            // anything.
            myMainView = mainView;
            myMainViewModel = mainViewModel;

            myDebugItemsMenuList = new ObservableCollection<MenuItem>();
            // The event name must match the string that ExecuteCrashManaged publishes, or the
            // crash command silently does nothing.
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.LiveCommunityStatus", new EventHandler(CrashApplication));

            RetrieveAppInformation();
            UpdateEngineMenuItems();
            UpdateTpsMenuItems();
        }

        /// <summary>
        /// RetrieveAppInformation
        /// 
        /// Applies application information
        /// </summary>
        private void RetrieveAppInformation()
        {
            IBaseConfiguration rPrefs = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            // A missing preference defaults to false, which hides the debug menu in release
            // builds.
            bool allowDebugFunctions = rPrefs.GetBoolean("TurboTax.App.ReleaseDebugging", false);
            ReleaseDebuggingCheckedState = allowDebugFunctions;

            var entryAssemblyLocal = Assembly.GetExecutingAssembly();
            AssemblyConfigurationAttribute assemblyConfigurationAttribute = (AssemblyConfigurationAttribute)
                Attribute.GetCustomAttribute(entryAssemblyLocal, typeof(AssemblyConfigurationAttribute));

            bool isDebugMode = assemblyConfigurationAttribute.Configuration.ToLower().Contains("debug");

            // Worked cases: a release build with the preference off collapses the debug menu. A
            // release build with the preference on shows the debug menu but not the TD menu. A
            // debug build shows both.
            DebugMenuVisibility = ((allowDebugFunctions) || (isDebugMode)) ? Visibility.Visible : Visibility.Collapsed;
            TdDebugMenuVisibility = isDebugMode ? Visibility.Visible : Visibility.Collapsed;

            // Only debug builds check the tax-debug item and open its window at startup;
            // EnableTaxDebugWindow is not called on this path.
            if (isDebugMode)
            {
                TaxDebugWindowCheckedState = true;
                AppManager.Instance().ShowTaxDebugWindow();
            }

            // Equivalent to isDebugMode || allowDebugFunctions.
            IsDebugMode = isDebugMode ? isDebugMode : allowDebugFunctions;
        }

        /// <summary>
        /// UpdateEngineMenuItems
        /// 
        /// Set state of engine menu item checkboxes
        /// </summary>
        private void UpdateEngineMenuItems()
        {
            // Reads the service flag once at startup. Later changes flow the other way, from the
            // checkbox to the service, in ExecuteSaveFileEncrypted.
            FileEncryptedCheckedState = AuthenticationService.AuthenticationSupported;
        }

        /// <summary>
        /// UpdateTpsMenuItems
        /// 
        /// Set state of tps menu item checkboxes
        /// </summary>
        public void UpdateTpsMenuItems()
        {
            int i = 0;
            ObservableCollection<MenuItem> localList = new ObservableCollection<MenuItem>();
            // Requires the collection Initialize created, since Clear is called on it before a new
            // collection replaces it through the setter.
            DebugItemsMenuList.Clear();
            DebugMenuPresenter presenter = new DebugMenuPresenter();
            ICollection<string> debugItems = presenter.DebugMenuItemList;
            // Each string from the presenter becomes a MenuItem with that string as its header and
            // its position as its parameter. Example: a list of three strings yields parameters 0,
            // 1 and 2, and an empty list yields an empty menu.
            foreach (string menuItem in debugItems)
            {
                MenuItem mi = new MenuItem();
                mi.Header = menuItem;
                mi.Command = DebugItemCommand;
                mi.CommandParameter = i;
                localList.Add(mi);
                i++;
            }
            // Assigning through the property raises the change notification, so the bound menu
            // picks up the new items.
            DebugItemsMenuList = localList;
        }

        /// <summary>
        /// Crash the application
        /// </summary>
        private void CrashApplication(Object sender, EventArgs e)
        {
            // Logs the thread flags before throwing, so the trace shows whether the exception was
            // raised on the command's own thread or on a pool thread.
            Logger.Instance().Trace(String.Format("CrashApplication: CurrentThread.IsBackground={0}; CurrentThread.IsThreadPoolThread={1}",Thread.CurrentThread.IsBackground, Thread.CurrentThread.IsThreadPoolThread));
            // Throws unconditionally; this handler never returns normally.
            throw new System.InvalidProgramException("crash the app");

        }

        /// <summary>
        /// Crash the application
        /// </summary>
        private void CrashAppliationInBackground(Object state)
        {
            // Runs as the WaitCallback queued by ExecuteCrashManagedBackground, which passes no
            // state, so state is null.
            Logger.Instance().Trace(String.Format("CrashApplication: CurrentThread.IsBackground={0}; CurrentThread.IsThreadPoolThread={1}", Thread.CurrentThread.IsBackground, Thread.CurrentThread.IsThreadPoolThread)); 
            // Nothing on the pool thread catches this, so the exception goes unhandled.
            throw new System.InvalidProgramException("crash the app from background thread");
        }
    }
}
