/*
 * Exposes the help menu actions as lazily created commands and forwards each one to a controller.
 * Initialize must run first, because it stores the main view and view model and creates the
 * controllers that Show and every Execute method use. Most actions go to the help controller.
 * MoreAboutThisScreen instead goes through the main view model's current command controller, so
 * its target depends on which view last set that controller. The About command's can-execute check
 * also refreshes AboutTitle from configuration, and ShowWpfHelp reads and writes a stored
 * preference instead of a field.
 */
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.UseCase.Help;

namespace TurboTax.ViewModel
{
    public class HelpViewModel : ViewModelBase
    {
        private IMainView myMainView;
        /// <summary>
        /// Used only to reach ActiveCommandController when MoreAboutThisScreen runs, so Initialize
        /// must have set it before that command executes.
        /// </summary>
        private IMainViewModel myMainViewModel;

        /// <summary>
        /// Created in Initialize and used by Show and by every help action except
        /// MoreAboutThisScreen; if Initialize was skipped, those members throw
        /// NullReferenceException.
        /// </summary>
        private HelpUseCaseController myHelpController;
        private FeedbackUseCaseController myFeedbackController;


        /// <summary>
        /// Backing field for AboutTitle; it stays null until the About command's can-execute check
        /// runs for the first time.
        /// </summary>
        private string myAboutTitle;

        private RelayCommand myMoreAboutThisScreenCommand;
        private RelayCommand myIrsPublicationsCommand;
        private RelayCommand myTurboTaxTipsCommand;
        private RelayCommand myTroubleshootingCommand;
        private RelayCommand myServiceAndSupportCommand;
        private RelayCommand myLiveTaxAdviceCommand;
        private RelayCommand myFeedbackCommand;
        private RelayCommand myAboutCommand;

        /// <summary>
        /// Must be called before Show or any command executes. Calling it again replaces both
        /// controllers with new instances, and any state held by the old ones is dropped.
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;

            myHelpController = new HelpUseCaseController();
            myFeedbackController = new FeedbackUseCaseController();
        }

        public void Show()
        {
            // Starts the help controller with no parent workspace, so the controller created by
            // Initialize must already exist.
            myHelpController.Start( /* parentWorkspace */ null);
        }

        public string AboutTitle
        {
            get { return myAboutTitle; }
            set
            {
                myAboutTitle = value;
                // The field is assigned before the notification is raised, so a listener that
                // reads AboutTitle in its handler sees the new text.
                OnPropertyChanged("AboutTitle");
            }
        }

        #region MoreAboutThisScreen Command

        /// <summary>
        /// Returns an command that invokes MoreAboutThisScreen.
        /// </summary>
        public ICommand MoreAboutThisScreenCommand
        {
            get
            {
                // The command is created on first access and then cached, so every binding shares
                // one instance; each command property below follows the same pattern.
                if (myMoreAboutThisScreenCommand == null)
                {
                    myMoreAboutThisScreenCommand = new RelayCommand(
                        () => ExecuteMoreAboutThisScreen(),
                        () => CanExecuteMoreAboutThisScreen          
                    );
                }
                return myMoreAboutThisScreenCommand;
            }
        }

        private bool CanExecuteMoreAboutThisScreen
        {
            // Always true, so this view model never disables the command.
            get { return true; }
        }

        private void ExecuteMoreAboutThisScreen()
        {
            Logger.Instance().Trace("Executing MoreAboutThisScreen");
            // Dispatched by command name to whichever controller the main view model currently
            // holds as active, not to the help controller. It passes a null parameter, whereas the
            // interview view model passes its event args to the same command name.
            myMainViewModel.ActiveCommandController.CurrentController.Execute("Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen", null);
        }

        #endregion MoreAboutThisScreen Command

        #region IrsPublications Command

        /// <summary>
        /// Returns an command that invokes IrsPublications.
        /// </summary>
        public ICommand IrsPublicationsCommand
        {
            get
            {
                if (myIrsPublicationsCommand == null)
                {
                    myIrsPublicationsCommand = new RelayCommand(
                        () => ExecuteIrsPublications(),
                        () => CanExecuteIrsPublications
                        );
                }
                return myIrsPublicationsCommand;
            }
        }

        private bool CanExecuteIrsPublications
        {
            get { return true; }
        }

        private void ExecuteIrsPublications()
        {
            Logger.Instance().Trace("Executing IrsPublications");
            // Like the other help actions here, this logs a trace entry and then hands off
            // directly to one help controller method.
            myHelpController.GoToIrsPublications();
        }

        #endregion IrsPublications Command

        #region TurboTaxTips Command

        /// <summary>
        /// Returns an command that invokes TurboTaxTips.
        /// </summary>
        public ICommand TurboTaxTipsCommand
        {
            get
            {
                if (myTurboTaxTipsCommand == null)
                {
                    myTurboTaxTipsCommand = new RelayCommand(
                        () => ExecuteTurboTaxTips(),
                        () => CanExecuteTurboTaxTips
                        );
                }
                return myTurboTaxTipsCommand;
            }
        }

        private bool CanExecuteTurboTaxTips
        {
            get { return true; }
        }

        private void ExecuteTurboTaxTips()
        {
            Logger.Instance().Trace("Executing TurboTaxTips");
            myHelpController.GoToTurbotaxTips();
        }

        #endregion TurboTaxTips Command

        #region Troubleshooting Command

        /// <summary>
        /// Returns an command that invokes Troubleshooting.
        /// </summary>
        public ICommand TroubleshootingCommand
        {
            get
            {
                if (myTroubleshootingCommand == null)
                {
                    myTroubleshootingCommand = new RelayCommand(
                        () => ExecuteTroubleshooting(),
                        () => CanExecuteTroubleshooting
                        );
                }
                return myTroubleshootingCommand;
            }
        }

        private bool CanExecuteTroubleshooting
        {
            get { return true; }
        }

        private void ExecuteTroubleshooting()
        {
            Logger.Instance().Trace("Executing Troubleshooting");
            myHelpController.GoToTroubleshooting();
        }

        #endregion Troubleshooting Command

        #region ServiceAndSupport Command

        /// <summary>
        /// Returns an command that invokes ServiceAndSupport.
        /// </summary>
        public ICommand ServiceAndSupportCommand
        {
            get
            {
                if (myServiceAndSupportCommand == null)
                {
                    myServiceAndSupportCommand = new RelayCommand(
                        () => ExecuteServiceAndSupport(),
                        () => CanExecuteServiceAndSupport
                        );
                }
                return myServiceAndSupportCommand;
            }
        }

        private bool CanExecuteServiceAndSupport
        {
            get { return true; }
        }

        private void ExecuteServiceAndSupport()
        {
            Logger.Instance().Trace("Executing ServiceAndSupport");
            // The help destination is chosen by the string key passed to GoToURL; LiveTaxAdvice
            // calls the same method with a different key.
            myHelpController.GoToURL("TurboTax Support");
        }

        #endregion ServiceAndSupport Command

        #region LiveTaxAdvice Command

        /// <summary>
        /// Returns an command that invokes LiveTaxAdvice.
        /// </summary>
        public ICommand LiveTaxAdviceCommand
        {
            get
            {
                if (myLiveTaxAdviceCommand == null)
                {
                    myLiveTaxAdviceCommand = new RelayCommand(
                        () => ExecuteLiveTaxAdvice(),
                        () => CanExecuteLiveTaxAdvice
                        );
                }
                return myLiveTaxAdviceCommand;
            }
        }

        private bool CanExecuteLiveTaxAdvice
        {
            get { return true; }
        }

        private void ExecuteLiveTaxAdvice()
        {
            Logger.Instance().Trace("Executing LiveTaxAdvice");
            myHelpController.GoToURL("Ask a Tax Expert");
        }

        #endregion LiveTaxAdvice Command

        #region Feedback Command

        /// <summary>
        /// Returns an command that invokes Feedback.
        /// </summary>
        public ICommand FeedbackCommand
        {
            get
            {
                if (myFeedbackCommand == null)
                {
                    myFeedbackCommand = new RelayCommand(
                        () => ExecuteFeedback(),
                        () => CanExecuteFeedback
                        );
                }
                return myFeedbackCommand;
            }
        }

        private bool CanExecuteFeedback
        {
            get { return true; }
        }

        private void ExecuteFeedback()
        {
            Logger.Instance().Trace("Executing Feedback");
            // Feedback goes through the help controller's feedback method, not through the
            // feedback controller created in Initialize.
            myHelpController.GoToFeedbackLoop();
        }

        #endregion Feedback Command

        #region About Command

        /// <summary>
        /// Returns an command that invokes About.
        /// </summary>
        public ICommand AboutCommand
        {
            get
            {
                if (myAboutCommand == null)
                {
                    myAboutCommand = new RelayCommand(
                        () => ExecuteAbout(),
                        () => CanExecuteAbout
                        );
                }
                return myAboutCommand;
            }
        }

        private bool CanExecuteAbout
        {
            // This getter has a side effect. Each time the command system asks whether About can
            // run, it reads the title attribute from the product resources configuration and
            // rewrites AboutTitle as "About " followed by that title, which raises a change
            // notification. AboutTitle is therefore only current after this check has run at least
            // once.
            get
            {
                //Update Caption
                string productName = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                    "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@title", string.Empty);
                this.AboutTitle = "About " + productName;
                return true;
            }
        }

        private void ExecuteAbout()
        {
            Logger.Instance().Trace("Executing About");
            // Opens the about dialog through the help controller.
            myHelpController.InvokeAboutDialog();
        }

        #endregion About Command

        public bool ShowWpfHelp
        {
            // Reads the stored preference on every access and returns false when it is absent; no
            // backing field holds the value.
            get { return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, "Intuit.Dalvevik.Wte.UseCase.Help.ShowWpfHelp", false); }
            set
            {
                bool oldValue = this.ShowWpfHelp;
                // Writes to configuration only when the new value differs from the stored one, so
                // repeated assignments of the same value cause no write.
                if (oldValue != value)
                {
                    ConfigManager.SetBoolean(ConfigConst.WntaPreferences, "Intuit.Dalvevik.Wte.UseCase.Help.ShowWpfHelp", value);
                }
            }
        }
    }
}
