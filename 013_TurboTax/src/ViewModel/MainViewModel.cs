/*
 * Acts as the root view model of the main window: it builds the child view models for tax return,
 * forms, interview, help, online, debug, edit, bookmarks, community and view menu, wires them into
 * mediator commands and SoldaRix.AppManager callbacks, and exposes the window's bindable banner,
 * status bar and command state. Startup needs a fixed order: Initialize subscribes prompt and exit
 * handlers and starts StartupUseCaseController, whose callback startup_InitializeMain initializes
 * every child, and Loaded then stops the splash and starts progress handling. Mode switches,
 * progress display and shutdown all run through handlers that share the display mode, progress id
 * and closed flags held here.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Startup;
using TurboTax;
using DictEntry = System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>>;

namespace TurboTax.ViewModel
{
    /// <summary>
    /// Shutdown requests from the window, the exit command, mediator commands and the core all pass
    /// a RequestExit publish, where a null result means no subscriber vetoed the close.
    /// </summary>
    public class MainViewModel : ViewModelBase, IMainViewModel
    {
        /// <summary>
        /// Command ids matched against the id argument of Main_OnCmdMsg; the first leads to a tax
        /// return closing sequence, the second to a deferred exit.
        /// </summary>
        private const int CmdMsgStartPdf = 30028;
        private const int CmdMsgExit = 57665;

        /// <summary>
        /// Created in Initialize and stopped in Loaded, so Loaded must not run before Initialize or
        /// this field is still null.
        /// </summary>
        private StartupUseCaseController myApplicationStartupController;
        /// <summary>
        /// Built once with the view model and only ever read through ActiveCommandController.
        /// </summary>
        private CommandController myActiveCommandController = new CommandController();
        private FormsViewModel myFormsViewModel;
        private HelpViewModel myHelpViewModel;
        private InterviewViewModel myInterviewViewModel;
        private TaxReturnViewModel myTaxReturnViewModel;
        private OnlineViewModel myOnlineViewModel;
        private DebugViewModel myDebugViewModel;
        private EditViewModel myEditViewModel;
        private BookmarksViewModel myBookmarksViewModel;
        private CommunityViewModel myCommunityViewModel;
        private ViewMenuViewModel myViewViewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and Loaded, ExitCommand,
        /// CloseApplicationHandler and startup_InitializeMain all dereference or pass it.
        /// </summary>
        private IMainView myMainView;
        /// <summary>
        /// Id of the ProgressEventArgs that started the progress indicator now on screen; empty
        /// while this class owns no progress.
        /// </summary>
        private String progressId = String.Empty;

        /// <summary>
        /// Set by Main_OnAppClosed once the core is disposed, after which Closing returns true
        /// without asking subscribers again.
        /// </summary>
        private bool myCoreClosed = false;
        private bool myStatusBarCheckedState = false;
        
        //Split View UI state
        private Uri myBannerImage = null;
        private Uri myBannerBackground;
        private Brush myBannerBackgroundBrush = null;
        private Thickness myMainMargin = new Thickness(0,0,0,0);
        private int myCurrentStatusBarValue;
        private int myMaximumStatusBarValue;
        private Visibility myStatusBarVisibility;
        private Visibility myStatusPromptVisibility = Visibility.Visible;
        private Visibility myStatusProgressVisibility;
        private string myStatusPromptText;
        /// <summary>
        /// Guard that makes Main_OnAppClosed run its teardown at most once, whether it is reached
        /// from Closing or from the core's OnAppClosed event.
        /// </summary>
        private bool myMainAppClosed = false;
        private RelayCommand myExitCommand;
        private RelayCommand myZoomOutCommand;
        private RelayCommand myZoomInCommand;
        private RelayCommand myZoomResetCommand;
        private RelayCommand myStatusBarCommand;
        /// <summary>
        /// Current viewing mode tested by SwitchModeHandler to decide which panes to show, hide or
        /// stop; the public setter can change it without raising change notification.
        /// </summary>
        private DisplayTaxReturnMode myTaxReturnDisplayMode;

        /// <summary>
        /// Constructor
        /// </summary>
        public MainViewModel()
            : base()
        {          
            // Children are only constructed here; none of them gets the view or this parent until
            // startup_InitializeMain calls their Initialize methods.
            myTaxReturnViewModel = new TaxReturnViewModel();
            myFormsViewModel = new FormsViewModel();
            myHelpViewModel = new HelpViewModel();
            myInterviewViewModel = new InterviewViewModel();
            myOnlineViewModel = new OnlineViewModel();
            myDebugViewModel = new DebugViewModel();
            // Hooked before any other setup so that a debug mode change made at any time reaches
            // the forms view model.
            myDebugViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(myDebugViewModel_PropertyChanged);
            myEditViewModel = new EditViewModel();
            myBookmarksViewModel = new BookmarksViewModel();
            myCommunityViewModel = new CommunityViewModel();
            myViewViewModel = new ViewMenuViewModel();
        }

        void myDebugViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsDebugMode is mirrored, copying DebugVM's value onto FormsVM; every other
            // property name is ignored.
            switch (e.PropertyName)
            {
                case "IsDebugMode":
                    FormsVM.IsDebugMode = DebugVM.IsDebugMode;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Constructor to create class with View reference.
        /// </summary>
        /// <param name="view"></param>
        public MainViewModel(IMainView view)
            : this()
        {
            // Runs after the parameterless constructor through this(), so the children already
            // exist when the view is stored.
            myMainView = view;
        }

        /// <summary>
        /// Called after the window is constructed but before the window is shown on the screen.
        /// </summary>
        public void Initialize(System.Windows.Forms.IWin32Window splashWindow, Action<string> updateSplashText)
        {
            ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
         
            //Subscribe MainViewModel as a listener to the UseCaseMediator's AlertPrompt Command.
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.AlertPrompt, AlertPromptHandler);
            // The same handler is subscribed on the service and use-case mediators, so an alert
            // published at either level ends in AlertPromptHandler.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.AlertPrompt, AlertPromptHandler);

            //Subscribe MainViewModel as a listener to the UseCaseMediator's DialogPrompt Command.
            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.DialogPrompt, DialogPromptHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.DialogPrompt, DialogPromptHandler);

            // ExitApplication publishes this command, so a deferred exit from the core and any
            // use-case exit request both pass through CloseApplicationHandler.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.ExitApplication, CloseApplicationHandler);
            
            // Run receives startup_InitializeMain as its callback, so child initialization happens
            // inside startup, while the splash window and its text callback are still in use.
            myApplicationStartupController = new StartupUseCaseController();
            myApplicationStartupController.Run((Window_sender, Window_args) => startup_InitializeMain(Window_sender,Window_args),splashWindow,updateSplashText);
        }

        /// <summary>
        /// Reads the product resources node three times with defaults, so a missing attribute still
        /// yields a logo, a background image and a color, and it runs again whenever the upgrade
        /// notification arrives.
        /// </summary>
        private void UpdateProductReferences()
        {
            //This is for legacy - WorldClass skin has its own logo defined.
            SoldaRix.AppManager.Instance().UpdateCurrentProductVariant();

            //Set the logo
            string imageName = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@logo", "ttax_logo");
            BannerImage = new Uri("pack://application:,,,/Images/" + imageName + ".png", UriKind.Absolute);

            // Set the background image
            string imageFileName = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@toolbarBackground", "ToolbarBackground_default");
            this.BannerBackground = new Uri("pack://application:,,,/Images/" + imageFileName + ".png", UriKind.Absolute);

            // Set the background color.
            string colorString = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@toolbarBackgroundBrush", "#FFFFFF");
            // BrushConverter throws on a string it cannot parse; "#FFFFFF" becomes a white brush,
            // while an unparsable value leaves the banner Transparent instead of ending startup.
            try
            {
                BrushConverter bc = new BrushConverter();
                this.BannerBackgroundBrush = (Brush)bc.ConvertFrom(colorString);
            }
            catch (Exception)
            {
                this.BannerBackgroundBrush = Brushes.Transparent;
            }
            //Update menu visibility
            TaxReturnVM.UpdateMenuVisibility(Visibility.Visible);
        }
        
        /// <summary>
        /// Must follow Initialize: it hands the window handle to the core, stops the startup
        /// controller, and only then starts listening for progress events.
        /// </summary>
        public void Loaded()
        {  
            //Get window handles for all top-level (legacy) dialog boxes.
            SoldaRix.AppManager.Instance().SetMainWindow(myMainView.GetWindowHandle());

            //Stop the splash application.
            myApplicationStartupController.Stop();

            // Progress subscriptions start here, so progress published before the window is loaded
            // is not shown by this class.
            ProgressManager.Instance.MinimumDisplayTime = 1000;
            ServiceMediator.EventMediator.Subscribe(ServiceEvents.Progress, ProgressIndicatorHandler);
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.Progress, ProgressIndicatorHandler);
        }   

        /// <summary>
        /// Closing the application from the Window X button calls this indirectly.
        /// </summary>
        /// <returns>If the user has indicated he wants to exit when closing</returns>
        public bool Closing()
        {
            bool returnValue = true;
            // After Main_OnAppClosed has run, the close goes ahead with no new exit request, which
            // keeps a second close from asking subscribers again.
            if (!myCoreClosed)
            {
                //Request Close Application
                object closeApproved = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, this, new EventArgs());

                // No subscriber vetoed, so bookmarks and interview are stopped before the core is
                // closed and the teardown in Main_OnAppClosed runs.
                if (closeApproved == null)
                {
                    returnValue  = true;
                    BookmarksVM.Stop();
                    InterviewVM.Stop();
                    //Shut down the C++ app
                    SoldaRix.AppManager.Instance().CloseApp();
                    Main_OnAppClosed();
                }
                else
                {
                    // A non-null result from any subscriber cancels the window close.
                    returnValue = false;
                }

            }

            return returnValue;            
        }

        /// <summary>
        /// Asks subscribers the same question as Closing, but leaves the actual teardown to the
        /// view's CloseApp; the result is always null.
        /// </summary>
        private object CloseApplicationHandler(object sender, EventArgs args)
        {
            object closeApproved = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, this, new EventArgs());
            if (closeApproved == null)
            {
                //If no-one disallows the close request, then shutdown the app
                myMainView.CloseApp();
            }

            return null;
        }

        /// <summary>
        /// Handler for InitializeMain.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void startup_InitializeMain(StartupUseCaseController sender, Intuit.Dalvevik.Wte.UseCase.Startup.StartupEventArgs args)
        {
            //Now that the product variant is established, update the banner and related items.
            UpdateProductReferences();

            // Subscribed only after the product references are set, so mode switches cannot arrive
            // before the banner and menus are ready.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.SwitchActiveMode, SwitchModeHandler);

            // Subscribes by the full interface name string rather than a constant, so the name
            // must match the notification name exactly for UpdateProductReferencesHandler to run.
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceUpgradeNotification", UpdateProductReferencesHandler);

            // Subscribe the idle task to the application idle.
            System.Windows.Forms.Application.Idle += (sender1,args1) => Application_Idle(sender1,args1);

            // Create a 1 msec timer -- ASAP.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer(TimeSpan.FromMilliseconds(1), System.Windows.Threading.DispatcherPriority.ContextIdle, (sender1,args1) => Application_Idle(sender1,args1), System.Windows.Application.Current.Dispatcher);
            // DispatcherTimer keeps firing every interval until stopped, so at ContextIdle
            // priority Application_Idle also runs from the WPF dispatcher loop, besides the
            // Windows Forms Idle event above.
            timer.Start();

            // These core callbacks tie the legacy menu commands, progress, closing and file
            // operations to the handlers below; each is added once, here.
            SoldaRix.AppManager.Instance().OnCmdMsg += new SoldaRix.CmdMsgHandler(Main_OnCmdMsg);
            SoldaRix.AppManager.Instance().OnProgress += new SoldaRix.ProgressHandler(LegacyProgressIndicatorHandler);
            SoldaRix.AppManager.Instance().OnAppClosing += new SoldaRix.AppClosingHandler(Main_OnAppClosing);
            SoldaRix.AppManager.Instance().OnAppClosed += new SoldaRix.AppClosedHandler(Main_OnAppClosed);
            SoldaRix.AppManager.Instance().OnSaveTaxReturnHandler += new SoldaRix.SaveTaxReturnHandler(Main_OnSaveTaxReturnHandler);
            SoldaRix.AppManager.Instance().OnNewTaxReturnHandler += new SoldaRix.NewTaxReturnHandler(Main_OnNewTaxReturnHandler);
            SoldaRix.AppManager.Instance().OnOpenTaxReturnHandler += new SoldaRix.OpenTaxReturnHandler(Main_OnOpenTaxReturnHandler);
            SoldaRix.AppManager.Instance().OnCloseTaxReturnHandler += new SoldaRix.CloseTaxReturnHandler(Main_OnCloseTaxReturnHandler);

         
            // Every child receives the same view and this parent, and all of them are initialized
            // before the recent files list and view settings are touched.
            myTaxReturnViewModel.Initialize(myMainView, this);

            myInterviewViewModel.Initialize(myMainView, this);

            myHelpViewModel.Initialize(myMainView, this);

            myFormsViewModel.Initialize(myMainView, this);

            myOnlineViewModel.Initialize(myMainView, this);

            myDebugViewModel.Initialize(myMainView, this);

            myEditViewModel.Initialize(myMainView, this);

            myBookmarksViewModel.Initialize(myMainView, this);

            myCommunityViewModel.Initialize(myMainView, this);

            myViewViewModel.Initialize(myMainView, this);

            // The recent files menu is made visible before its list is filled, so the first list
            // appears at once.
            TaxReturnVM.MruMenuVisibility = Visibility.Visible;
            TaxReturnVM.UpdateRecentFilesList();

            // Status bar preferences are applied before the front pages are shown.
            RestoreViewSettings();
            myTaxReturnViewModel.Show();    //Set front page last.
            myHelpViewModel.Show();
        }

        /// <summary>
        /// Reads the preference with a default of true, so a missing setting shows the checked
        /// status bar with prompt and progress areas collapsed; a false value leaves all three
        /// properties as they were.
        /// </summary>
        private void RestoreViewSettings()
        {
            IBaseConfiguration preferences = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
            if (preferences.GetBoolean("TurboTax.App.ShowStatusBar", true)) //Set other settings here too.
            {
                StatusBarCheckedState = true;
                StatusPromptVisibility = Visibility.Collapsed;
                StatusProgressVisibility = Visibility.Collapsed;
            }           
        }

        /// <summary>
        /// Finalize the switch to forms mode (not from main menu because it is in a C++ context).
        /// The "Switching to forms..." progress indicator has been turned off.
        /// </summary>
        private void RecoverFormsModeAfterEasyStepStartFailure(ServiceOperationException opExc)
        {
            // Runs through the dispatcher after SwitchModeHandler has returned, so the primary
            // form is shown and the alert raised outside the failed interview switch.
            FormsVM.ShowPrimaryForm();

            AlertEventArgs alert = new AlertEventArgs(UserPrompts.EasyStepStartFailed);
            // The legacy error code of the failed operation travels with the alert so the prompt
            // can report it.
            alert.LegacyError = opExc.LegacyCode;
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, alert);
        }

        /// <summary>
        /// Keeps myTaxReturnDisplayMode and the visible panes in step; args that are not
        /// SwitchActiveModeEventArgs return null at once and skip the community update at the end.
        /// </summary>
        private object SwitchModeHandler(object sender, EventArgs args)
        {
            SwitchActiveModeEventArgs modeArgs = args as SwitchActiveModeEventArgs;
            if (modeArgs == null)
            {
                return null;
            }

            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("modeArgs.NewMode = {0}; SwitchModeHandler function; MainViewModel", modeArgs.NewMode.ToString()));
            }
            // A mode value with no case changes nothing, but the community visibility update below
            // still runs.
            switch (modeArgs.NewMode)
            {
                case SwitchActiveModeEventArgs.Mode.Interview:
                    // Interview is entered only from Forms or None; when interview or split view
                    // is already showing, nothing happens.
                    if (myTaxReturnDisplayMode != DisplayTaxReturnMode.Interview &&
                        myTaxReturnDisplayMode != DisplayTaxReturnMode.Split)
                    {
                        // Started before the switch with id "interview"; Application_Idle ends it
                        // once the application idles again.
                        UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this,
                            new ProgressEventArgs("interview", "Switching to Step-by-Step...", true));
                        // Interview search follows whether the forms side supports search.
                        InterviewVM.EnableSearch(FormsVM.SupportsSearch());

                        try
                        {
                            // The mode is set before the panes change, so when Show throws, the
                            // mode is already Interview when the recovery is queued.
                            myTaxReturnDisplayMode = DisplayTaxReturnMode.Interview;
                            TaxReturnVM.UpdateMenuVisibility(Visibility.Visible);
                            FormsVM.Hide();
                            InterviewVM.Show(modeArgs.InterviewTaxReturnMode);  //"EasyStep"/"EasySteps"
                            BookmarksVM.Show();
                        }
                        catch (ServiceOperationException opExc)
                        {
                            Logger.Instance().Error(opExc);
                            Logger.Instance().Info("Switching to Forms...");

                            // Recovery is queued only when the view is a WPF Window; otherwise the
                            // exception is logged and the handler goes on.
                            Window wind = myMainView as Window;
                            if (wind != null)
                            {
                                //The main window is really the mediator that brings these togather.
                                wind.Dispatcher.BeginInvoke(new Action<ServiceOperationException>(RecoverFormsModeAfterEasyStepStartFailure), 
                                    System.Windows.Threading.DispatcherPriority.Normal, opExc);
                            }
                        }
                    }
                    break;
                case SwitchActiveModeEventArgs.Mode.Forms:
                    // The "Switching to Forms..." progress appears only on a real change, but the
                    // pane updates below run on every Forms request.
                    if (myTaxReturnDisplayMode != DisplayTaxReturnMode.Forms)
                    {
                        UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress, this, new ProgressEventArgs("forms", "Switching to Forms...", true));
                    }

                    // Forms mode shows forms and hides both bookmarks and interview, whatever the
                    // previous mode.
                    myTaxReturnDisplayMode = DisplayTaxReturnMode.Forms;
                    TaxReturnVM.UpdateMenuVisibility(Visibility.Visible);
                    FormsVM.Show();
                    BookmarksVM.Hide();
                    InterviewVM.Hide();

                    break;
                case SwitchActiveModeEventArgs.Mode.Split:
                    // From Forms this shows the interview in EasyStep and records Split; from
                    // Interview only InterviewVM.SplitMode is set and the mode stays Interview;
                    // from None nothing changes.
                    if (myTaxReturnDisplayMode != DisplayTaxReturnMode.Split)
                    {
                        if (myTaxReturnDisplayMode == DisplayTaxReturnMode.Forms)
                        {
                            myTaxReturnDisplayMode = DisplayTaxReturnMode.Split;
                            TaxReturnVM.UpdateMenuVisibility(Visibility.Visible);
                            FormsVM.Hide();
                            InterviewVM.Show(TaxReturnMode.EasyStep);
                        }
                        else if (myTaxReturnDisplayMode == DisplayTaxReturnMode.Interview)
                        {
                            //Only change it to split mode when already in InterviewsMode.
                            InterviewVM.SplitMode = true;
                        }
                    }
                    break;
                case SwitchActiveModeEventArgs.Mode.Closed:
                    // Only an active mode is torn down, so a second Closed request when the mode
                    // is already None does nothing.
                    if (myTaxReturnDisplayMode == DisplayTaxReturnMode.Forms ||
                        myTaxReturnDisplayMode == DisplayTaxReturnMode.Interview ||
                        myTaxReturnDisplayMode == DisplayTaxReturnMode.Split)
                    {
                        InterviewVM.Stop();
                        FormsVM.StopOpenForms();
                        myTaxReturnDisplayMode = DisplayTaxReturnMode.None;
                    }
                    break;
            }

            // Runs after every handled mode request, so community visibility follows the new mode.
            CommunityVM.UpdateCommunityVisibility();

            return null;
        }

        /// <summary>
        /// Runs the same banner and menu refresh as startup; the result is always null, so it never
        /// vetoes or answers the notification.
        /// </summary>
        private object UpdateProductReferencesHandler(object sender, EventArgs e)
        {
            //e.g. No trial
            UpdateProductReferences();

            return null;
        }


        /// <summary>
        /// Old style progress indicator - This is passed in as a callback from the C++ implemented functions.
        /// </summary>
        /// <param name="prompt"></param>
        /// <param name="currentIncrement"></param>
        /// <param name="totalIncrement"></param>
        private void LegacyProgressIndicatorHandler(string prompt, int currentIncrement, int totalIncrement)
        {
            // Legacy progress always uses the id "legacy", so it can update or end only a progress
            // display that legacy progress itself started.
            ProgressIndicatorHandler(this, new ProgressEventArgs("legacy", prompt, currentIncrement, totalIncrement));
        }

        /// <summary>
        /// Available progress indicator -- Uses UseCaseEvents.Progress so the UI commands can handle
        /// longer progress indicator times as well as cancels, etc.
        /// </summary>
        /// <remarks>
        /// Progress can be started, updated with increment and end commands and is command dependent
        /// so that the UI area used is specific to the requested ProgressWindow.ProgressArea.  The
        /// ProgressEventArgs is not otherwise UI specific so it is reusable.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ProgressIndicatorHandler(object sender, EventArgs args)
        {
            // Only ProgressEventArgs are handled; any other args are ignored.
            ProgressEventArgs progressArgs = args as ProgressEventArgs;
            if (progressArgs == null)
            {
                return;
            }
            
            if (progressArgs.Complete)
            {
                // Completion ends the display only for the id that started it; for example, a
                // complete for "legacy" while "forms" owns the display is ignored.
                if (progressId == progressArgs.Id)
                {
                    ProgressManager.Instance.EndProgress();
                    progressId = String.Empty;
                }
                return;
            }
                        
            string prompt = string.Concat(progressArgs.Prompt.Replace("\n", " "), " ");
            // The first event starts the display and claims ownership; later events update it only
            // when their id matches, so while "forms" is showing an "interview" update is dropped.
            if (!ProgressManager.Instance.ShowingProgress)
            {
                ProgressManager.Instance.StartProgress(progressArgs);
                progressId = progressArgs.Id;        
            }
            else if (progressId == progressArgs.Id)
            {
                ProgressManager.Instance.SetProgress(progressArgs);
            }
        }

        /// <summary>
        /// The resource text has "&amp;" marking the access key and WPF uses "_", so "E&amp;xit"
        /// becomes "E_xit", followed by a space and the edition title.
        /// </summary>
        public string ExitMenuText //"Exit TurboTax"
        {
            get
            {
                // WPF marks the access key with "_" where the resource has "&".
                return UserPrompts.ExitAppMenuText.Replace("&", "_") + " " + EntitlementPresenter.EditionTitle;
            }
            // The assigned value is not stored; setting the property only raises change
            // notification, so bindings read the getter again, for example after the edition
            // changes.
            set
            {
                OnPropertyChanged("ExitMenuText");
            }
        }

        /// <summary>
        /// Each setter below raises change notification with the property's own name, and the
        /// bindings depend on those names matching.
        /// </summary>
        public bool StatusBarCheckedState
        {
            get
            {
                return myStatusBarCheckedState;
            }
            set
            {
                myStatusBarCheckedState = value;
                OnPropertyChanged("StatusBarCheckedState");
            }
        }

        /// <summary>
        /// Get/Set the banner's image
        /// </summary>
        public Uri BannerImage  //The top (product) banner image.
        {
            get
            {
                return myBannerImage;
            }
            set
            {
                myBannerImage = value;
                OnPropertyChanged("BannerImage");
            }
        }
        
        /// <summary>
        /// Get/Set the BannerBackground's image.
        /// </summary>
        public Uri BannerBackground   //The top (product) banner image.
        {
            get
            {
                return myBannerBackground;
            }
            set
            {
                myBannerBackground = value;
                OnPropertyChanged("BannerBackground");
            }
        }

        /// <summary>
        /// Get/Set the BannerBackground's color as a brush.
        /// </summary>
        public Brush BannerBackgroundBrush   //The top (product) banner image color .
        {
            get
            {
                return myBannerBackgroundBrush;
            }
            set
            {
                myBannerBackgroundBrush = value;
                OnPropertyChanged("BannerBackgroundBrush");
            }
        }

        public int CurrentStatusBarValue
        {
            get { return myCurrentStatusBarValue; }
            set
            {
                myCurrentStatusBarValue = value;
                OnPropertyChanged("CurrentStatusBarValue");
            }
        }

        public int MaximumStatusBarValue 
        {
            get
            { return myMaximumStatusBarValue; }
            set
            {
                myMaximumStatusBarValue = value;
                OnPropertyChanged("MaximumStatusBarValue");
            }
        }

        public Visibility StatusBarVisibility 
        {
            get
            { return myStatusBarVisibility; }
            set
            {
                myStatusBarVisibility = value;
                OnPropertyChanged("StatusBarVisibility");
            }
        }

        public Visibility StatusPromptVisibility  //Not used in split view.
        {
           get
           { return myStatusPromptVisibility; }
           set 
           {
               myStatusPromptVisibility = value;
               OnPropertyChanged("StatusPromptVisibility");
           }
        }

        public Visibility StatusProgressVisibility  //Not used in split view.
        {
            get
           { return myStatusProgressVisibility; }
            set
           {
               myStatusProgressVisibility = value;
               OnPropertyChanged("StatusProgressVisibility");
           }
        }

        public string StatusPromptText    //Not used in split view.
        {
            get
            { return myStatusPromptText; }
            set
            {
                myStatusPromptText = value;
                OnPropertyChanged("StatusPromptText");
            }
        }

        /// <summary>
        /// Child view model accessors return the instances built in the constructor; they are never
        /// replaced.
        /// </summary>
        public FormsViewModel FormsVM
        {
            get
            {
                return myFormsViewModel;
            }
        }

        public InterviewViewModel InterviewVM
        {
            get
            {
                return myInterviewViewModel;
            }
        }

        public BookmarksViewModel BookmarksVM
        {
            get
            {
                return myBookmarksViewModel;
            }
        }

        public HelpViewModel HelpVM
        {
            get
            {
                return myHelpViewModel;
            }
        }

        public TaxReturnViewModel TaxReturnVM
        {
            get
            {
                return myTaxReturnViewModel;
            }
        }

        public OnlineViewModel OnlineVM
        {
            get
            {
                return myOnlineViewModel;
            }
        }

        public DebugViewModel DebugVM
        {
            get
            {
                return myDebugViewModel;
            }
        }

        public EditViewModel EditVM
        {
            get
            {
                return myEditViewModel;
            }
        }

        public CommunityViewModel CommunityVM
        {
            get
            {
                return myCommunityViewModel;
            }
        }

        public ViewMenuViewModel ViewVM
        {
            get
            {
                return myViewViewModel;
            }
        }

        /// <summary>
        /// While set, every idle pass runs one dispatch of the script, and AlertPromptHandler and
        /// DialogPromptHandler may answer prompts through it.
        /// </summary>
        public AutomationDriver AutomationScriptDriver { get; set; }

        public CommandController ActiveCommandController
        {
            get
            { return myActiveCommandController; }
        }

        /// <summary>
        /// Do the idle task.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            //Stop/remove the progress indicator
            if (ProgressManager.Instance.ShowingProgress)
            {
                // Any progress still showing when the application goes idle is ended here,
                // whatever its id, which is how the switching messages from SwitchModeHandler
                // disappear.
                ProgressManager.Instance.EndProgress();
            }

            // Gives the core its idle processing on every pass, from the Windows Forms Idle event
            // and from the dispatcher timer.
            SoldaRix.AppManager.Instance().DoIdle();
            if (AutomationScriptDriver != null)
            {
                AutomationDispatcher(this);
            }
        }
        
        /// <summary>
        /// Runs the driver's next command with this view model as the target and clears the driver
        /// once it has no commands left.
        /// </summary>
        private void AutomationDispatcher(Object viewModel)
        {
            try
            {
                AutomationScriptDriver.ExecuteCommand(viewModel);
                if (!AutomationScriptDriver.HasCommand)
                {
                    // With the driver null, later idle passes skip automation and prompts go back
                    // to the real alert and dialog display.
                    AutomationScriptDriver = null;   //Done, no more commands
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Fatal(e);
                // The exit code is set before the exception is rethrown, so a failed script shows
                // in the process exit code.
                Environment.ExitCode = 1;   //For automations, this is only allowed failure.
                throw;
            }
        }

        /// <summary>
        /// Returns true for the two known ids so the core treats them as handled; any other id
        /// returns false.
        /// </summary>
        private bool Main_OnCmdMsg(int id, int code)
        {
            switch (id)
            {
                case CmdMsgStartPdf:
                    {
                        // The closed command follows only when no subscriber vetoes the closing
                        // command, which returns null.
                        Object affirmed = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosing, this, new TaxReturnClosingEventArgs());
                        if (affirmed == null)
                        {
                            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosed, this, new TaxReturnClosedEventArgs());
                        }
                        return true;
                    }
                case CmdMsgExit:
                    {
                        Window wind = myMainView as Window;
                        //Give the C++ core a chance to unwind before publishing the exit command.
                        if (wind != null)
                        {
                            // Queued at Normal priority so the core's call returns before
                            // ExitApplication publishes; when the view is not a Window nothing is
                            // queued, yet true is still returned.
                            wind.Dispatcher.BeginInvoke(new Action(ExitApplication), System.Windows.Threading.DispatcherPriority.Normal, null);
                        }
                        return true;
                    }

                default:
                    //Unknown command
                    break;
            }

            return false;
        }

        private void ExitApplication()
        {
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.ExitApplication, this, new EventArgs());
        }


        /// <summary>
        /// Teardown order: stop the tax return, dispose the core, mark both flags, drop the
        /// progress subscriptions, then clear any progress still up.
        /// </summary>
        private void Main_OnAppClosed()
        {
            if (myMainAppClosed)
            {
                return;
            }
            TaxReturnVM.Stop();
            
            SoldaRix.AppManager.Instance().Dispose();
            // Set right after disposal, so Closing no longer publishes an exit request for a core
            // that is gone.
            myCoreClosed = true;

            myMainAppClosed = true;
            ServiceMediator.EventMediator.Unsubscribe(ServiceEvents.Progress, ProgressIndicatorHandler);
            UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.Progress, ProgressIndicatorHandler);
            ProgressManager.Instance.TerminateProgress();  //In case it is still on stage.
        }

        /// <summary>
        /// C++ is requesting a close
        /// </summary>
        /// <returns>If the C++ app should close</returns>
        private bool Main_OnAppClosing()
        {
            // Returns true to let the core close only when no subscriber returns a non-null veto.
            object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.RequestExit, this, new EventArgs());
            if (result == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// C++ Save Tax return method.
        /// </summary>
        /// <param name="saveAs"></param>
        /// <returns></returns>
        private bool Main_OnSaveTaxReturnHandler(bool saveAs)
        {
            // The save use case's result must be a boxed bool; null counts as a failed or canceled
            // save.
            SaveTaxReturnEventArgs save = new SaveTaxReturnEventArgs();
            save.SaveAs = saveAs;
            object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SaveTaxReturn, this, save);
            return result != null && (bool)result;
        }

        /// <summary>
        /// C++ New tax return handler
        /// </summary>
        /// <param name="formSetTemplate"></param>
        /// <returns></returns>
        private bool Main_OnNewTaxReturnHandler(string formSetTemplate)
        {
            // Opening a new return first runs the close sequence; if a return is still active
            // afterwards, for example because the user canceled, nothing new is created.
            if (!Main_OnCloseTaxReturnHandler())
            {
                return false;
            }
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.NewTaxReturn, this, new NewTaxReturnEventArgs(formSetTemplate));
            // Success is judged by whether a return is active after the publish, not by the
            // publish's result.
            return HasActiveTaxReturn;
        }

        /// <summary>
        /// C++ Open tax return handler
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool Main_OnOpenTaxReturnHandler(string fileName)
        {
            // Same close-first rule as for a new return, and success again means a return is
            // active afterwards.
            if (!Main_OnCloseTaxReturnHandler())
            {
                return false;
            }
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.OpenTaxReturn, this, new OpenTaxReturnEventArgs(fileName));
            return HasActiveTaxReturn;
        }


        /// <summary>
        /// C++ Close tax return handler
        /// </summary>
        /// <returns></returns>
        private bool Main_OnCloseTaxReturnHandler()
        {
            // Closing reuses FileNewCommand, and only when a return is active and the command can
            // execute.
            if (TaxReturnVM.HasActiveReturn && TaxReturnVM.FileNewCommand.CanExecute(null))
            {
                TaxReturnVM.FileNewCommand.Execute(null);
            }
            // Returns true only when no return remains active, so the new and open handlers above
            // can go ahead.
            if (HasActiveTaxReturn)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Separating the definition of a "switch" from its use or descriptor allows more
        /// flexibility in use and entitlement management.
        /// </summary>
        /// <remarks>
        /// These definitions could/should be in TurboUI, but the complexity of replicating the
        /// rather complex definitions in Wnta is not worth the gain at this time.
        /// </remarks>
        public ICommand ExitCommand
        {
            get
            {
                if (myExitCommand == null)
                {
                    // Each command here is built lazily on first read and then reused, so bindings
                    // always see the same instance.
                    myExitCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteExit();
                        },
                        () =>
                        {
                            return this.CanExecuteExit;
                        });
                }
                return myExitCommand;
            }
        }

        /// <summary>
        /// CanExecute for every command here is always true, so they never disable their menu
        /// items.
        /// </summary>
        private bool CanExecuteExit
        {
            get { return true; }
        }

        private void ExecuteExit()
        {
            Logger.Instance().Trace("Executing exit command");
            // Goes straight to the view's CloseApp without publishing RequestExit here; the veto
            // check happens when the window's close reaches Closing.
            this.myMainView.CloseApp();
        }

        public ICommand ZoomOutCommand
        {
            get
            {
                if (myZoomOutCommand == null)
                {
                    myZoomOutCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteZoomOut();
                        },
                        () =>
                        {
                            return this.CanExecuteZoomOut;
                        });
                }
                return myZoomOutCommand;
            }
        }

        private bool CanExecuteZoomOut
        {
            get { return true; }
        }

        private void ExecuteZoomOut()
        {
            // Zoom commands publish on the service event mediator and differ only in the
            // ZoomEventArgs value: Out, In or Reset.
            ZoomEventArgs zoomEvent = new ZoomEventArgs(ZoomEventArgs.Out);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, zoomEvent);
        }

        public ICommand ZoomInCommand
        {
            get
            {
                if (myZoomInCommand == null)
                {
                    myZoomInCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteZoomIn();
                        },
                        () =>
                        {
                            return this.CanExecuteZoomIn;
                        });
                }
                return myZoomInCommand;
            }
        }

        private bool CanExecuteZoomIn
        {
            get { return true; }
        }

        private void ExecuteZoomIn()
        {
            ZoomEventArgs zoomEvent = new ZoomEventArgs(ZoomEventArgs.In);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, zoomEvent);
        }

        public ICommand ZoomResetCommand
        {
            get
            {
                if (myZoomResetCommand == null)
                {
                    myZoomResetCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteZoomReset();
                        },
                        () =>
                        {
                            return this.CanExecuteZoomReset;
                        });
                }
                return myZoomResetCommand;
            }
        }

        private bool CanExecuteZoomReset
        {
            get { return true; }
        }

        private void ExecuteZoomReset()
        {
            ZoomEventArgs zoomEvent = new ZoomEventArgs(ZoomEventArgs.Reset);
            ServiceMediator.EventMediator.Publish(Zoom.ZoomRequest, this, zoomEvent);
        }

        public ICommand StatusBarCommand
        {
            get
            {
                if (myStatusBarCommand == null)
                {
                    myStatusBarCommand = new RelayCommand(
                        () =>
                        {
                            this.ExecuteStatusBar();
                        },
                        () =>
                        {
                            return this.CanExecuteStatusBar;
                        });
                }
                return myStatusBarCommand;
            }
        }

        private bool CanExecuteStatusBar
        {
            get { return true; }
        }

        private void ExecuteStatusBar()
        {
            // The command does not toggle the check itself; it maps the current
            // StatusBarCheckedState to visibility, so the checked state must already be updated
            // when the command runs.
            if (StatusBarCheckedState)
            {
                StatusBarVisibility = Visibility.Visible;
            }
            else
            {
                StatusBarVisibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Service handler of AlertRequest is only expected to be hit when AlertService
        /// is published on outside of the UseCase level.
        /// The UseCase level method for an Alert Prompt is UseCaseCommands.AlertPrompt.
        /// </summary>
        /// <param name="alert"></param>
        /// <returns></returns>
        private object AlertPromptHandler(object sender, EventArgs args)
        {
            // Anything but AlertEventArgs returns null.
            AlertEventArgs alert = args as AlertEventArgs;
            if (alert == null)
            {
                return null;
            }

            // An empty caption gets the configured product title; if that attribute is missing
            // too, the caption stays empty.
            if (string.IsNullOrEmpty(alert.Caption))
            {
                string title = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, 
                    "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@title", string.Empty);
                alert.Caption = title;
            }

            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("alertPrompt.Caption = {0}; AlertPromptHandler function; MainViewModel", alert.Caption));
                Logger.Instance().Trace(String.Format("AutomationScriptDriver.IsExecutingCommand = {0}; AlertPromptHandler function; MainViewModel", 
                    AutomationScriptDriver == null ? "null" : AutomationScriptDriver.IsExecutingCommand.ToString()));
            }
            // A running automation command can claim the alert; when DoAlert returns false the
            // alert is still shown to the user.
            if (AutomationScriptDriver != null && AutomationScriptDriver.IsExecutingCommand)
            {
                //Claim that this was handled, just store the result.
                if (AutomationScriptDriver.DoAlert(alert))
                {
                  // The alert itself is returned with its Result set, so a publisher reads the
                  // answer from the returned object.
                  return alert;
                }
            }

            //Immediately request that the alert should show.
            alert.Result = AlertService.Instance.Show(alert);

            //Wait for acknowlegement to return up the chain.
            return alert;
        }

        /// <summary>
        /// Service handler for IDialogPrompt.
        /// The UseCase level method for a Dialog Prompt is UseCaseCommands.DialogPrompt.
        /// </summary>
        /// <param name="sender">IDialogPrompt (Could be EntitlementDialogPresenter)</param>
        /// <param name="args">null</param>
        /// <returns></returns>
        private object DialogPromptHandler(object sender, EventArgs args)
        {
            // The sender is the dialog; args are not read.
            IDialogPrompt dialogSender = sender as IDialogPrompt;

            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("AutomationScriptDriver.IsExecutingCommand = {0}; DialogPromptHandler function; MainViewModel", 
                    AutomationScriptDriver == null ? "null" : AutomationScriptDriver.IsExecutingCommand.ToString()));
            }
            // A non-null result from the automation driver answers the dialog without showing it;
            // null falls through to the real modal display.
            if (AutomationScriptDriver != null && AutomationScriptDriver.IsExecutingCommand)
            {
                object result = AutomationScriptDriver.DoDialog(dialogSender);
                if (result != null)
                {
                    return result;
                }
            }

            if (dialogSender != null)
            {
                return dialogSender.ShowModal();
            }
            // A sender that is not an IDialogPrompt yields null, unless automation already
            // supplied an answer.
            return null;
        }

        public Intuit.Dalvevik.Wte.UseCase.DisplayTaxReturnMode TaxReturnDisplayMode  //Viewing type
        {
            get
            {
                return myTaxReturnDisplayMode;
            }
            set
            {
                // No change notification is raised, unlike the other settable properties, so
                // bindings do not see a new value set here.
                myTaxReturnDisplayMode = value;
            }
        }

        /// <summary>
        /// Content shown in the main area; the setter notifies bindings under the name
        /// "MainContent".
        /// </summary>
        object myMainContent;
        public Object MainContent
        {
            get
            {
                return myMainContent;
            }
            set
            {
                myMainContent = value;
                OnPropertyChanged("MainContent");
            }
        }

        public Thickness MainMargin
        {
            get
            {
                return myMainMargin;
            }
            set
            {
                myMainMargin = value;
                OnPropertyChanged("MainMargin");
            }
        }

        public bool HasActiveTaxReturn
        {
            get
            {
                // Tests for null first and then asks the tax return view model; the file new, open
                // and close handlers use this to judge success.
                return myTaxReturnViewModel != null && myTaxReturnViewModel.HasActiveReturn;
            }
        }        
    }
}
