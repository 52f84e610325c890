/*
 * Backs the tax return manager screen: it lists saved returns as rows, prices the upgrade offer
 * and turns user actions into mediator commands or view-switch events. The constructor sets
 * ActiveView first, then loads rows through TaxReturnPresenter using a template filter derived
 * from that view, and selects the first row. Navigation commands do not switch screens themselves;
 * they raise ActivateTRMView with the target view for a subscriber to act on. Creating, opening,
 * deleting and upgrading returns are published by command name on UseCaseMeditor.CommandMediator,
 * and the new and open requests carry a tax return mode mapped from ActiveView.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf;
using Intuit.Dalvevik.Map.UI.Wpf;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    /// <summary>
    /// One row of the saved-return list. Every value is stored exactly as passed, so LastModified
    /// holds whatever date text the source supplied. FullFileName identifies the return in open and
    /// delete requests, and TemplateID is also sent with a delete.
    /// </summary>
    public class TRMFileInfoItem
    {
        public string FileName { get; set; }        
        public string LastModified { get; set; }    
        public string FullFileName { get; set; }
        public string Status { get; set; }
        public bool EFiled { get; set; }
        public string TemplateID { get; set; }

        public TRMFileInfoItem(
            string filename, 
            string date, 
            string fullFileName, 
            string status, 
            bool eFiled,
            string templateID)
        {
            FileName = filename;
            LastModified = date;
            FullFileName = fullFileName;
            Status = status;
            EFiled = eFiled;
            TemplateID = templateID;
        }
    }

    /// <summary>
    /// Uses OnPropertyChanged and IsInDesignMode from HomeBaseCommonViewModel; each bound property
    /// here raises a change notification after storing its value.
    /// </summary>
    public class TaxReturnManagerViewModel : HomeBaseCommonViewModel
    {
        /// <summary>
        /// Starting with an empty delegate means raising the event with no subscribers does nothing
        /// instead of throwing a null reference.
        /// </summary>
        public event EventHandler<ActivateTRMViewEventArgs> ActivateTRMView = delegate { };

        private TRMFileInfoItem mySelectedItem;
        private ObservableCollection<TRMFileInfoItem> myFileData;

        private string myUpgradeToBasicPrice;
        private string myListPrice;

        /// <summary>
        /// This single presenter is queried again on each list load, continue check and delete, so
        /// those checks see the current set of saved returns.
        /// </summary>
        private TaxReturnPresenter myTaxReturnPresenter = new TaxReturnPresenter();

        private RelayCommand myNavigateToAmendViewCommand;
        private RelayCommand myNavigateToExtendViewCommand;
        private RelayCommand myNavigateToNormalViewCommand;
        private RelayCommand myNavigateToPreviousViewCommand;
        private RelayCommand myNavigateToUpgradeViewCommand;
        private RelayCommand myStartNewReturnCommand;
        private RelayCommand myContinueReturnCommand;
        private RelayCommand myFindATaxFileCommand;
        private RelayCommand myUpgradeToBasicCommand;
        private RelayCommand myContinuePostPaymentCommand;
        private RelayCommand<string> myHelpCommand;
        private RelayCommand myEnterKeyCommand;
        private RelayCommand myDelKeyCommand;

        /// <summary>
        /// ActiveView must be set before LoadData because the template filter is chosen from it.
        /// Indexing FileData[0] is safe because LoadData always returns at least one row, a
        /// placeholder when nothing is found.
        /// </summary>
        public TaxReturnManagerViewModel(TRMView view) : base()
        {
            ActiveView = view;
            FileData = LoadData();
            SelectedItem = FileData[0];
        }

        /// <summary>
        /// Chains to the single-view constructor, so the list is loaded before PreviousView is set.
        /// PreviousView is the target for Previous navigation, the upgrade flow and the
        /// post-payment continuation.
        /// </summary>
        public TaxReturnManagerViewModel(TRMView activeView, TRMView prevView) : this(activeView)
        {
            PreviousView = prevView;
        }

        /// <summary>
        /// Asks the service mediator for the entitlement service and fills both price labels. If
        /// the result is not an IEntitlementService, both labels keep their previous values.
        /// </summary>
        public void SetPrices()
        {
            IEntitlementService ent = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new EventArgs()) as IEntitlementService;

            if (ent != null)
            {
                string strPrice = string.Empty;
                UpgradeItem item = new UpgradeItem();
                item.TargetUpgrade = VariantConst.EditionNames.Basic;
                strPrice = ent.GetSingleItemPrice(item);
                // The returned price text is only prefixed, so a returned "29.99" displays as
                // "$29.99".
                UpgradeToBasicPrice = "$" + strPrice;

                // Fixed text that does not depend on the price just fetched.
                ListPrice = "($5 off list price)";
            }
        }

        /// <summary>
        /// Drives the template filter and the mode of new, opened and found returns. Changing it
        /// does not reload FileData by itself.
        /// </summary>
        public TRMView ActiveView { get; set; }
        public TRMView PreviousView { get; set; }

        /// <summary>
        /// Notifies even when the same row is assigned again, since the setter does no equality
        /// check.
        /// </summary>
        public TRMFileInfoItem SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
            set
            {
                mySelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public ObservableCollection<TRMFileInfoItem> FileData
        {
            get
            {
                return myFileData;
            }
            set
            {
                myFileData = value;
                OnPropertyChanged("FileData");
            }
        }

        public string UpgradeToBasicPrice
        {
            get { return myUpgradeToBasicPrice; }
            set
            {
                myUpgradeToBasicPrice = value;
                OnPropertyChanged("UpgradeToBasicPrice");
            }
        }

        public string ListPrice
        {
            get { return myListPrice; }
            set
            {
                myListPrice = value;
                OnPropertyChanged("ListPrice");
            }
        }

        // Template Filter needed for TRM
        private IList<string> GetTemplateFilter()
        {
            List<string> templates = new List<string>();

            // Amend and Extend restrict the list to five template identifiers. Every other view
            // yields an empty list, which is passed to the presenter as is.
            switch (ActiveView)
            {
                case TRMView.Amend:
                case TRMView.Extend:
                    templates.Add("S2009US1040PER");
                    templates.Add("S2009US1065");
                    templates.Add("S2009US1120S");
                    templates.Add("S2009US1120");
                    templates.Add("S2009US1041");
                    break;
            }

            return templates;
        }

        /// <summary>
        /// In the designer this returns sample rows. Otherwise it builds one row per saved return
        /// matching the current view's filter, or a single "No Files Found" row, so callers can
        /// always index the first item.
        /// </summary>
        public ObservableCollection<TRMFileInfoItem> LoadData()
        {
            if (IsInDesignMode)
            {
                return LoadTestData();
            }

            ObservableCollection<TRMFileInfoItem> fileInfo = new ObservableCollection<TRMFileInfoItem>();

            // The presenter is queried twice, once for the count and once to enumerate, with a new
            // filter built each time.
            if (myTaxReturnPresenter.GetExistingReturns(GetTemplateFilter()).Count > 0)
            {
                foreach (ReturnInfo fileItem in myTaxReturnPresenter.GetExistingReturns(GetTemplateFilter()))
                {
                    fileInfo.Add(new TRMFileInfoItem(
                        fileItem.DisplayName,
                        fileItem.ModDate,
                        fileItem.FileName,
                        fileItem.StatusText,
                        fileItem.EFiled,
                        fileItem.TemplateId));
                }
            }
            else
            {
                // The placeholder has an empty file name and template. Enter and delete check for
                // saved returns before using the selected row, so they do not act on it.
                fileInfo.Add(new TRMFileInfoItem(
                    "No Files Found",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    false,
                    string.Empty));
            }

            return fileInfo;
        }

        /// <summary>
        /// Each navigation handler only logs and raises ActivateTRMView with its target view; the
        /// event handler performs the actual switch.
        /// </summary>
        private void ExecuteNavigateToAmendView()
        {
            Logger.Instance().Trace("ExecuteNavigateToAmendView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.Amend);
            ActivateTRMView(this, args);
        }

        private void ExecuteNavigateToExtendView()
        {
            Logger.Instance().Trace("ExecuteNavigateToExtendView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.Extend);
            ActivateTRMView(this, args);
        }

        private void ExecuteNavigateToNormalView()
        {
            Logger.Instance().Trace("ExecuteNavigateToAmendView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.Normal);
            ActivateTRMView(this, args);
        }

        private void ExecuteNavigateToPreviousView()
        {
            Logger.Instance().Trace("NavigateToPreviousView");
            // Goes back to whatever PreviousView holds. Unless it was set, that is the enum
            // default, Normal.
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(PreviousView);
            ActivateTRMView(this, args);
        }

        private void ExecuteNavigateToUpgradeView()
        {
            Logger.Instance().Trace("NavigateToUpgradeView");
            ActivateTRMViewEventArgs args = new ActivateTRMViewEventArgs(TRMView.Upgrade);
            ActivateTRMView(this, args);
        }

        /// <summary>
        /// Each command property builds its RelayCommand on first read and caches it, so every
        /// binding receives the same instance.
        /// </summary>
        public ICommand NavigateToAmendView
        {
            get
            {
                if (myNavigateToAmendViewCommand == null)
                {
                    myNavigateToAmendViewCommand = new RelayCommand(() => ExecuteNavigateToAmendView());
                }
                return myNavigateToAmendViewCommand;
            }
        }

        public ICommand NavigateToExtendView
        {
            get
            {
                if (myNavigateToExtendViewCommand == null)
                {
                    myNavigateToExtendViewCommand = new RelayCommand(() => ExecuteNavigateToExtendView());
                }
                return myNavigateToExtendViewCommand;
            }
        }

        public ICommand NavigateToNormalView
        {
            get
            {
                if (myNavigateToNormalViewCommand == null)
                {
                    myNavigateToNormalViewCommand = new RelayCommand(() => ExecuteNavigateToNormalView());
                }
                return myNavigateToNormalViewCommand;
            }
        }

        public ICommand NavigateToPreviousView
        {
            get
            {
                if (myNavigateToPreviousViewCommand == null)
                {
                    myNavigateToPreviousViewCommand = new RelayCommand(() => ExecuteNavigateToPreviousView());
                }
                return myNavigateToPreviousViewCommand;
            }
        }

        public ICommand NavigateToUpgradeView
        {
            get
            {
                if (myNavigateToUpgradeViewCommand == null)
                {
                    myNavigateToUpgradeViewCommand = new RelayCommand(() => ExecuteNavigateToUpgradeView());
                }
                return myNavigateToUpgradeViewCommand;
            }
        }

        private void ExecuteStartNewReturnCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteStartNewReturnCommand: {0}", ActiveView));

            // The same mode mapping is used for new, continue and find: Normal gives Normal, Amend
            // gives Amend, and any other view, such as Extend or Upgrade, gives Extend.
            NewTaxReturnEventArgs args = new NewTaxReturnEventArgs(ActiveView == TRMView.Normal ? TaxReturnMode.Normal : ((ActiveView == TRMView.Amend) ? TaxReturnMode.Amend : TaxReturnMode.Extend));
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.NewTaxReturn", this, args);
        }

        public ICommand StartNewReturnCommand
        {
            get
            {
                if (myStartNewReturnCommand == null)
                {
                    myStartNewReturnCommand = new RelayCommand(() => ExecuteStartNewReturnCommand());
                }
                return myStartNewReturnCommand;
            }
        }

        /// <summary>
        /// True in the designer. Otherwise it queries the presenter each time it is read, so the
        /// result follows files added or removed since the list was loaded. It is both the Continue
        /// command's can-execute check and the Enter key's branch test.
        /// </summary>
        private bool CanExecuteContinueReturn
        {
            get
            {
                return IsInDesignMode || (myTaxReturnPresenter.GetExistingReturns(GetTemplateFilter()).Count > 0);
            }
        }

        private void ExecuteContinueReturnCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteStartNewReturnCommand: {0}", ActiveView));

            // The selected row's FullFileName names the return to open, together with the mode
            // mapped from ActiveView.
            OpenTaxReturnEventArgs args = new OpenTaxReturnEventArgs(SelectedItem.FullFileName, ActiveView == TRMView.Normal ? TaxReturnMode.Normal : ((ActiveView == TRMView.Amend) ? TaxReturnMode.Amend : TaxReturnMode.Extend));

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.OpenTaxReturn", this, args);
        }

        public ICommand ContinueReturnCommand
        {
            get
            {
                if (myContinueReturnCommand == null)
                {
                    myContinueReturnCommand = new RelayCommand(() => ExecuteContinueReturnCommand(), () => CanExecuteContinueReturn);
                }
                return myContinueReturnCommand;
            }
        }

        private void ExecuteFindATaxFileCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteFindATaxFileCommand: {0}", ActiveView));

            // Give empty string for FullFileName
            string fileName = "";

            // Publishes the same open command as Continue and differs only in the empty file name.
            OpenTaxReturnEventArgs args = new OpenTaxReturnEventArgs(fileName, ActiveView == TRMView.Normal ? TaxReturnMode.Normal : ((ActiveView == TRMView.Amend) ? TaxReturnMode.Amend : TaxReturnMode.Extend));

            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.OpenTaxReturn", this, args);
        }

        public ICommand FindATaxFile
        {
            get
            {
                if (myFindATaxFileCommand == null)
                {
                    myFindATaxFileCommand = new RelayCommand(() => ExecuteFindATaxFileCommand());
                }
                return myFindATaxFileCommand;
            }
        }

        private void ExecuteUpgradeToBasic()
        {
            Logger.Instance().Trace("ExecuteUpgradeToBasic");
            // Entitlement Calls
            UpgradeEventArgs args = new UpgradeEventArgs(VariantConst.EditionNames.Basic, "multiple returns");

            // The handler's return value reports the outcome; null or false leaves the screen
            // unchanged.
            object ret = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku", this, args);

            if ((ret != null) && (bool)ret)
            {
                // After a successful upgrade the post-payment view is requested, and PreviousView
                // is passed along so the later continuation knows which view to resume.
                ActivateTRMViewEventArgs view = new ActivateTRMViewEventArgs(TRMView.PostPayment, PreviousView);
                ActivateTRMView(this, view);
            }
        }

        public ICommand UpgradeToBasicCommand
        {
            get
            {
                if (myUpgradeToBasicCommand == null)
                {
                    myUpgradeToBasicCommand = new RelayCommand(() => ExecuteUpgradeToBasic());
                }
                return myUpgradeToBasicCommand;
            }
        }

        /// <summary>
        /// Restores PreviousView as the active view before starting a new return, so the new
        /// return's mode comes from the view the user left. For example, a PreviousView of Amend
        /// starts an Amend return.
        /// </summary>
        private void ExecuteContinuePostPayment()
        {
            // Continue on to the previous view
            ActiveView = PreviousView;

            // Continue on to the initial view of the corresponding return
            ExecuteStartNewReturnCommand();
        }

        public ICommand ContinuePostPaymentCommand
        {
            get
            {
                if (myContinuePostPaymentCommand == null)
                {
                    myContinuePostPaymentCommand = new RelayCommand(() => ExecuteContinuePostPayment());
                }
                return myContinuePostPaymentCommand;
            }
        }

        /// <summary>
        /// Shows help of the manager's help type for the topic given as the parameter, creating a
        /// new HelpService on each call.
        /// </summary>
        private void ExecuteProgramHelp(string param)
        {
            HelpService service = new HelpService();
            service.DisplayHelp(HelpType.Trm, param, true);
        }

        public ICommand HelpCommand
        {
            get
            {
                if (myHelpCommand == null)
                {
                    // The generic command forwards the binding's command parameter as the help
                    // topic string.
                    myHelpCommand = new RelayCommand<string>((o) => ExecuteProgramHelp(o));
                }
                return myHelpCommand;
            }
        }

        /// <summary>
        /// Enter continues the selected return when saved returns exist and otherwise starts a new
        /// one, in both cases in the current view's mode.
        /// </summary>
        private void ExecuteEnterKeyCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteEnterKeyCommand: {0}", ActiveView));

            // ENTER KEY for Files - Continue Return since we have existing returns
            if (CanExecuteContinueReturn)
            {
                ExecuteContinueReturnCommand();
            }
            else // ENTER KEY for New Files
            {
                ExecuteStartNewReturnCommand();
            }
        }

        public ICommand EnterKeyCommand
        {
            get
            {
                if (myEnterKeyCommand == null)
                {
                    myEnterKeyCommand = new RelayCommand(() => ExecuteEnterKeyCommand());
                }
                return myEnterKeyCommand;
            }
        }

        /// <summary>
        /// Deletes the selected return after confirmation. Nothing happens in the trial edition,
        /// when no saved returns match the current filter, or when no row is selected.
        /// </summary>
        private void ExecuteDelKeyCommand()
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteDelKeyCommand: {0}", ActiveView));

            // validate if trialwork
            if (EntitlementService.Instance.EntitledEdition == Service.Entitlement.VariantConst.EditionNames.EditionTrialWorkInt)
            {
                return;
            }

            // If we have existing returns, delete the currently selected file
            if (myTaxReturnPresenter.GetExistingReturns(GetTemplateFilter()).Count > 0 && SelectedItem != null)
            {
                // The dialog is kept after it is shown because its DeleteFile choice is read when
                // the delete request is built.
                DeleteReturnConfirmationDialog dlg = new DeleteReturnConfirmationDialog(SelectedItem.FullFileName);

                // The dialog is shown through the mediator, wrapped in a WPF prompt proxy. A null
                // or false result means the user did not confirm, and nothing is deleted.
                object ret = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", new WpfDialogPromptProxy(dlg), null);

                // if ret is true and the user clicked OK
                if ((ret != null) && (bool)ret)
                {
                    // The file name, template id and the dialog's DeleteFile choice are all passed
                    // to the delete handler.
                    DeleteTaxReturnEventArgs args = new DeleteTaxReturnEventArgs(SelectedItem.FullFileName, SelectedItem.TemplateID, dlg.DeleteFile);
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DeleteTaxReturn", this, args);

                    // Reloads the list and selects the first row, since the deleted row is gone.
                    // After the last saved return is removed, that row is the "No Files Found"
                    // placeholder.
                    FileData = LoadData();
                    SelectedItem = FileData[0];
                }
            }
        }

        public ICommand DelKeyCommand
        {
            get
            {
                if (myDelKeyCommand == null)
                {
                    myDelKeyCommand = new RelayCommand(() => ExecuteDelKeyCommand());
                }
                return myDelKeyCommand;
            }
        }

        /// <summary>
        /// Fixed sample rows, used only when IsInDesignMode is true, so the designer has data
        /// without querying the presenter.
        /// </summary>
        internal ObservableCollection<TRMFileInfoItem> LoadTestData()
        {
            ObservableCollection<TRMFileInfoItem> fileInfo = new ObservableCollection<TRMFileInfoItem>
            {
                new TRMFileInfoItem("file name1", "7/16/2009", "fullFileName", "Accepted", true, string.Empty),
                new TRMFileInfoItem("file name2", "8/15/2010", "fullFileName", "Rejected", false, string.Empty),
                new TRMFileInfoItem("Tax Return", "4/15/2010", "fullFileName", "Return Printed for Filing", false, string.Empty),
                new TRMFileInfoItem("Joes Taxes", "12/06/2009", "fullFileName", "Rejected", true, string.Empty),
                new TRMFileInfoItem("Janes Taxes", "02/28/2010", "Check E-file Status Now", "status", true, string.Empty),
                new TRMFileInfoItem("2008 Form 1040 Individual Tax Return", "03/18/2010", "fullFileName", "Not Printed or E-filed", false, string.Empty)
            };

            return fileInfo;
        }
    }
}
