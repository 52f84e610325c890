/*
 * Drives the forms view of the main window and the commands of its menus. Initialize must run
 * first: it builds WinForms panels wrapped in PanelWorkspaceProxy workspaces, creates the
 * FormsUseCaseController most members call into, and re-assigns that controller's flags through
 * the bound properties so listeners are notified. Show gives the open-forms panel to the main
 * view, swaps a new DockPanel in as main content, starts the controller on both and makes it the
 * current command controller; Hide stops it, and myShown pairs each Show with one Hide. Each
 * command is a lazily built RelayCommand, mostly enabled only with an active return or an active
 * form.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Forms;
using SoldaRix;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;
using Commands = Intuit.Dalvevik.Map.Mediator.Commands;

namespace TurboTax.ViewModel
{
    /// <summary>
    /// ViewModel controlling the Forms Center
    /// </summary>
    public class FormsViewModel : ViewModelBase
    {

        /// <summary>
        /// Main window view that receives the open-forms panel in its form-list area; while it is
        /// null, Show does nothing.
        /// </summary>
        private IMainView myMainView;
        /// <summary>
        /// Shared main view model: it holds the main content and margin, the active-return flag,
        /// the display mode and the command controller that the per-form commands are routed
        /// through.
        /// </summary>
        private IMainViewModel myMainViewModel;
        /// <summary>
        /// Controller that does the forms work; created in Initialize and dereferenced without null
        /// checks by the commands and the checked-state properties, so those require Initialize to
        /// have run.
        /// </summary>
        private FormsUseCaseController myFormsController;

        /// <summary>
        /// Workspace wrapping myFormsPanel, built in Initialize alongside the open-forms workspace.
        /// </summary>
        private IWorkspace myFormsWorkspace;
        /// <summary>
        /// Workspace wrapping myOpenFormsPanel; Show passes it to StartOpenForms so the controller
        /// fills the panel that the main view displays in its list area.
        /// </summary>
        private IWorkspace myOpenFormsWorkspace;

        /// <summary>
        /// WinForms panel hosted in the WPF window; it auto-scrolls and fills its parent.
        /// </summary>
        private System.Windows.Forms.Panel myFormsPanel; //For All Forms
        /// <summary>
        /// Panel holding the open-forms list; SetFormListContent attaches it both in Show and when
        /// the list is toggled back on.
        /// </summary>
        private System.Windows.Forms.Panel myOpenFormsPanel; //For Open Forms

        /// <summary>
        /// True between a Show that took effect and the next Hide; it keeps Show from restarting
        /// the controller and Hide from stopping it twice.
        /// </summary>
        private bool myShown = false;

        /// <summary>
        /// Text bound to the delete menu item; CanExecuteFormsRemove rewrites it each time the
        /// check runs with an active form.
        /// </summary>
        private string myFormsRemoveName;
        /// <summary>
        /// Starts collapsed, so the forms menu stays hidden until Show.
        /// </summary>
        private Visibility myFormsMenuVisibility = Visibility.Collapsed;

        /// <summary>
        /// Must be called before Show, the commands or the checked-state properties, since all of
        /// them dereference the fields set here. Both panels auto-scroll and dock to fill their
        /// host.
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            this.myMainView = mainView;
            this.myMainViewModel = mainViewModel;
            myFormsPanel = new System.Windows.Forms.Panel();
            myFormsPanel.AutoScroll = true;
            myFormsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            myFormsWorkspace = new PanelWorkspaceProxy(myFormsPanel);

            myOpenFormsPanel = new System.Windows.Forms.Panel();
            myOpenFormsPanel.AutoScroll = true;
            myOpenFormsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            myOpenFormsWorkspace = new PanelWorkspaceProxy(myOpenFormsPanel);

            myFormsController = new FormsUseCaseController();
            // Assigning each controller flag back through its own property changes no value, but
            // it raises PropertyChanged so bound menu checks pick up the controller's settings.
            // The tooltip property also publishes SetInterviewToolTipInfo, so other listeners
            // start with the same setting.
            WpfFormsWindowCheckedState = myFormsController.ShowMfcForms;
            WpfFormsToolTipsCheckedState = myFormsController.ShowAddressToolTips;

        }

        /// <summary>
        /// Write-only switch that turns dock dragging on or off in the controller; setting it
        /// before Initialize throws because myFormsController is still null.
        /// </summary>
        public Boolean IsDebugMode
        {
            set
            {
                myFormsController.IsDockDragEnabled = value;
            }
        }


        /// <summary>
        /// Show the Forms Center
        /// </summary>
        public void Show()
        {
            
            #region Debug LOgging
            // Trace text is formatted only when tracing is enabled, so String.Format is skipped
            // otherwise.
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(String.Format("myMainView = {0}; Show function; FormsViewModel",
                    myMainView == null ? "null" : myMainView.ToString()));

            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(String.Format("myShown = {0}; Show function; FormsViewModel",
                    myShown.ToString()));
            #endregion Debug Logging

            // Does nothing when no main view has been supplied or when the view is already shown,
            // so a repeated Show neither republishes the stop command nor restarts the controller.
            if (myMainView != null && myShown == false)
            {
                // Set before the calls below, so any Show reached from them returns at once.
                myShown = true;

                // Publishes the LiveCommunityStop command with empty arguments before the forms
                // view takes over the main content area.
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.LiveCommunityStop", this, EventArgs.Empty);

                // Reattach to list
                myMainView.SetFormListContent(this.myOpenFormsPanel);

                // Create a dock content area to add to the content panel
                // Replace it and start up the forms work flow
                System.Windows.Controls.DockPanel dockPanel = new System.Windows.Controls.DockPanel();
                // Left margin of 5 and zero elsewhere, giving the forms area a small gap on its
                // left side.
                myMainViewModel.MainMargin = new Thickness(5, 0, 0, 0);

                // The DockPanel becomes main content before the controller is started on it, so
                // what the controller adds lands in the visible area.
                myMainViewModel.MainContent = dockPanel;

                // Starts the controller with the open-forms workspace for the list and the new
                // DockPanel for the form display.
                myFormsController.StartOpenForms(myOpenFormsWorkspace, dockPanel);
                // QuickZoom, LinkField, SelectLine, GuideMe and the error navigation commands call
                // CanExecute and Execute on this current controller rather than on
                // myFormsController directly, so they follow whatever is installed here.
                myMainViewModel.ActiveCommandController.CurrentController = myFormsController;
                // Raises PropertyChanged so the bound forms menu appears.
                FormsMenuVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hide the Forms Center
        /// </summary>
        public void Hide()
        {
            // Acts only after a Show that took effect; clearing myShown lets the next Show start
            // the forms view again.
            if (myShown)
            {
                myShown = false;

                // Ends the open-forms session that StartOpenForms began in Show.
                myFormsController.StopOpenForms();

                FormsMenuVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stops the controller without touching myShown or the menu visibility, so after this call
        /// Show still returns early until Hide runs. Unlike most members, it does nothing if called
        /// before Initialize.
        /// </summary>
        public void StopOpenForms()
        {
            if (myFormsController != null)
            {
                myFormsController.StopOpenForms();
            }
        }

        /// <summary>
        /// An active form exists when the controller reports a non-null, non-empty ActiveFormName;
        /// most per-form commands check this before asking the current controller.
        /// </summary>
        private bool ActiveFormExists()
        {
            string activeFormName = myFormsController.ActiveFormName;
            return (!String.IsNullOrEmpty(activeFormName));
        }

        /// <summary>
        /// Asks the controller to show a form, passing this view model as sender, a default
        /// FormsDisplayEventArgs and null as the third argument.
        /// </summary>
        public void ShowPrimaryForm()
        {
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            myFormsController.ShowForm(this, args, null);
        }

        /// <summary>
        /// Passes the controller's SupportsSearch flag straight through.
        /// </summary>
        public bool SupportsSearch()
        {
            return myFormsController.SupportsSearch;
        }

        #region public bindings

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged; the same holds
        /// for the other bound properties below.
        /// </summary>
        public Visibility FormsMenuVisibility
        {
            get { return myFormsMenuVisibility; }
            set
            {
                myFormsMenuVisibility = value;
                OnPropertyChanged("FormsMenuVisibility");
            }
        }

        public String FormsRemoveName
        {
            get { return myFormsRemoveName; }
            set
            {
                myFormsRemoveName = value;
                OnPropertyChanged("FormsRemoveName");
            }
        }

        /// <summary>
        /// Starts true, so the open-forms list is shown by default; ExecuteShowListForms reads this
        /// value to decide whether to attach or detach the panel.
        /// </summary>
        bool myShowListFormsCheckedState = true;
        public bool ShowListFormsCheckedState
        {
            get { return myShowListFormsCheckedState; }
            set
            {
                myShowListFormsCheckedState = value;
                OnPropertyChanged("ShowListFormsCheckedState");
            }
        }

        /// <summary>
        /// Starts true; ExecuteShowSmartWorksheets copies it into the controller's
        /// ShowCollapsibleWorksheets.
        /// </summary>
        bool mySmartWorksheetsCheckedState = true;
        public bool SmartWorksheetsCheckedState
        {
            get { return mySmartWorksheetsCheckedState; }
            set
            {
                mySmartWorksheetsCheckedState = value;
                OnPropertyChanged("SmartWorksheetsCheckedState");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Like every command field here, it stays null until its property is first read; later
        /// reads return the same RelayCommand instance.
        /// </summary>
        RelayCommand myFormsCommand;
        public ICommand FormsCommand
        {
            get
            {
                if (myFormsCommand == null)
                {
                    myFormsCommand = new RelayCommand(
                        () => ExecuteForms(),
                        () => CanExecuteForms);
                }
                return myFormsCommand;
            }
        }

        /// <summary>
        /// Traces each time the check runs, without testing IsTraceEnabled; the command is enabled
        /// whenever a tax return is active.
        /// </summary>
        private bool CanExecuteForms
        {
            get
            {
                Logger.Instance().Trace("FormsViewModel: CanExecuteForms");
                return myMainViewModel.HasActiveTaxReturn;
            }
        }

        /// <summary>
        /// Picks one of three paths by entitlement: trial, EasyStart edition or fully entitled.
        /// Only the entitled path and a trial whose purchase dialog returns Entitled switch to
        /// Forms mode.
        /// </summary>
        private void ExecuteForms()
        {

            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace("FormsViewModel - ExecuteForms");

            if (EntitlementService.Instance.IsTrial())
            {

                if (Logger.Instance().IsTraceEnabled())
                    Logger.Instance().Trace("FormsViewModel - ExecuteForms: IsTrial()");

                // The view menu is set back to Interview before the purchase dialog, so if the
                // response is not entitled the method ends with the menu showing interview mode.
                UseCaseMeditor.CommandMediator.Publish
                                    ("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));

                EntitlementResponse response = EntitlementPresenter.InvokePurchaseDialog(new TrialItem());
                // An entitled response switches straight to Forms mode; any other response falls
                // through and the method ends with no mode switch.
                if (response.Entitled)
                {
                    //The response is entitled, so show forms
                    UseCaseMeditor.CommandMediator.Publish
                                        ("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                                        new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));
                    return;
                }
            }
            else if (EntitlementService.Instance.EntitledEdition == EntitlementService.EditionEasyStart)
            {

                // The EasyStart edition does not switch to forms: the menu is returned to
                // Interview and the user is sent to the easy step EP_UPGRADE_INTERVIEW.xml, tagged
                // FormsUpgrade.
                if (Logger.Instance().IsTraceEnabled())
                    Logger.Instance().Trace("FormsViewModel - ExecuteForms: EasyStart Edition");

                //need to change active mode
                UseCaseMeditor.CommandMediator.Publish
                                    ("Intuit.Dalvevik.Wte.UseCase.Commands.UpdateViewMenu", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));

                //Show Easy Start dialog
                UseCaseMeditor.CommandMediator.Publish
                    ("Intuit.Dalvevik.Wte.UseCase.Commands.JumpToEasyStep", this, new EasyStepEventArgs("easystep\\EP_UPGRADE_INTERVIEW.xml", "FormsUpgrade"));

            }
            else
            {
                //Entitled, so show forms
                UseCaseMeditor.CommandMediator.Publish
                                    ("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                                    new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));
            }
        }

        RelayCommand myQuickZoomCommand;
        public ICommand QuickZoomCommand
        {
            get
            {
                if (myQuickZoomCommand == null)
                {
                    myQuickZoomCommand = new RelayCommand(
                        () => ExecuteQuickZoom(),
                        () => CanExecuteQuickZoom);
                }
                return myQuickZoomCommand;
            }
        }

        private bool CanExecuteQuickZoom
        {
            get
            {
                // Enable if a form is selected and the controller for that form 
                // can execute the QuickZoom command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.FormsQuickZoom, null);
            }
        }

        /// <summary>
        /// Any result returned by Execute is not used here.
        /// </summary>
        private void ExecuteQuickZoom()
        {
            // Execute the TaxDataView quick zoom on the active formscontroller
            myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.FormsQuickZoom, null);
        }

        RelayCommand myFormsRemoveCommand;
        public ICommand FormsRemoveCommand
        {
            get
            {
                if (myFormsRemoveCommand == null)
                {
                    myFormsRemoveCommand = new RelayCommand(
                        () => ExecuteFormsRemove(),
                        () => CanExecuteFormsRemove);
                }
                return myFormsRemoveCommand;
            }
        }

        /// <summary>
        /// The enable check has a side effect: with an active form it rewrites FormsRemoveName, so
        /// an active form named "Schedule A" yields "Delete Schedule A". With no active form, the
        /// old text is left in place and the command is disabled.
        /// </summary>
        private bool CanExecuteFormsRemove
        {
            get
            {
                if (ActiveFormExists())
                {
                    FormsRemoveName = "Delete " + myFormsController.ActiveFormName;
                }
                return ActiveFormExists();
            }
        }

        /// <summary>
        /// Removes the controller's active form.
        /// </summary>
        private void ExecuteFormsRemove()
        {
            myFormsController.RemoveForm();
        }

        RelayCommand myLinkFieldCommand;
        public ICommand LinkFieldCommand
        {
            get
            {
                if (myLinkFieldCommand == null)
                {
                    myLinkFieldCommand = new RelayCommand(
                        () => ExecuteLinkField(),
                        () => CanExecuteLinkField);
                }
                return myLinkFieldCommand;
            }
        }

        private bool CanExecuteLinkField
        {
            get
            {
                // Enable if a form is selected and the controller for that form 
                // can execute the LinkField command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.FormsLink, null);
            }
        }

        private void ExecuteLinkField()
        {
            // Execute the TaxDataView LinkField on the active formscontroller
            myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.FormsLink, null);
        }


        RelayCommand mySelectLineCommand;
        public ICommand SelectLineCommand
        {
            get
            {
                if (mySelectLineCommand == null)
                {
                    mySelectLineCommand = new RelayCommand(
                        () => ExecuteSelectLine(),
                        () => CanExecuteSelectLine);
                }
                return mySelectLineCommand;
            }
        }

        private bool CanExecuteSelectLine
        {
            get
            {
                // Enable if a form is selected and the controller for that form 
                // can execute the SelectLine command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.FormsSelectLine, null);

            }
        }

        private void ExecuteSelectLine()
        {
            // Execute the TaxDataView SelectLine on the active formscontroller
            myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.FormsSelectLine, null);
        }

        RelayCommand myGuideMeCommand;
        public ICommand GuideMeCommand
        {
            get
            {
                if (myGuideMeCommand == null)
                {
                    myGuideMeCommand = new RelayCommand(
                        () => ExecuteGuideMe(),
                        () => CanExecuteGuideMe);
                }
                return myGuideMeCommand;
            }
        }

        private bool CanExecuteGuideMe
        {
            get
            {
                // Enable if a form is selected and the controller for that form 
                // can execute the GuideMe command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.EasyStepGuideMe, null);
            }
        }

        /// <summary>
        /// Switches the application to Interview mode only when the current controller reports that
        /// GuideMe executed; a false result leaves the mode unchanged.
        /// </summary>
        private void ExecuteGuideMe()
        {
            // Execute the EasyStep GuideMe on the active formscontroller
            if (myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.EasyStepGuideMe, null))
            {
                //need to change active mode
                UseCaseMeditor.CommandMediator.Publish
                                    ("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                                    new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
            }

        }


        RelayCommand myFormErrorsCommand;
        public ICommand FormErrorsCommand
        {
            get
            {
                if (myFormErrorsCommand == null)
                {
                    myFormErrorsCommand = new RelayCommand(
                        () => ExecuteFormErrors(),
                        () => CanExecuteFormErrors);
                }
                return myFormErrorsCommand;
            }
        }

        private bool CanExecuteFormErrors
        {
            get
            {
                // Enable if a form is selected
                return ActiveFormExists();
            }
        }

        /// <summary>
        /// Checks again for an active form when the command runs, so invoking it after the form has
        /// gone does nothing.
        /// </summary>
        private void ExecuteFormErrors()
        {
            // Execute the FormsController Form Errors
            if (ActiveFormExists())
            {
                myFormsController.ShowFormErrors();

            }
        }

        /// <summary>
        /// Next and previous error navigation both go to the current command controller and differ
        /// only in the command id, FormsNextError or FormsPreviousError.
        /// </summary>
        RelayCommand myFindNextErrorCommand;
        public ICommand FindNextErrorCommand
        {
            get
            {
                if (myFindNextErrorCommand == null)
                {
                    myFindNextErrorCommand = new RelayCommand(
                        () => ExecuteFindNextError(),
                        () => CanExecuteFindNextError);
                }
                return myFindNextErrorCommand;
            }
        }

        private bool CanExecuteFindNextError
        {
            get
            {
                // Enable if a form is selected and the controller for that form 
                // can execute the FindNextError command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.FormsNextError, null);
            }
                
        }

        private void ExecuteFindNextError()
        {
            // Execute the FindNextError on the active formscontroller
            myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.FormsNextError, null);
        }

        RelayCommand myFindPreviousErrorCommand;
        public ICommand FindPreviousErrorCommand
        {
            get
            {
                if (myFindPreviousErrorCommand == null)
                {
                    myFindPreviousErrorCommand = new RelayCommand(
                        () => ExecuteFindPreviousError(),
                        () => CanExecuteFindPreviousError);
                }
                return myFindPreviousErrorCommand;
            }
        }

        private bool CanExecuteFindPreviousError
        {
            get
            {
                // Enable if a form is selected and the  controller for that form 
                // can execute the FindPreviousError command
                return ActiveFormExists() && myMainViewModel.ActiveCommandController.CurrentController.CanExecute(Commands.FormsPreviousError, null);

            }
        }

        private void ExecuteFindPreviousError()
        {
            // Execute the TaxDataView FindPreviousError on the active formscontroller
            myMainViewModel.ActiveCommandController.CurrentController.Execute(Commands.FormsPreviousError, null);
        }

        #region AddFormCommand

        RelayCommand myAddFormCommand;
        public ICommand AddFormCommand
        {
            get
            {
                if (myAddFormCommand == null)
                {
                    myAddFormCommand = new RelayCommand(
                        () => ExecuteAddForm(),
                        () => CanExecuteAddForm);
                }
                return myAddFormCommand;
            }
        }

        /// <summary>
        /// Adding a form needs only an active return, not an active form.
        /// </summary>
        private bool CanExecuteAddForm
        {
            get
            {
                return myMainViewModel.HasActiveTaxReturn;
            }
        }

        private void ExecuteAddForm()
        {
            // Opens the controller's add-form dialog.
            myFormsController.ShowAddFormDialog();
        }

        #endregion

        #region ShowListFormsCommand

        RelayCommand myShowListFormsCommand;
        public ICommand ShowListFormsCommand
        {
            get
            {
                if (myShowListFormsCommand == null)
                {
                    myShowListFormsCommand = new RelayCommand(
                        () => ExecuteShowListForms(),
                        () => CanExecuteShowListForms);
                }
                return myShowListFormsCommand;
            }
        }

        private bool CanExecuteShowListForms
        {
            get
            {
                return myMainViewModel.HasActiveTaxReturn;
            }
        }

        /// <summary>
        /// Acts on ShowListFormsCheckedState rather than on a command parameter: true hands
        /// myOpenFormsPanel back to the main view, false passes null so the list area is emptied.
        /// The panel itself is kept, so turning the list on again restores the same one.
        /// </summary>
        private void ExecuteShowListForms()
        {
            if (ShowListFormsCheckedState == true)
            {
                myMainView.SetFormListContent(myOpenFormsPanel);
            }
            else
            {
                // Remove forms list from Panel
                myMainView.SetFormListContent(null);
            }
        }

        #endregion

        #region ShowSmartWorksheetsCommand

        RelayCommand myShowSmartWorksheetsCommand;
        public ICommand ShowSmartWorksheetsCommand
        {
            get
            {
                if (myShowSmartWorksheetsCommand == null)
                {
                    myShowSmartWorksheetsCommand = new RelayCommand(
                        () => ExecuteShowSmartWorksheets(),
                        () => CanExecuteShowSmartWorksheets);
                }
                return myShowSmartWorksheetsCommand;
            }
        }

        /// <summary>
        /// Enabled only while the display mode is Interview; other modes disable the command
        /// without consulting the controller.
        /// </summary>
        private bool CanExecuteShowSmartWorksheets
        {
            get
            {
                //Only available to full interview users
                if(myMainViewModel.TaxReturnDisplayMode == DisplayTaxReturnMode.Interview)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Copies the bound checked state into the controller; the command takes no parameter of
        /// its own.
        /// </summary>
        private void ExecuteShowSmartWorksheets()
        {
           
                myFormsController.ShowCollapsibleWorksheets = SmartWorksheetsCheckedState;
           
        }

        #endregion

        #region ShowHiddenFormsCommand

        /// <summary>
        /// Declared as ICommand because it holds the generic RelayCommand&lt;TaxReturnProject&gt;,
        /// whose parameter is the return whose forms are opened.
        /// </summary>
        ICommand myShowHiddenFormsCommand;
        public ICommand ShowHiddenFormsCommand
        {
            get
            {
                if (myShowHiddenFormsCommand == null)
                {
                    myShowHiddenFormsCommand = new RelayCommand<TaxReturnProject>(
                        (t) => ExecuteShowHiddenForms(t),
                        (t) => CanExecuteShowHiddenForms);
                }
                return myShowHiddenFormsCommand;
            }
        }

        private bool CanExecuteShowHiddenForms
        {
            get
            {
                return myMainViewModel.HasActiveTaxReturn;
            }
        }

        /// <summary>
        /// Switches to Forms mode first in every case; a null return stops there without opening
        /// any form.
        /// </summary>
        private void ExecuteShowHiddenForms(TaxReturnProject activeReturn)
        {
            Logger.Instance().Trace("Executing ShowHiddenForms");
            UseCaseMeditor.CommandMediator.Publish
                                ("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));

            if (activeReturn != null)
            {
                // Opens forms for the given return through the controller's OpenAnyForm, after the
                // mode switch above.
                myFormsController.OpenAnyForm(activeReturn);
            }
        }

        #endregion

        #region CalculatorCommand

        RelayCommand myCalculatorCommand;
        public ICommand CalculatorCommand
        {
            get
            {
                if (myCalculatorCommand == null)
                {
                    myCalculatorCommand = new RelayCommand(
                        () => ExecuteCalculator(),
                        () => CanExecuteCalculator);
                }
                return myCalculatorCommand;
            }
        }

        /// <summary>
        /// Always enabled, even with no active tax return.
        /// </summary>
        private bool CanExecuteCalculator
        {
            get
            {
                return true;
            }
        }

        private void ExecuteCalculator()
        {
            Logger.Instance().Trace("Executing Calculator");

            myFormsController.ShowCalculator();
        }

        #endregion

        #region TaxSummaryCommand

        RelayCommand myTaxSummaryCommand;
        public ICommand TaxSummaryCommand
        {
            get
            {
                if (myTaxSummaryCommand == null)
                {
                    myTaxSummaryCommand = new RelayCommand(
                        () => ExecuteTaxSummary(),
                        () => CanExecuteTaxSummary);
                }
                return myTaxSummaryCommand;
            }
        }

        /// <summary>
        /// Needs both an active return and the controller's SupportsTaxSummary; the return is
        /// checked first.
        /// </summary>
        private bool CanExecuteTaxSummary
        {
            get
            {
                //Only available to things with active return
                if (!myMainViewModel.HasActiveTaxReturn) return false;
                return myFormsController.SupportsTaxSummary;
            }
        }

        private void ExecuteTaxSummary()
        {
            Logger.Instance().Trace("Executing TaxSummary");

            // When the controller reports false, meaning it did not show the summary itself, the
            // view falls back to posting menu command ID_VIEW_TAXSUMMARY_2 through the application
            // manager.
            if (!myFormsController.ShowTaxSummary(true))
            {
                AppManager.Instance().PostCommandMessage((uint)MenuIdConstants.ID_VIEW_TAXSUMMARY_2);
                Logger.Instance().Trace("taxSummaryToolStripMenuItem_Click Posted Command Message");
            }
        }
        #endregion

        #region TaxHistoryCommand

        RelayCommand myTaxHistoryCommand;
        public ICommand TaxHistoryCommand
        {
            get
            {
                if (myTaxHistoryCommand == null)
                {
                    myTaxHistoryCommand = new RelayCommand(
                        () => ExecuteTaxHistory(),
                        () => CanExecuteTaxHistory);
                }
                return myTaxHistoryCommand;
            }
        }

        private bool CanExecuteTaxHistory
        {
            get
            {
                //Only available to things with active return
                if (!myMainViewModel.HasActiveTaxReturn) return false;
                return myFormsController.SupportsTaxHistory;
            }
        }

        private void ExecuteTaxHistory()
        {
            Logger.Instance().Trace("Executing TaxHistory");
            // Uses the same fallback as the tax summary: a false result posts ID_VIEW_HISTORY_2
            // instead.
            if (!myFormsController.ShowTaxHistory(true, null))
            {
                AppManager.Instance().PostCommandMessage((uint)MenuIdConstants.ID_VIEW_HISTORY_2);
                Logger.Instance().Trace("taxHistoryToolStripMenuItem_Click Posted Command Message");
            }
        }
        #endregion

        #region TaxDataCommand
        RelayCommand myTaxDataCommand;
        public ICommand TaxDataCommand
        {
            get
            {
                if (myTaxDataCommand == null)
                {
                    myTaxDataCommand = new RelayCommand(
                        () => ExecuteTaxData(),
                        () => CanExecuteTaxData);
                }
                return myTaxDataCommand;
            }
        }

        /// <summary>
        /// The EasyStart edition disables this even with an active return; other editions need an
        /// active return.
        /// </summary>
        private bool CanExecuteTaxData
        {
            get
            {
                if (EntitlementService.Instance.EntitledEdition == EntitlementService.EditionEasyStart)
                {
                    return false;
                }
                return myMainViewModel.HasActiveTaxReturn;
            }
        }

        private void ExecuteTaxData()
        {
            Logger.Instance().Trace("Executing TaxData");
            // Asks the controller to show its tax data view.
            this.myFormsController.ShowMyTaxDataView();
        }

        #endregion

        /// <summary>
        /// Has no backing field: reads and writes go straight to the controller's ShowMfcForms, and
        /// each set notifies bindings.
        /// </summary>
        public bool WpfFormsWindowCheckedState
        {
            get { return myFormsController.ShowMfcForms; }
            set
            {
                myFormsController.ShowMfcForms = value; 
                OnPropertyChanged("WpfFormsWindowCheckedState");
            }
        }

        /// <summary>
        /// Also backed by the controller. Each set publishes SetInterviewToolTipInfo with the new
        /// value so other listeners follow the same tooltip setting, then notifies bindings.
        /// </summary>
        public bool WpfFormsToolTipsCheckedState
        {
            get { return myFormsController.ShowAddressToolTips; }
            set
            {
                myFormsController.ShowAddressToolTips = value;
                //Pub that to others
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SetInterviewToolTipInfo", this, new BoolEventArgs(value));

                OnPropertyChanged("WpfFormsToolTipsCheckedState");
            }
        }




        #region FillAllFieldsCommand

        RelayCommand myFillAllFields;
        public ICommand FillAllFieldsCommand
        {
            get
            {
                if (myFillAllFields == null)
                {
                    myFillAllFields = new RelayCommand(
                        () => ExecuteFillAllFields(),
                        () => CanExecuteFillAllFields);
                }
                return myFillAllFields;
            }
        }

        /// <summary>
        /// Enabled only in Interview display mode and only when the controller's
        /// EnableDebugMenuFill allows it.
        /// </summary>
        private bool CanExecuteFillAllFields
        {
            get
            {
                //Only available to full interview mode
                if (myMainViewModel.TaxReturnDisplayMode != DisplayTaxReturnMode.Interview)
                {
                    return false;
                }
                return myFormsController.EnableDebugMenuFill();
            }
        }

        private void ExecuteFillAllFields()
        {
            Logger.Instance().Trace("Executing Fill All Fields");
            // Has the controller fill all fields through its debug fill routine.
            myFormsController.DebugMenuFillAll();
        }

        #endregion

        #endregion

    }
}
