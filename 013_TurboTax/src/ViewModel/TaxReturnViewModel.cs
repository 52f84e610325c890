using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.HomeBase;
using Intuit.Dalvevik.Wte.UseCase.Interview;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn;

namespace TurboTax.ViewModel
{
    /// <summary>
    /// The File menu and the first screen. It owns the tax return controller (new, open, save,
    /// close, print) and the home base (the tax return manager shown while no return is open).
    /// A created return is shown in the interview; a closed one gives the home base back.
    /// </summary>
    public class TaxReturnViewModel : ViewModelBase
    {
        private IMainView myMainView;
        private IMainViewModel myMainViewModel;

        private TaxReturnUseCaseController myTaxReturnController;
        private HomeBaseUseCaseController myHomeBaseController;
        private MetricsAggregator myMetricsAggregator;
        private WpfMenuItemProxy myRecentFilesMenu;

        private Visibility myMenuVisibility = Visibility.Visible;
        private Visibility myMruMenuVisibility = Visibility.Collapsed;

        private RelayCommand myFileNewCommand;
        private RelayCommand myFileOpenCommand;
        private RelayCommand myFileSaveCommand;
        private RelayCommand myFileSaveAsCommand;
        private RelayCommand myPasswordCommand;
        private RelayCommand mySavePdfCommand;
        private RelayCommand myRemoveStateCommand;
        private RelayCommand myImportEasyStartCommand;
        private RelayCommand myImportAcctgCommand;
        private RelayCommand myImportPartnerCommand;
        private RelayCommand myImportIdoCommand;
        private RelayCommand myRemoveImportCommand;
        private RelayCommand myPrintCommand;
        private RelayCommand myPrintTestPageCommand;
        private RelayCommand<string> myFilingCommand;

        /// <summary>
        /// Creates both controllers; the tax return controller subscribes the New/Open/Save/Close,
        /// Print and RequestExit commands, so nothing opens a return before this has run.
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;

            myTaxReturnController = new TaxReturnUseCaseController();
            myTaxReturnController.TaxReturnCreated += TaxReturnCreatedHandler;
            myTaxReturnController.TaxReturnClosed += TaxReturnClosedHandler;
            // A transferred return is followed as a created one: the interview shows its new data.
            myTaxReturnController.TaxReturnTransferred += (sender, args) =>
                TaxReturnCreatedHandler(sender, new TaxReturnCreatedEventArgs(args.TaxReturn, args.DisplayMode, null, TaxReturnMode.Normal));
            myTaxReturnController.TaxReturnSaved += (sender, args) => UpdateRecentFilesList();
            myHomeBaseController = new HomeBaseUseCaseController();

            try
            {
                myMetricsAggregator = new MetricsAggregator(myTaxReturnController);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Logger.Instance().Error("Failed to Load Metric Service; Disabling..");
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Shows the home base (the tax return manager) as the main content.
        /// </summary>
        public void Show()
        {
            if (myMainView == null)
            {
                return;
            }
            myMainView.SetFormListContent(null);
            System.Windows.Controls.Grid workspace = new System.Windows.Controls.Grid();
            myHomeBaseController.Start(workspace);
            myMainViewModel.MainContent = workspace;
            myMainViewModel.MainMargin = new Thickness(0, 0, 0, 0);
            myMainViewModel.ActiveCommandController.CurrentController = myHomeBaseController;
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.TRM));
        }

        /// <summary>
        /// At the end of the program: the home base goes and the controller lets go of its
        /// return and its subscriptions.
        /// </summary>
        public void Stop()
        {
            if (myHomeBaseController != null)
            {
                myHomeBaseController.Stop();
            }
            if (myTaxReturnController != null)
            {
                myTaxReturnController.Dispose();
            }
        }

        public bool HasActiveReturn
        {
            get { return ActiveTaxReturn != null; }
        }

        /// <summary>
        /// The open return (null while none is open), e.g. for Show Hidden Forms.
        /// </summary>
        public TaxReturnProject ActiveTaxReturn
        {
            get { return myTaxReturnController == null ? null : myTaxReturnController.ActiveTaxReturn; }
        }

        /// <summary>
        /// Visibility of the menus that work on a return.
        /// </summary>
        public Visibility MenuVisibility
        {
            get { return myMenuVisibility; }
            set
            {
                myMenuVisibility = value;
                OnPropertyChanged("MenuVisibility");
            }
        }

        public void UpdateMenuVisibility(Visibility visibility)
        {
            MenuVisibility = visibility;
        }

        /// <summary>
        /// Whether the recent files are listed in the File menu.
        /// </summary>
        public Visibility MruMenuVisibility
        {
            get { return myMruMenuVisibility; }
            set
            {
                myMruMenuVisibility = value;
                OnPropertyChanged("MruMenuVisibility");
            }
        }

        /// <summary>
        /// Lists the most recently used returns in the File menu, just before its last item
        /// (Exit); opening one goes through the controller's open, with its save prompts.
        /// </summary>
        public void UpdateRecentFilesList()
        {
            if (myMainView == null || myMainView.FileMenuItem == null)
            {
                return;
            }
            if (myRecentFilesMenu == null)
            {
                myRecentFilesMenu = new WpfMenuItemProxy(myMainView.FileMenuItem);
                myRecentFilesMenu.MergeIndex = Math.Max(myMainView.FileMenuItem.Items.Count - 1, 0);
            }
            myTaxReturnController.UpdateRecentFilesMenuItem(myRecentFilesMenu, MruMenuVisibility != Visibility.Visible);
        }

        #region Controller events

        /// <summary>
        /// A new or opened return leaves the home base for the interview, in the return's mode;
        /// the views of a return it replaces end first.
        /// </summary>
        private void TaxReturnCreatedHandler(object sender, TaxReturnCreatedEventArgs args)
        {
            myHomeBaseController.Stop();
            if (args.OldTaxReturn != null)
            {
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this,
                    new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Closed));
            }
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.TaxReturnProjectCreated, this, args);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview, args.Mode));
            OnPropertyChanged("HasActiveReturn");
            OnPropertyChanged("ActiveTaxReturn");
            UpdateRecentFilesList();
        }

        /// <summary>
        /// A closed return ends the interview and forms views; unless the program is ending, the
        /// home base comes back.
        /// </summary>
        private void TaxReturnClosedHandler(object sender, TaxReturnClosedEventArgs args)
        {
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SwitchActiveMode, this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Closed));
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.TaxReturnProjectClosed, this, args);
            OnPropertyChanged("HasActiveReturn");
            OnPropertyChanged("ActiveTaxReturn");
            if (!args.IsExitingApplication)
            {
                Show();
                UpdateRecentFilesList();
            }
        }

        #endregion

        #region File commands

        /// <summary>
        /// With a return open, New closes it (after the save prompt; a refusal keeps it open) and
        /// shows the home base, where a new return is started. Without one it asks for a new return.
        /// </summary>
        public ICommand FileNewCommand
        {
            get { return myFileNewCommand ?? (myFileNewCommand = new RelayCommand(ExecuteFileNew, () => true)); }
        }

        private void ExecuteFileNew()
        {
            Logger.Instance().Trace("Executing FileNew");
            if (HasActiveReturn)
            {
                object vetoed = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosing, this, new TaxReturnClosingEventArgs());
                if (vetoed == null)
                {
                    UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosed, this, new TaxReturnClosedEventArgs());
                }
            }
            else
            {
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.NewTaxReturn, this, new NewTaxReturnEventArgs());
            }
        }

        public ICommand FileOpenCommand
        {
            get { return myFileOpenCommand ?? (myFileOpenCommand = new RelayCommand(ExecuteFileOpen, () => true)); }
        }

        private void ExecuteFileOpen()
        {
            // An empty file name makes the controller ask for the file.
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.OpenTaxReturn, this, new OpenTaxReturnEventArgs(string.Empty));
        }

        public ICommand FileSaveCommand
        {
            get { return myFileSaveCommand ?? (myFileSaveCommand = new RelayCommand(() => Save(false), () => HasActiveReturn)); }
        }

        public ICommand FileSaveAsCommand
        {
            get { return myFileSaveAsCommand ?? (myFileSaveAsCommand = new RelayCommand(() => Save(true), () => HasActiveReturn)); }
        }

        private void Save(bool saveAs)
        {
            SaveTaxReturnEventArgs save = new SaveTaxReturnEventArgs();
            save.SaveAs = saveAs;
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SaveTaxReturn, myMainView.GetWindowHandle(), save);
        }

        public ICommand PasswordCommand
        {
            get { return myPasswordCommand ?? (myPasswordCommand = new RelayCommand(() => myTaxReturnController.ModifyCredentials(), () => HasActiveReturn)); }
        }

        public ICommand SavePdfCommand
        {
            get
            {
                return mySavePdfCommand ?? (mySavePdfCommand = new RelayCommand(
                    () => UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.SaveTaxReturnPDF, this, new EventArgs()),
                    () => HasActiveReturn));
            }
        }

        public ICommand RemoveStateCommand
        {
            get
            {
                return myRemoveStateCommand ?? (myRemoveStateCommand = new RelayCommand(
                    () => myTaxReturnController.DoRemoveGroupCopyHandler(),
                    () => myTaxReturnController != null && myTaxReturnController.CanRemoveGroupCopy()));
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return myPrintCommand ?? (myPrintCommand = new RelayCommand(
                    () => UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.PrintTaxReturn, this, new PrintTaxReturnEventArgs()),
                    () => HasActiveReturn));
            }
        }

        /// <summary>
        /// Prints one page with the program's name on the printer the user picks.
        /// </summary>
        public ICommand PrintTestPageCommand
        {
            get { return myPrintTestPageCommand ?? (myPrintTestPageCommand = new RelayCommand(ExecutePrintTestPage, () => true)); }
        }

        private void ExecutePrintTestPage()
        {
            using (PrintDocument document = new PrintDocument())
            using (PrintDialog dialog = new PrintDialog())
            {
                string title = ConfigManager.GetStringUsingXPath(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration,
                    "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", AppConst.ProductTitleXPath, "Test Page");
                document.DocumentName = title;
                document.PrintPage += (sender, e) =>
                {
                    using (Font font = new Font("Arial", 16))
                    {
                        e.Graphics.DrawString(title + Environment.NewLine + DateTime.Now, font, Brushes.Black, e.MarginBounds.Location);
                    }
                };
                dialog.Document = document;
                object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, new CommonDialogPromptProxy(dialog), new EventArgs());
                if (result != null && (DialogResult)result == DialogResult.OK)
                {
                    document.Print();
                }
            }
        }

        #endregion

        #region Import

        public ICommand ImportEasyStartCommand
        {
            get { return myImportEasyStartCommand ?? (myImportEasyStartCommand = ImportCommand(EasyStepConst.ImportEstimatedUpgrade)); }
        }

        public ICommand ImportAcctgCommand
        {
            get { return myImportAcctgCommand ?? (myImportAcctgCommand = ImportCommand(EasyStepConst.ImportAcctgUpgrade)); }
        }

        public ICommand ImportPartnerCommand
        {
            get { return myImportPartnerCommand ?? (myImportPartnerCommand = ImportCommand(EasyStepConst.ImportPipUpgrade)); }
        }

        public ICommand ImportIdoCommand
        {
            get { return myImportIdoCommand ?? (myImportIdoCommand = ImportCommand(EasyStepConst.ImportIdoUpgrade)); }
        }

        /// <summary>
        /// An import runs the import interview at its entry point; the easy start edition gets the
        /// upgrade interview at the same entry point instead, as for forms.
        /// </summary>
        private RelayCommand ImportCommand(string entryPoint)
        {
            return new RelayCommand(
                () =>
                {
                    string map = EntitlementService.Instance.EntitledEdition == EntitlementService.EditionEasyStart
                        ? EasyStepConst.EP_UPGRADE_INTERVIEW : EasyStepConst.EP_UDI_IMPORT;
                    UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.JumpToEasyStep, this, new EasyStepEventArgs(map, entryPoint));
                },
                () => HasActiveReturn);
        }

        public ICommand RemoveImportCommand
        {
            get { return myRemoveImportCommand ?? (myRemoveImportCommand = new RelayCommand(() => myTaxReturnController.ShowRemoveImportDataView(), () => HasActiveReturn)); }
        }

        #endregion

        #region E-File

        /// <summary>
        /// The E-File items; the parameter is one of the FilingCommands. They are enabled as the
        /// interview controller says for the open return's filings.
        /// </summary>
        public ICommand FilingCommand
        {
            get { return myFilingCommand ?? (myFilingCommand = new RelayCommand<string>(ExecuteFilingCommand, CanExecuteFilingCommand)); }
        }

        private InterviewUseCaseController InterviewController
        {
            get
            {
                MainViewModel main = myMainViewModel as MainViewModel;
                return main == null ? null : main.InterviewVM.Controller;
            }
        }

        private bool CanExecuteFilingCommand(string filingCommand)
        {
            if (!HasActiveReturn || InterviewController == null || string.IsNullOrEmpty(filingCommand))
            {
                return false;
            }
            WpfMenuItemProxy state = new WpfMenuItemProxy(new System.Windows.Controls.MenuItem());
            InterviewController.CanExecuteFilingCommand(filingCommand, state);
            return state.Enabled;
        }

        private void ExecuteFilingCommand(string filingCommand)
        {
            Logger.Instance().Trace("Executing filing command " + filingCommand);
            InterviewController.ExecuteFilingCommand(filingCommand);
        }

        #endregion
    }
}
