#region Namespaces

//.Net Namespaces

//External Assemblies or Namespaces

//Internal Namespaces
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.UseCase;

#endregion

namespace TurboTax.ViewModel
{
    /// <summary>
    /// Mirrors the active tax return display mode as three menu checks, and publishes mode switches
    /// when the toggle command runs. For a Forms switch, it first checks the user's entitlement.
    /// </summary>
    public class ViewMenuViewModel : ViewModelBase
    {
        
        private IMainView myMainView;
        /// <summary>
        /// Set by Initialize. ExecuteToggleView reads TaxReturnDisplayMode from it, so Initialize
        /// must run before ToggleViewCommand executes.
        /// </summary>
        private IMainViewModel myMainViewModel;

        #region Class Private Data

        private bool myInterviewViewCheckedState;
        private bool myFormsViewCheckedState;
        private bool mySplitViewCheckedState;
        private RelayCommand myToggleViewCommand;
        private RelayCommand myStepByStepViewCommand;
        private RelayCommand myFormsViewCommand;
        #endregion

        // Instantiate the ViewMenu ViewModel class

        public ViewMenuViewModel()
        {
            // Both commands go to the same handler. In this class, UpdateViewMenu therefore only
            // moves the checks; ExecuteToggleView publishes it to put the check back on Interview
            // without a switch.
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", SwitchModeHandler);
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", SwitchModeHandler);
        }

        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;
        }

        /// <summary>
        /// Arguments that are not SwitchActiveModeEventArgs are ignored. The result is null in
        /// every case.
        /// </summary>
        private object SwitchModeHandler(object sender, System.EventArgs args)
        {
            var action = args as SwitchActiveModeEventArgs;
            if (action == null)
            {
                return null;
            }

            // Exactly one check ends true when NewMode is Interview, Forms or Split; for any other
            // mode value all three end false.
            InterviewViewCheckedState = action.NewMode == SwitchActiveModeEventArgs.Mode.Interview;
            FormsViewCheckedState = action.NewMode == SwitchActiveModeEventArgs.Mode.Forms;
            SplitViewCheckedState = action.NewMode == SwitchActiveModeEventArgs.Mode.Split;
            return null;
        }

        #region Class Public Properties

        /// <summary>
        /// No equality guard: each handler call raises three PropertyChanged notifications, whether
        /// or not the values changed.
        /// </summary>
        public bool InterviewViewCheckedState
        {
            get
            {
                return myInterviewViewCheckedState;
            }
            set
            {
                myInterviewViewCheckedState = value;
                OnPropertyChanged("InterviewViewCheckedState");
            }
        }

        public bool FormsViewCheckedState
        {
            get
            {
                return myFormsViewCheckedState;
            }
            set
            {
                myFormsViewCheckedState = value;
                OnPropertyChanged("FormsViewCheckedState");
            }
        }

        public bool SplitViewCheckedState
        {
            get
            {
                return mySplitViewCheckedState;
            }
            set
            {
                mySplitViewCheckedState = value;
                OnPropertyChanged("SplitViewCheckedState");
            }
        }

        /// <summary>
        /// Created on first read and cached; it can always execute.
        /// </summary>
        public System.Windows.Input.ICommand ToggleViewCommand
        {
            get
            {
                if (myToggleViewCommand == null)
                {
                    myToggleViewCommand = new RelayCommand(
                                      () => this.ExecuteToggleView(),
                                      () => this.CanExecuteToggleView
                                      );
                }

                return myToggleViewCommand;
            }
        }

        #endregion
        
        /// <summary>
        /// Determines when command ToggleViewCommand is executed.
        /// </summary>
        private bool CanExecuteToggleView
        {
            
            get { return true; }
           
        }

        /// <summary>
        /// ToggleViewCommand is executed
        /// </summary>
        private void ExecuteToggleView()
        {
            Logger.Instance().Trace("ViewMenuViewModel - ExecuteToggleView");

            // The target is Interview when the current mode is Forms, and Forms for any other
            // mode. Example: from Interview or Split the target is Forms, so the entitlement
            // branches run; from Forms the switch to Interview is published directly.
            var newMode = myMainViewModel.TaxReturnDisplayMode == DisplayTaxReturnMode.Forms ? SwitchActiveModeEventArgs.Mode.Interview : SwitchActiveModeEventArgs.Mode.Forms;
            if (newMode == SwitchActiveModeEventArgs.Mode.Forms)
            {
                // For a trial, the check is reset to Interview before the purchase dialog opens.
                // SwitchActiveMode is published only if the response reports Entitled; otherwise
                // the view stays on Interview.
                if (EntitlementService.Instance.IsTrial())
                {
                    Logger.Instance().Trace("ViewMenuViewModel - ExecuteToggleView: IsTrial()");
                    // We give focus back to the IV control (this needs to be done before we display the Purchase dialog)...
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));

                    // ...and we invoke the Trial Purchase Dialog...
                    EntitlementResponse response = EntitlementPresenter.InvokePurchaseDialog(new TrialItem());

                    // ...which lets us know if the Trial was purchased or not.  If it was purchased, we go forward with the view switch...
                    if (response.Entitled)
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(newMode));
                }
                // We upsell the user while in the trial program, and have them buy the base edition upon trial expiration.
                // Otherwise they would only see the upgrade interview again, upon following through on their previous purchase of an easystart trial.
                else if (EntitlementService.Instance.EntitledEdition == EntitlementService.EditionEasyStart)      
                {
                    // The EasyStart edition never switches to Forms here. It resets the check to
                    // Interview and jumps to the upgrade interview step instead.
                    if (Logger.Instance().IsTraceEnabled())
                    {
                        Logger.Instance().Trace("ViewMenuViewModel - ExecuteToggleView: EasyStart Edition");
                    }

                    // We give focus back to the IV control...
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
                    // ...and then we jump to the upsell interview
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.JumpToEasyStep", this, new EasyStepEventArgs(@"easystep\EP_UPGRADE_INTERVIEW.xml", "FormsUpgrade"));
                }
                else
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(newMode));
            }
            else
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(newMode));
        }

        /// <summary>
        /// Built lazily like the other commands; running it only writes a trace line and does not
        /// change the mode.
        /// </summary>
        public System.Windows.Input.ICommand StepByStepViewCommand
        {
            get
            {
                if (myStepByStepViewCommand == null)
                {
                    myStepByStepViewCommand = new RelayCommand(
                                      () => this.ExecuteStepByStepView(),
                                      () => this.CanExecuteStepByStepView
                                      );
                }

                return myStepByStepViewCommand;
            }
        }



        /// <summary>
        /// Determines when command StepByStepViewCommand is executed.
        /// </summary>
        private bool CanExecuteStepByStepView
        {
            get { return true; }

        }

        /// <summary>
        /// StepByStepViewCommand is executed
        /// </summary>
        private void ExecuteStepByStepView()
        {
            Logger.Instance().Trace("Executing view: Step-By-Step");
        }

        /// <summary>
        /// Built lazily; running it only writes a trace line and publishes no mode switch, unlike
        /// ToggleViewCommand.
        /// </summary>
        public System.Windows.Input.ICommand FormsViewCommand
        {
            get
            {
                if (myFormsViewCommand == null)
                {
                    myFormsViewCommand = new RelayCommand(
                                      () => this.ExecuteFormsView(),
                                      () => this.CanExecuteFormsView
                                      );
                }

                return myFormsViewCommand;
            }
        }



        /// <summary>
        /// Determines when command FormsViewCommand is executed.
        /// </summary>
        private bool CanExecuteFormsView
        {
            get { return true; }

        }

        /// <summary>
        /// FormsViewCommand is executed
        /// </summary>
        private void ExecuteFormsView()
        {
            Logger.Instance().Trace("Executing view: Forms");
        }
    }
}
