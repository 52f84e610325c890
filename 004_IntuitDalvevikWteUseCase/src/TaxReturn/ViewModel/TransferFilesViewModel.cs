/*
 * Backs the tax-info transfer pane. The constructor loads the upgrade prices and the list of
 * transferable returns, then shows either the files pane or the no-files pane. The view sends
 * action names as strings through ActionCommand, and ExecuteAction turns each name into a step. A
 * step can end the interview step with HomePage or Done, browse for a file, transfer the row
 * picked in the grid, or, in the YearOverYear edition, open an upgrade pane first. TransferContent
 * holds the pane on screen and is replaced with a new WPF user control at each step.
 * myTransferUpgradeEntryPoint records which action opened the upgrade pane, so Back and success on
 * that pane can return to the right place. After a transfer succeeds, the progress control calls
 * TransferProgressCompleted, which picks the report pane.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;

using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel;
using System.Windows;
using Intuit.Dalvevik.Wte.UseCase.Startup;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF;
using System.IO;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.ViewModel
{
    public class TransferFilesViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor, where it supplies the transferable returns. The calculation
        /// and report calls in TransferProgressCompleted use the TaxReturnPresenter type directly,
        /// not this instance.
        /// </summary>
        TaxReturnPresenter myTaxReturnPresenter;
        private string myTitle = "Transferring Your 2008 Tax Info To Your 2009 Tax Return";
        private object myTransferContent;
        /// <summary>
        /// Holds the action that opened the upgrade pane, either "TransferNoFilesContinue" or
        /// "TransferFilesTransferReturn". TransferUpgradeSuccessful and TransferBackFromUpgrade
        /// compare against these two values and do nothing for any other value.
        /// </summary>
        private string myTransferUpgradeEntryPoint;
        /// <summary>
        /// This field and the next start as false. They are kept opposite only once one of the two
        /// selection setters has run.
        /// </summary>
        private bool myTransferNoFilesYesSelection;
        private bool myTransferNoFilesNoSelection;
        private TaxReturnFilterInfo  myUserSelectedTransferFileFromGridView;
        private IList<ReturnInfo>    myReturnInfo;
        private TransferReportData   myReportData;
        private string               myTransferReportDataBodyText;

        //Vars for Upgrade to Basic pane
        string myUpgradeToBasicPrice;
        string myListPrice;


        #region UseCaseController implementation
        /// <summary>
        /// In design mode every service call is skipped, so a designer can create the view model.
        /// </summary>
        public TransferFilesViewModel() : base()
        {
            if (!IsInDesignMode)
            {
                SetPrices();
                myTaxReturnPresenter = new TaxReturnPresenter();
                ConfigManager.GetConfiguration(ConfigConst.ProductAttributes);
                myReturnInfo = myTaxReturnPresenter.TransferableReturns;
                // A count of 0 shows the no-files pane, and any positive count shows the grid of
                // returns to pick from.
                if (myReturnInfo.Count > 0)
                {
                    this.ShowTransferFilesUserControl();
                }
                else
                {
                    this.ShowTransferNoFilesUserControl();
                }
            }
        }
        #endregion

        #region Control Properties

        /// <summary>
        /// The view binds to this pane. Each Show method assigns a new control here, and the change
        /// notification makes the view swap panes.
        /// </summary>
        public object  TransferContent
        {
            get { return myTransferContent; }
            set
            {
                myTransferContent = value;
                this.OnPropertyChanged("TransferContent");
            }

        }

        public String TransferUpgradeEntryPoint
        {
            get { return myTransferUpgradeEntryPoint; }
            set { myTransferUpgradeEntryPoint = value; }
        }

        /// <summary>
        /// Setting either Yes or No also sets the other to the opposite value. Neither setter
        /// raises a change notification.
        /// </summary>
        public bool TransferNoFilesYesSelection
        {
            get { return myTransferNoFilesYesSelection; }
            set 
            { 
                myTransferNoFilesYesSelection = value;
                myTransferNoFilesNoSelection = ! value;
            }
        }

        public bool TransferNoFilesNoSelection
        {
            get { return myTransferNoFilesNoSelection; }
            set 
            { 
                myTransferNoFilesNoSelection = value;
                myTransferNoFilesYesSelection = ! value;
            }
        }

        public string Title
        {
            get { return myTitle; }
            set { myTitle = value; this.OnPropertyChanged("Title"); }
        }

        public TaxReturnFilterInfo UserSelectedTransferFileFromGridView
        {
            get { return myUserSelectedTransferFileFromGridView; }
            set
            {
                myUserSelectedTransferFileFromGridView = value;
                this.OnPropertyChanged("UserSelectedTransferFileFromGridView");
            }
        }
        /// <summary>
        /// Set in the constructor from the presenter, and readable by the files pane. The setter
        /// raises no change notification.
        /// </summary>
        public IList<ReturnInfo> ReturnInfo 
        {            
            get { return myReturnInfo; }
            set{ myReturnInfo = value;}
        }
        /// <summary>
        /// Filled in TransferProgressCompleted before the report pane that reads it is shown.
        /// </summary>
        public TransferReportData ReportData
        {
            get { return myReportData; }
            set { myReportData = value; }
        }
        public String TransferReportDataBodyText
        {
            get { return myTransferReportDataBodyText; }
            set 
            { 
                myTransferReportDataBodyText = value;
                this.OnPropertyChanged("TransferReportDataBodyText");
            }
        }

        public String UpgradeToBasicPrice
        {
            get { return myUpgradeToBasicPrice; }
            set
            {
                myUpgradeToBasicPrice = value;
                this.OnPropertyChanged("UpgradeToBasicPrice");
            }
        }
        public String ListPrice
        {
            get { return myListPrice; }
            set
            {
                myListPrice = value;
                this.OnPropertyChanged("ListPrice");
            }
        }
        #endregion Control Properties

        #region Commands supported by the user control
        private RelayCommand<string> myActionCommand;
        /// <summary>
        /// The command is created on first access and reused after that. Its string parameter is
        /// the action name passed to ExecuteAction.
        /// </summary>
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                    myActionCommand = new RelayCommand<string>(
                        (o) => 
                        {
                            this.ExecuteAction(o);
                        });
                return myActionCommand;
            }
        }
        #endregion Commands supported by the user control


        #region UserActions
        /// <summary>
        /// Names must match exactly. An unmatched name does nothing beyond the trace log.
        /// </summary>
        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }

            if (param == "TranferNoFilesBack")
            {
                this.SetEasyStepResult(EasyStepResultCodeType.HomePage);
            } 
            else if (param == "TransferNoFilesContinue")
            {
                // Choice Yes launches Browse against desktop.
                if (TransferNoFilesYesSelection)
                {
                    // Yes is recorded as the entry point so the upgrade pane can lead back to the
                    // no-files pane. BrowseAndTransferReturn may show that upgrade pane instead of
                    // a file dialog.
                    myTransferUpgradeEntryPoint = param;
                    this.TransferNoFilesBrowse();
                }
                else
                {
                    // No ends the step with Done. This also covers the starting state, where
                    // neither selection setter has run and Yes reads false.
                    this.TransferNoFilesSkipTransfer();
                }
            }
            else if (param == "TransferReportBack" || 
                     param == "TransferFilesBack" ||
                     param == "TransferReportDataBack")
            {
                // Each of these back actions sends the interview to the home page.
                this.SetEasyStepResult(EasyStepResultCodeType.HomePage);
            }
            // Transfer report pane continue returns OK to the app.
            else if (param == "TransferReportContinue"    ||
                param == "TransferFilesSkipTransfer" ||
                param == "TransferReportDataContinue" ||
                param == "TransferNoUpgrade")
            {
                // Each of these actions ends the step as finished.
                this.SetEasyStepResult(EasyStepResultCodeType.Done);
            }
            else if (param == "TransferFilesTransferReturn")
            {
                // The YearOverYear edition must upgrade before it can transfer. The entry point is
                // saved so that a successful upgrade transfers the grid selection.
                if (EntitlementService.Instance.EntitledEdition == 
                    VariantConst.EditionNames.YearOverYear)
                {
                    myTransferUpgradeEntryPoint = param;
                    this.ShowTransferUpgradeUserControl();
                }
                else
                {
                    // If no grid row is selected, nothing happens.
                    this.UserSelectedTransferReturn();
                } 
            }
            else if (param == "TransferFindTaxFile")
            {
                // The entry point is set to the files-pane action, not to this one. After the
                // upgrade, Back then returns to the files pane, and success transfers the grid
                // selection instead of browsing again.
                myTransferUpgradeEntryPoint = "TransferFilesTransferReturn";
                this.BrowseAndTransferReturn();
            } 
            else if (param == "TransferContinueUpgrade")
            {
                this.TransferContinueUpgrade();
            }
            else if (param == "TransferBackFromUpgrade")
            {
                this.TransferBackFromUpgrade();
            }
            else if (param == "TransferUpgradeSuccessful")
            {
                this.TransferUpgradeSuccessful();
            }
        }

        #endregion UserActions
        /// <summary>
        /// The dialog is shown through the mediator's DialogPrompt command, not opened directly. A
        /// path is returned only for a non-null OK response with a chosen name. Every other case
        /// returns an empty string, which callers test by its length.
        /// </summary>
        public string BrowseForFile()
        {
            OpenFileDialog commonDialog = new OpenFileDialog();
            // After a successful transfer, TransferReturn stores the transferred file's path in
            // DefaultDirectory, so that path becomes the starting point here.
            commonDialog.InitialDirectory = TaxReturnUseCaseController.DefaultDirectory;
            commonDialog.DefaultExt = UserPrompts.DefaultTransferExtension;
            commonDialog.Filter = "*" + UserPrompts.DefaultTransferExtension + "|*" + UserPrompts.DefaultTransferExtension;
            commonDialog.Title = UserPrompts.OpenDialogTitle;
            commonDialog.SupportMultiDottedExtensions = true;
            commonDialog.ValidateNames = true;

            CommonDialogPromptProxy proxy = new CommonDialogPromptProxy(commonDialog);
            object response = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", proxy, new EventArgs());
            if (response != null && DialogResult.OK == (DialogResult)response && commonDialog.FileName.Length > 0)
            {
                return commonDialog.FileName;
            }

            return "";
        }

        internal void TransferNoFilesBrowse()
        {
            this.BrowseAndTransferReturn();
        }
        #region Transfer or post-payment logic
        /// <summary>
        /// In the YearOverYear edition this shows the upgrade pane without browsing and leaves the
        /// entry point as the caller set it. Cancelling the dialog ends the call without a
        /// transfer.
        /// </summary>
        public void BrowseAndTransferReturn()
        {
            if (EntitlementService.Instance.EntitledEdition == VariantConst.EditionNames.YearOverYear)
            {

                this.ShowTransferUpgradeUserControl();
            }
            else
            {
                string transferFile = BrowseForFile();
                if (transferFile.Length > 0)
                {
                    TransferReturn(transferFile);
                }
            }
        }

        private void UserSelectedTransferReturn()
        {
            if (UserSelectedTransferFileFromGridView != null)
            {
                TransferReturn(UserSelectedTransferFileFromGridView.FullFileName);
            }
        }

        /// <summary>
        /// A skip ends the step as finished without transferring.
        /// </summary>
        private void TransferNoFilesSkipTransfer()
        {
            this.SetEasyStepResult(EasyStepResultCodeType.Done);
        }
        #endregion

        #region TransferLogicMethods
        /// <summary>
        /// The controller asks for the password of a protected file; if that dialog is cancelled,
        /// nothing is read and the pane stays.
        /// </summary>
        private void TransferReturn(string file)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("User wants to transfer file: {0}", file));
            }

            //    Make sure we forced the user's most recent screen entry!
            System.Windows.Forms.Application.DoEvents();

            // The progress event with a caption shows the progress bar, and the one without
            // arguments hides it.
            try
            {
                //show progress bar
                UseCaseMeditor.EventMediator.Publish(
                    "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress",
                    this,
                    new ProgressEventArgs("transfer", "Reading your Return..."));
                // Through the tax return controller, which asks for the file's password, copies it
                // into the open return and tells the program (TaxReturnTransferred). When it answers
                // false, the pane stays as it is; the finally block still hides the progress bar.
                if (true.Equals(UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TransferTaxReturn, this, new TransferTaxReturnEventArgs(file))))
                {
                    // On success the bar is hidden at once. The finally block then publishes the
                    // hide event a second time.
                    UseCaseMeditor.EventMediator.Publish(
                        "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress",
                        this,
                        new ProgressEventArgs());
                    // This path becomes the next InitialDirectory in BrowseForFile.
                    TaxReturnUseCaseController.DefaultDirectory = file;
                    // The progress pane's storyboard later leads to TransferProgressCompleted.
                    this.ShowTransferProgressUserControl();
                    // Lets the new pane render before control returns.
                    System.Windows.Forms.Application.DoEvents();
                }

            }
            catch (ServiceOperationException ex)
            {
                // Only ServiceOperationException is caught here. The alert names the file without
                // folder or extension, so "D:\Returns\prior.abc" appears as "prior". Any other
                // exception propagates after the finally block runs.
                Logger.Instance().Error(ex);
                AlertEventArgs args = new AlertEventArgs(
                    string.Format(UserPrompts.TransferFailed, Path.GetFileNameWithoutExtension(file)),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
                args.LegacyError = ex.LegacyCode;
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this, args);
            }
            finally
            {
                //hide the progress bar
                UseCaseMeditor.EventMediator.Publish(
                    "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress",
                    this,
                    new ProgressEventArgs());
            }

        }

        /// <summary>
        /// The interview service is resolved from the container on each call. The enum is passed as
        /// an int, and that code tells the interview where to go next.
        /// </summary>
        internal void SetEasyStepResult(EasyStepResultCodeType resultCode)
        {

            IInterview interviewService = Ioc.Resolve<IInterview>();
            interviewService.SetUserControlResultCode((int)resultCode);

        }

        /// <summary>
        /// Returns false only when the password dialog is cancelled or gives no result. A FileNotFoundException is
        /// logged and the method still returns true. Any other authentication result continues with
        /// the credentials passed in.
        /// </summary>
        internal bool TransferFileCredentials(string transferFile, ref AuthenticationCredentialsData credentials)
        {
            // Stays true unless the password prompt is cancelled or gives no response.
            bool okToContinue = true;
            try
            {
                IAuthenticationService authenticationService = AuthenticationService.Instance;
                // Only CredentialsRequired leads to the password prompt.
                AuthenticationResultCode result = authenticationService.Authenticate(transferFile, credentials);
                //Ask for the password if the file requires one.
                if ( result == AuthenticationResultCode.CredentialsRequired)
                {
                    PromptForCredentialsPresenter presenter = new PromptForCredentialsPresenter(transferFile, credentials);
                    PromptForCredentialsView promptView = new PromptForCredentialsView(presenter);
                    IDialogPrompt dialogPrompt = new FormDialogPromptProxy(promptView);
                    // The prompt runs modally through the mediator, like the file dialog.
                    object response = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", dialogPrompt, new EventArgs());
                    if (response == null || DialogResult.Cancel == (DialogResult)response)
                    {
                        okToContinue = false;
                    }
                    else
                    {
                        // The credentials entered in the prompt replace the caller's object
                        // through the ref parameter.
                        credentials = presenter.Credentials;
                    }
                }
            }
            catch (FileNotFoundException fnExcp)
            {
               // Exceptions other than FileNotFoundException are not caught and reach the caller.
               Logger.Instance().Error(fnExcp);
            }
            return okToContinue;
        }
        #endregion TransferLogicMethods

        #region Internal Methods called by the presenter
        /// <summary>
        /// Each Show method creates a new control, so a pane does not keep state from an earlier
        /// visit.
        /// </summary>
        internal void ShowTransferNoFilesUserControl()
        {
            TransferContent = new WpfTransferNoFilesUserControl();
        }

        internal void ShowTransferFilesUserControl()
        {
            TransferContent = new WpfTransferFilesUserControl();
        }

        internal void ShowTransferProgressUserControl()
        {
            TransferContent = new WpfTransferProgressUserControl();
        }

        /// <summary>
        /// The progress control calls this once its animation and delay have finished. The
        /// calculations run before the report is read. An empty report shows the plain report pane,
        /// and a report with entries shows the data pane.
        /// </summary>
        public void TransferProgressCompleted()
        {
            // Invoking File Calcs at this point causes the UIDs to be created.
            TaxReturnPresenter.CompleteCalculations();
            ReportData = TaxReturnPresenter.TransferReport;
            if (ReportData.IsEmpty())
                this.ShowTransferReportUserControl();
            else
                this.ShowTransferReportDataUserControl();
        }
        
        internal void ShowTransferReportUserControl()
        {
            TransferContent = new WpfTransferReportUserControl();
        }

        internal void ShowTransferReportDataUserControl()
        {
            TransferContent = new WpfTransferReportDataUserControl();
        }

        internal void ShowTransferUpgradeUserControl()
        {
            TransferContent = new WpfTransferUpgradeUserControl();
        }
        #endregion Internal Methods called by the presenter

        #region Pane Transition Login
        /// <summary>
        /// Asks for an upgrade to Basic, tagged with the source "yoy transfer". Only a non-null
        /// true response moves on to the post-payment pane. A false or null response leaves the
        /// upgrade pane on screen.
        /// </summary>
        internal void TransferContinueUpgrade()
        {
            UpgradeEventArgs args = new UpgradeEventArgs(
                VariantConst.EditionNames.Basic,
                "yoy transfer");

            //send command
            object DoUpgradeSucceeded = UseCaseMeditor.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku", this, args);
            if (DoUpgradeSucceeded != null && ((bool)DoUpgradeSucceeded))
            {
                TransferContent = new WpfTransferPostPaymentUserControl();
            }
        }

        /// <summary>
        /// After payment the flow resumes where it stopped. It either redisplays the no-files pane
        /// so the user can continue again, or it transfers the grid selection.
        /// </summary>
        internal void TransferUpgradeSuccessful()
        {
            if (myTransferUpgradeEntryPoint == "TransferNoFilesContinue")
            {
                TransferContent = new WpfTransferNoFilesUserControl();
            }
            else if (myTransferUpgradeEntryPoint == "TransferFilesTransferReturn")
            {
                this.UserSelectedTransferReturn();
            }
        }
        /// <summary>
        /// Returns to the pane that opened the upgrade pane, without transferring anything.
        /// </summary>
        internal void TransferBackFromUpgrade()
        {
            if (myTransferUpgradeEntryPoint == "TransferNoFilesContinue")
            {
                TransferContent = new WpfTransferNoFilesUserControl();
            }
            else if (myTransferUpgradeEntryPoint == "TransferFilesTransferReturn")
            {
                TransferContent = new WpfTransferFilesUserControl(); 
            }
        }
        #endregion Pane Transition Login

        /// <summary>
        /// The entitlement service is obtained through the service mediator. If it is null, both
        /// prices stay null.
        /// </summary>
        public void SetPrices()
        {
            IEntitlementService entitlement =
                ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService",
                this, new EventArgs()) as IEntitlementService;

            if (null != entitlement)
            {
                string priceString = String.Empty;

                UpgradeItem upgrade = new UpgradeItem();
                upgrade.TargetUpgrade = VariantConst.EditionNames.Basic;

                priceString = entitlement.GetSingleItemPrice(upgrade);
                // The item price gets a dollar sign in front, so "19.99" is shown as "$19.99".
                this.UpgradeToBasicPrice = "$" + priceString;
                this.ListPrice = "($5 off list price)";

            }

        }    
    }


}
