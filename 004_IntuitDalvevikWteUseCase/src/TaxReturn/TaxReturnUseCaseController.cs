using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Print;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Threading;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    /// TaxReturnUseCaseController.  
    /// </summary>
    public class TaxReturnUseCaseController : IDisposable
    {
        private ITaxDataModelService myTaxService;
        private TaxReturnProject myActiveTaxReturn;
        /// <summary>
        /// Static, so all controllers share one start folder. Null or empty means the configured
        /// default folder.
        /// </summary>
        private static string myBaseDir;
        private bool disposed;

        #region Events
        /// <summary>
        /// OnTaxReturnCreated will be fired 
        /// whenever a new tax return
        /// has been created via New or Open.
        /// </summary>
        public event EventHandler<TaxReturnCreatedEventArgs> TaxReturnCreated
        {
            // Synchronized locks this instance, so concurrent add and remove cannot lose a
            // handler. The backing field starts as an empty delegate, so raising it needs no null
            // check.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TaxReturnCreatedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TaxReturnCreatedEvent -= value;
            }
        }

        /// <summary>
        /// Private event storage.
        /// </summary>
        private EventHandler<TaxReturnCreatedEventArgs> TaxReturnCreatedEvent = delegate { };

        /// <summary>
        /// OnTaxReturnSaved will be fired 
        /// whenever the current tax return
        /// has been saved.
        /// </summary>
        public event EventHandler<TaxReturnSavedEventArgs> TaxReturnSaved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TaxReturnSavedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TaxReturnSavedEvent -= value;
            }
        }
        /// <summary>
        /// Private event storage.
        /// </summary>
        private EventHandler<TaxReturnSavedEventArgs> TaxReturnSavedEvent = delegate { };


        /// <summary>
        /// OnTaxReturnClosed will be the
        /// last event fired whenever the
        /// content of a tax return project
        /// has been deleted.  
        /// The active tax return project will be EMPTY!
        /// </summary>
        public event EventHandler<TaxReturnClosedEventArgs> TaxReturnClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TaxReturnClosedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TaxReturnClosedEvent -= value;
            }
        }
        /// <summary>
        /// Private event storage.
        /// </summary>
        private EventHandler<TaxReturnClosedEventArgs> TaxReturnClosedEvent = delegate { };

        /// <summary>
        /// OnTaxReturnTransfer will be 
        /// fired whenever the content of the
        /// current taxreturn was transferred/copied
        /// from another tax return.
        /// </summary>
        public event EventHandler<TaxReturnTransferEventArgs> TaxReturnTransferred
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TaxReturnTransferredEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TaxReturnTransferredEvent -= value;
            }
        }
        /// <summary>
        /// Private event storage.
        /// </summary>
        private EventHandler<TaxReturnTransferEventArgs> TaxReturnTransferredEvent = delegate { };

        /// <summary>
        /// TaxReturnDeleted will be 
        /// fired whenever a tax return
        /// has been deleted.
        /// </summary>
        public event EventHandler<EventArgs> TaxReturnDeleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.TaxReturnDeletedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.TaxReturnDeletedEvent -= value;
            }
        }
        /// <summary>
        /// Private event storage.
        /// </summary>
        private EventHandler<EventArgs> TaxReturnDeletedEvent = delegate { };

        #endregion

        #region construstor/destructor
        /// <summary>
        /// Subscribes the tax return command handlers and registers the print handlers.
        /// </summary>
        public TaxReturnUseCaseController()
        {
            // Prompt strings read afterwards use the culture of the thread that builds the
            // controller.
            UserPrompts.Culture = System.Threading.Thread.CurrentThread.CurrentCulture; 

            // Each subscription has a matching Unsubscribe in Dispose, so add or remove both
            // together.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.RequestExit, OkToExitApplication);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.NewTaxReturn, NewTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.OpenTaxReturn, OpenTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.DeleteTaxReturn, DeleteTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.TransferTaxReturn, TransferTaxReturnHandler);

            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.SaveTaxReturn, SaveTaxReturnHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.TaxReturnClosing, TaxReturnClosingHandler);
            // Note the pairing: TaxReturnClosing asks whether closing may go ahead
            // (TaxReturnClosingHandler), and TaxReturnClosed performs the close
            // (CloseTaxReturnHandler).
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.TaxReturnClosed, CloseTaxReturnHandler);

            //Print
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.PrintTaxReturn, PrintTaxReturnHandler);

            //Save PDF
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.SaveTaxReturnPDF, SaveTaxReturnPDFHandler);

            // Register the use case service interface handlers          
            this.myTaxService = TaxDataModelService.Instance;
            // The print service calls back into this instance for print, save-PDF and e-file
            // paperwork requests.
            PrintService.Instance.RegisterPrintHandler(this.InvokePrintDialog);
            PrintService.Instance.RegisterSavePDFHandler(this.InvokeSavePDFDialog);
            
            //register for EFile PDF click event on the print screen
            PrintService.Instance.RegisterEFilePaperworkPDFHandler(this.InvokeEFilePaperworkPDF);
        }
        #endregion construstor/destructor

        #region public methods
        /// <summary>
        /// Active Tax Return property will get or set the current tax return 
        /// This property is read only when not accessed, internally to the class.
        /// 
        /// When you set the active tax return and set Dirty to false, 
        /// it will make the current tax return as the same which is in tax engine.
        /// Some rules need people wait until the tax return to be saved.
        /// </summary>
        public TaxReturnProject ActiveTaxReturn
        {
            get
            {
                return this.myActiveTaxReturn;
            }
            internal set
            {
                this.myActiveTaxReturn = value;
            }
        }

        /// <summary>
        /// NewTaxReturnHandler will handle the command to create
        /// a new tax return. 
        /// </summary>
        /// <param name="sender">object that initiated the request.</param>
        /// <param name="ea">New Tax Return args.</param>
        /// <returns>Result of request true if successful or false if not.</returns>
        private object NewTaxReturnHandler(object sender, EventArgs ea)
        {
            // check to see if the active tax return is dirty
            if (this.ActiveTaxReturn != null)
            {
                // if not ok to save...cancel new
                if (!this.PromptAndSaveTaxReturn())
                {
                    return false;
                }
            }

            // if the templateId is null or empty string,
            // we will launch the select template dialog to let the user select a return template.
            NewTaxReturnEventArgs args = ea as NewTaxReturnEventArgs;

            // cache copy of current tax return..so if the new one gets created...we can delete properly
            TaxReturnProject returnToDelete = this.ActiveTaxReturn;

            // ea must be a NewTaxReturnEventArgs. Any other type leaves args null and this line
            // throws.
            if (string.IsNullOrEmpty(args.TaxReturnTemplate))
            {
                TaxReturnPresenter presenter;
                presenter = new TaxReturnPresenter();
                presenter.AddGroupTemplateFilter(new AgencyScopeGroupTemplateFilter(GroupTemplate.AgencyScopeType.Federal));
                presenter.AddGroupTemplateFilter(new SpecificGroupTemplateFilter(ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.UseCase.TaxReturn.FilterGroupTemplate", string.Empty)));
                using (SelectGroupTemplateDialog dialog = new SelectGroupTemplateDialog(presenter))
                {
                    // When the dialog already has a template after construction, that template is
                    // used without showing the dialog.
                    if (dialog.Template != null)
                    {
                        args.TaxReturnTemplate = dialog.Template.Id;
                    }
                    else
                    {
                        object modalDialogResult = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, new FormDialogPromptProxy(dialog), new EventArgs());
                        // A null result counts as a cancel.
                        if (modalDialogResult != null && (DialogResult)modalDialogResult == DialogResult.OK)
                        {
                            args.TaxReturnTemplate = dialog.Template.Id;
                        }           
                    }
                }

                // Still no template means the user cancelled. Nothing has changed and the current
                // return stays active.
                if (string.IsNullOrEmpty(args.TaxReturnTemplate))
                {
                    return false;
                }
                else
                {
                    // This applies only when the template came from the dialog. In the Standard
                    // edition with at least one existing return, TaxReturnUpgrade is published and
                    // true is returned without creating a return.
                    if ((int)EntitlementService.Instance.EntitledEdition == (int)VariantConst.EditionNames.EasyStart &&
                        presenter.GetExistingReturns(null).Count > 0)
                    {
                        UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnUpgrade, this, new EventArgs());
                        return true;
                    }
                }
            }

            // Configure the context for the tax return project to create
            try
            {
                // fire event to launch progress bar
                UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress,
                    this,
                    new ProgressEventArgs("newtaxreturn", UserPrompts.ProgressNewTaxReturn, true));

                CreateTaxReturnProjectContext context;
                context = new CreateTaxReturnProjectContext(this.myTaxService.ActiveRuntime.Id);
                context.GroupTemplateId = args.TaxReturnTemplate;
                // The data service and this controller must point at the same project. Both prompt
                // routines compare the two with Equals and always prompt when they differ.
                this.myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn = this.myTaxService.CreateTaxReturnProject(context);
                EntitlementService.Instance.TaxReturnProjectCreated();
                // Raised before the old project is deleted, so handlers still receive a live
                // returnToDelete in the args.
                this.TaxReturnCreatedEvent(this, new TaxReturnCreatedEventArgs(this.ActiveTaxReturn, DisplayTaxReturnMode.NewReturn, returnToDelete, args.Mode, context.GroupTemplateId));

                // delete the old project if it was there...
                if (returnToDelete != null)
                {
                    // The old project is deleted only after the new one was created. If creation
                    // throws, ActiveTaxReturn still refers to the old return, which is left
                    // intact.
                    TaxReturnProjectContext deleteContext = new TaxReturnProjectContext(returnToDelete);
                    this.myTaxService.DeleteTaxReturnProject(deleteContext);
                }

                return true;
            }
            catch (ServiceOperationException ex)
            {
                Logger.Instance().Error(ex);
                // Codes other than these two are only logged. No alert is shown and false is
                // returned.
                switch ((ExceptonCodes)ex.Code)
                {
                    case ExceptonCodes.InvalidGroupTemplateId:
                        StringBuilder prompt = new StringBuilder();
                        prompt.AppendFormat(UserPrompts.InvalidGroupTemplate, args.TaxReturnTemplate);
                        UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt,
                            this,
                            new AlertEventArgs(prompt.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        break;
                    case ExceptonCodes.InvalidTaxReturnProjectId:
                        UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt,
                            this,
                            new AlertEventArgs(UserPrompts.FailCreateReturnUnknownReason, MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Static property to control where the file dialogs default to.
        /// </summary>
        internal static string DefaultDirectory
        {
            get
            {
                // Without a remembered folder, the configured default is used with its folder
                // macros replaced.
                string baseDir = string.IsNullOrEmpty(myBaseDir) ? FolderMapperStrategy.ReplaceMacroFolder(UserPrompts.DefaultDirectory) : myBaseDir;
                try
                {
                    if (!Directory.Exists(baseDir))
                    {
                        // The folder is created on first use.
                        Directory.CreateDirectory(baseDir);
                    }
                }
                catch (NotSupportedException ex)
                {
                    // Only these two errors fall back to the Personal folder. Any other exception
                    // reaches the caller.
                    Logger.Instance().Error(ex);
                    baseDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                catch (IOException ex)
                {
                    Logger.Instance().Error(ex);
                    baseDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                return baseDir;
            }
            set
            {
                try
                {
                    // protect to make sure we haven't reset the base dir to an empty string, because of something funky in the directory/path
                    if (string.IsNullOrEmpty(value))
                    {                        
                        // Null or empty resets to the configured default.
                        myBaseDir = value;
                    }
                    else
                    {
                        // specify an already existing directory.
                        if (Directory.Exists(value))
                        {                           
                            myBaseDir = value; //set as is
                        }

                        // get directory name from file name
                        string directory = Path.GetDirectoryName(value);
                        // For a file path, the folder is kept: "C:\Returns\Doe J.tax" gives
                        // "C:\Returns". A folder that does not exist leaves the previous value.
                        if (Directory.Exists(directory))
                        {                            
                            myBaseDir = directory; //set to dir for file name
                        }          
                    }
                }
                catch (ArgumentException ex)
                {
                    // A malformed or overlong path is only logged, and the previous folder stays.
                    Logger.Instance().Error("Can't set default save directory to match where file was opened");
                    Logger.Instance().Error(ex);
                }
                catch (PathTooLongException ex)
                {
                    Logger.Instance().Error("Can't set default save directory to match where file was opened");
                    Logger.Instance().Error(ex);
                }
            }
        }

        /// <summary>
        /// OpenTaxReturnHandler will handle the command to open an 
        /// existing tax return instance. 
        /// </summary>
        /// <param name="sender">Object that initiated the request.</param>
        /// <param name="ea">Open Tax Return args.</param>
        /// <returns>Result of request true if successful or false if not.</returns>
        private object OpenTaxReturnHandler(object sender, EventArgs ea)
        {
            OpenTaxReturnEventArgs args = ea as OpenTaxReturnEventArgs;

            // check to see if the active tax return is dirty
            if (this.ActiveTaxReturn != null)
            {
                // if not ok to save...cancel open
                if (!this.PromptAndSaveTaxReturn())
                {
                    return false;
                }
            }

            // cache copy of current tax return..so if the open succeeds...we can delete properly
            TaxReturnProject returnToDelete = this.ActiveTaxReturn;

            // first bring up select file dialog
            // if filename is empty string then browse for file
            if (string.IsNullOrEmpty(args.FileName) && (args.RecoverContext == null))
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.InitialDirectory = DefaultDirectory;
                fileDialog.DefaultExt = UserPrompts.DefaultExtension;
                fileDialog.Filter = UserPrompts.SaveDialogFilter;
                fileDialog.Title = UserPrompts.OpenDialogTitle;
                fileDialog.SupportMultiDottedExtensions = true;
                fileDialog.ValidateNames = true;                      
                CommonDialogPromptProxy dialogProxy = new CommonDialogPromptProxy(fileDialog);
                object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());

                // (Click 'OK')
                if (result != null && DialogResult.OK == (DialogResult)result)
                {                   
                    args.FileName = fileDialog.FileName;
                }
                else
                {
                    return false;
                }
            }

            args.FileName = PathFinder.GetLongFileNameFromShort(args.FileName);

            // Configure the context for the tax return project to open
            // Set the source tax return project context
            CreateTaxReturnProjectContext context =
                new CreateTaxReturnProjectContext(this.myTaxService.ActiveRuntime);
            context.PersistenceName = args.FileName;
            context.RecoverContext = args.RecoverContext;

            // attempt to open
            // fire event to launch progress bar
            while (true)
            {
                try 
                { 
                    UseCaseMeditor.EventMediator.Publish(UseCaseEvents.Progress,
                        this,
                        new ProgressEventArgs("opentaxreturn", UserPrompts.ProgressOpenTaxReturn, true));

                    this.myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn = this.myTaxService.CreateTaxReturnProject(context);
                    EntitlementService.Instance.TaxReturnProjectCreated();
                    this.TaxReturnCreatedEvent(this, new TaxReturnCreatedEventArgs(this.ActiveTaxReturn, DisplayTaxReturnMode.NewReturn, returnToDelete, args.Mode));

                    if (returnToDelete != null)
                    {
                        // delete the previously open tax return project
                        TaxReturnProjectContext deleteContext = new TaxReturnProjectContext(returnToDelete);
                        this.myTaxService.DeleteTaxReturnProject(deleteContext);
                    }

                    // set the default directoyr for the save file dialog
                    DefaultDirectory = this.ActiveTaxReturn.PersistenceName;

                    return true;
                }
                catch (AuthenticationServiceOperationException ex)
                {
                    // Setup the Authentication Context passing the relevant information 
                    // (filename in this case)
                    AuthenticationContext authContext = new AuthenticationContext();
                    authContext.FileName = context.PersistenceName;
                    authContext.ResultCode = (AuthenticationResultCode)ex.Code;

                    // the DECRYPTION_KEY_INVALID is generated from the data layer for 
                    // a file that requires a password (i.e. from a Return Bank)
                    // Provide any credentials that might already exist to the Auth Context
                    authContext.Credentials = context.Credentials;
                    // Cancelling the password dialog ends the open with false. The previous return
                    // stays active and nothing was deleted.
                    if (this.PromptForCredentials(ref authContext))
                    {
                        // repopulate the credentials of the context with the one
                        // provided by the handler.  If it's still not valid then 
                        // we'll end up re-reporting the same exception and the
                        // View should go through another iteration.
                        context.Credentials = authContext.Credentials;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (ServiceOperationException ex)
                {
                    Logger.Instance().Error(ex);
                    StringBuilder prompt = new StringBuilder();
                    // This is the alert for Unknown and any unlisted code. The cases
                    // below overwrite its text, buttons and icon.
                    AlertEventArgs eventArgs = new AlertEventArgs(UserPrompts.FailCreateReturnUnknownReason, MessageBoxButtons.OK);

                    switch ((ExceptonCodes)ex.Code)
                    {
                        case ExceptonCodes.InvalidGroupTemplateId:
                            prompt.AppendFormat("{0}", UserPrompts.OpenUnknownTemplate);
                            prompt.AppendLine();
                            prompt.AppendLine();
                            prompt.AppendFormat("{0}", UserPrompts.OpenUnknownTemplateSuggestion);
                            eventArgs.Prompt = prompt.ToString();
                            eventArgs.Buttons = MessageBoxButtons.OK;
                            eventArgs.Icon = MessageBoxIcon.Warning;
                            eventArgs.LegacyError = ex.LegacyCode;
                            break;
                        case ExceptonCodes.InvalidFormat:
                            eventArgs.Prompt = UserPrompts.OpenInvalidFormat;
                            eventArgs.Icon = MessageBoxIcon.Warning;
                            eventArgs.LegacyError = ex.LegacyCode;
                            break;
                        case ExceptonCodes.InvalidTaxReturnProjectId:
                            prompt.AppendFormat("{0}", UserPrompts.FailCreateReturnUnknownReason);
                            eventArgs.Prompt = prompt.ToString();
                            eventArgs.Buttons = MessageBoxButtons.OK;
                            eventArgs.Icon = MessageBoxIcon.Warning;
                            eventArgs.LegacyError = ex.LegacyCode;
                            break;
                        case ExceptonCodes.ReadOnly:
                            eventArgs.Prompt = UserPrompts.OpenReadOnly;
                            eventArgs.Buttons = MessageBoxButtons.OK;
                            eventArgs.Icon = MessageBoxIcon.Warning;
                            eventArgs.LegacyError = ex.LegacyCode;
                            break;
                        case ExceptonCodes.Unknown:
                        default:
                            break;
                    }
                    UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, eventArgs);
                    // Every service error other than authentication ends the open. The previous
                    // return stays active.
                    return false;
                }
            }
        }

        /// <summary>
        /// Delete a tax return/client from the database.
        /// </summary>
        /// <param name="sender">the object initiating the request.</param>
        /// <param name="ea">delete tax return event args which includes the friendly name of the file.</param>
        /// <returns>result of the handler as 'true' if it completed.</returns>
        private object DeleteTaxReturnHandler(object sender, EventArgs ea)
        {
            bool success = true;  // if a file delete is not requested, this should be considered a success

            DeleteTaxReturnEventArgs args = ea as DeleteTaxReturnEventArgs;

            //delete all informations of a tax return
            TaxReturnService.Instance.DeleteReturn(args.FileName, args.TemplateId);

            if (args.FileDelete)
            {
                try
                {
                    // File.Delete does not throw for a file that does not exist, so an already
                    // missing file still counts as success.
                    File.Delete(args.FileName);
                }
                catch (Exception ex)
                {
                    // A failed file delete is only logged and reported through the false result.
                    // TaxReturnDeleted is still raised.
                    Logger.Instance().Error(ex);

                    success = false;
                }
            }

            //after delete, notify search criteria
            TaxReturnDeletedEvent(this, new EventArgs());
            return success;
        }

        /// <summary>
        /// Transfer a tax return, a/k/a Copy Return From...
        /// </summary>
        /// <param name="sender">object initializing the request.</param>
        /// <param name="ea">transfer tax return args, containing file name to transfer.</param>
        /// <returns>result of the transfer event, 'true' if completed.</returns>
        private object TransferTaxReturnHandler(object sender, EventArgs ea)
        {
            // check to see if the active tax return is dirty
            if (this.ActiveTaxReturn != null)
            {
                // if not ok to save...cancel transfer
                if (!this.PromptAndTransferTaxReturn())
                {
                    return false;
                }
            }

            TransferTaxReturnEventArgs args = ea as TransferTaxReturnEventArgs;

            // cache copy of current tax return..so if the tranfer succeeds...we can delete properly
            TaxReturnProject returnToDelete = this.ActiveTaxReturn;

            // first bring up select file dialog
            // if filename is empty string then browse for file
            if (string.IsNullOrEmpty(args.FileNameToTransfer))
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.InitialDirectory = DefaultDirectory;
                fileDialog.DefaultExt = UserPrompts.DefaultExtension;
                fileDialog.Filter = "*" + UserPrompts.DefaultTransferExtension + "|*" + UserPrompts.DefaultTransferExtension;
                fileDialog.Title = UserPrompts.TransferDialogTitle;
                fileDialog.SupportMultiDottedExtensions = true;
                fileDialog.ValidateNames = true;
                CommonDialogPromptProxy dialogProxy = new CommonDialogPromptProxy(fileDialog);
                object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());

                // (Click 'OK')
                if (result != null && DialogResult.OK == (DialogResult)result)
                {                    
                    args.FileNameToTransfer = fileDialog.FileName;
                }
                else
                {
                    return false;
                }

                // DoEvents processes pending window messages, such as the repaint after the file
                // dialog closes, before the transfer runs.
                Application.DoEvents();
            }

            // Configure the transfer tax return project context
            TransferTaxReturnProjectContext context = new TransferTaxReturnProjectContext(returnToDelete);
            context.FileNameToTransfer = args.FileNameToTransfer;

            // attempt to transfer
            while (true)
            {
                try
                {
                    // The transferred project becomes active in both the service and this
                    // controller.
                    this.myTaxService.ActiveTaxReturnProject = this.ActiveTaxReturn = this.myTaxService.TransferTaxReturnProject(context);
                    this.TaxReturnTransferredEvent(this, new TaxReturnTransferEventArgs(this.ActiveTaxReturn, DisplayTaxReturnMode.UpdatedData));
                    return true;
                }
                catch (AuthenticationServiceOperationException ex)
                {
                    // Setup the Authentication Context passing the relevant information 
                    // (filename in this case)
                    AuthenticationContext authContext = new AuthenticationContext();
                    authContext.FileName = context.FileNameToTransfer;
                    authContext.ResultCode = (AuthenticationResultCode)ex.Code;

                    // the DECRYPTION_KEY_INVALID is generated from the data layer for 
                    // a file that requires a password (i.e. from a Return Bank)
                    // Provide any credentials that might already exist to the Auth Context
                    authContext.Credentials = context.Credentials;
                    if (this.PromptForCredentials(ref authContext))
                    {
                        // repopulate the credentials of the context with the one
                        // provided by the handler.  If it's still not valid then 
                        // we'll end up re-reporting the same exception and the
                        // View should go through another iteration.
                        context.Credentials = authContext.Credentials;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (ServiceOperationException ex)
                {
                    // Other service errors are only logged. No alert is shown.
                    Logger.Instance().Error(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Shows the dialog to modify the credentials.
        /// </summary>
        public void ModifyCredentials()
        {
            ModifyCredentialsView view = new ModifyCredentialsView();
            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
        }

        /// <summary>
        /// Pops the password dialog.
        /// </summary>
        /// <param name="authContext">The authentication context.</param>
        /// <returns>a true or false depending on the user's choice.</returns>
        private bool PromptForCredentials(ref AuthenticationContext authContext)
        {
            if (authContext == null)
            {
                throw new ArgumentNullException("authContext");
            }

            PromptForCredentialsPresenter presenter = new PromptForCredentialsPresenter(
                authContext.FileName,
                authContext.Credentials);

            PromptForCredentialsView view = new PromptForCredentialsView(presenter);
            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
            if (result != null && DialogResult.OK == (DialogResult)result)
            {
                // The credentials change only when the user clicks OK. Otherwise authContext keeps
                // what it had.
                authContext.Credentials = presenter.Credentials;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pops the remove import data dialog.
        /// </summary>
        public void ShowRemoveImportDataView()
        {
            RemoveImportView view = new RemoveImportView();
            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
        }

        private bool PromptAndTransferTaxReturn()
        {
            if (this.ActiveTaxReturn != null)
            {
                AlertEventArgs result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, new AlertEventArgs(UserPrompts.TransferWarnOverwrite, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) as AlertEventArgs;
                if (result != null)
                {
                    switch (result.Result)
                    {
                        case DialogResult.No:
                            return false;
                        case DialogResult.Yes:
                            return true;
                    }
                }
            }

            // No active return, no answer, or any answer besides Yes or No counts as a refusal.
            return false;
        }

        /// <summary>
        /// Utility routine to attempt to create a default filename
        /// based on the name patterns found in the configurationInfo.config file
        /// </summary>
        /// <returns>A string containing the best guess of the default file name to use on a Save operation</returns>
        private string DefaultFileName()
        {
            // Once saved, the full existing path is reused as the suggested name.
            if (!string.IsNullOrEmpty(this.ActiveTaxReturn.PersistenceName))
            {
                return this.ActiveTaxReturn.PersistenceName;
            }

            // return a default filename built from the configured pattern,
            // replacing the payer name, business name, return name, return type
            // and tax year placeholders and removing characters not allowed in file names

            string defaultSaveDirectory = string.Empty;
            try
            {
                // see if there's a specified pattern in the configurationInfo.config file
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                string defaultFileNamePattern = config.GetString("Intuit.Dalvevik.Wte.UseCase.TaxReturn.DefaultFileNamePattern", string.Empty);
                if (!string.IsNullOrEmpty(defaultFileNamePattern))
                {
                    string lastName = string.Empty;
                    string firstName = string.Empty;
                    string firstInitial = string.Empty;
                    string businessName = string.Empty;

                    TaxPayerInfo taxPayerInfo = this.myTaxService.GetTaxPayer(new TaxReturnProjectContext(this.ActiveTaxReturn));
                    // With no payer, all name placeholders become empty.
                    if (taxPayerInfo.Payer.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].BusinessName))
                        {
                            businessName = taxPayerInfo.Payer[0].BusinessName;
                        }

                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].LastName))
                        {
                            lastName = taxPayerInfo.Payer[0].LastName;
                        }

                        if (!string.IsNullOrEmpty(taxPayerInfo.Payer[0].FirstName))
                        {
                            firstName = taxPayerInfo.Payer[0].FirstName;
                        }

                        // Without a last name, the whole first name stands in for the initial.
                        // Example: FirstName "Jane" alone gives FirstInitial "Jane".
                        if (string.IsNullOrEmpty(lastName))
                        {
                            firstInitial = firstName;
                        }
                        else if (!string.IsNullOrEmpty(firstName) && firstName.Length > 0)
                        {
                            firstInitial = firstName.Substring(0, 1);
                        }
                    }

                    // Payee and its Template are read without a null check. Only
                    // ServiceOperationException is caught below.
                    string returnName = taxPayerInfo.Payee.Template.ShortName;
                    string taxYear = taxPayerInfo.Payee.Template.TaxYear;
                    string returnType = taxPayerInfo.Payee.Template.ReturnType;

                    StringBuilder defaultSaveName = new StringBuilder(defaultFileNamePattern);
                    defaultSaveName.Replace("{LastName}", lastName);
                    // The underscore forms add a leading space only when the value is non-empty,
                    // so missing parts leave no stray spaces. Example: the pattern
                    // "{LastName}{_FirstInitial}{_BusinessName}" with LastName "Doe", FirstName
                    // "Jane" and no business name gives "Doe J".
                    defaultSaveName.Replace("{_LastName}", string.IsNullOrEmpty(lastName) ? "" : " " + lastName);
                    defaultSaveName.Replace("{FirstName}", firstName);
                    defaultSaveName.Replace("{_FirstName}", string.IsNullOrEmpty(firstName) ? "" : " " + firstName);
                    defaultSaveName.Replace("{FirstInitial}", firstInitial);
                    defaultSaveName.Replace("{_FirstInitial}", string.IsNullOrEmpty(firstInitial) ? "" : " " + firstInitial);
                    defaultSaveName.Replace("{BusinessName}", businessName);
                    defaultSaveName.Replace("{_BusinessName}", string.IsNullOrEmpty(businessName) ? "" : " " + businessName);
                    defaultSaveName.Replace("{ReturnName}", returnName);
                    defaultSaveName.Replace("{ReturnType}", returnType);
                    defaultSaveName.Replace("{_ReturnType}", string.IsNullOrEmpty(returnType) ? "" : " " + returnType);
                    defaultSaveName.Replace("{TaxYear}", taxYear);

                    // Characters Windows does not allow in file names are handled after
                    // substitution, so both the pattern and the payer data are covered. "/"
                    // becomes " & ", so "Doe/Roe" gives "Doe & Roe". Dropping "\" keeps the name
                    // from pointing into a subfolder.
                    defaultSaveName.Replace(@"\", "");
                    defaultSaveName.Replace("/", " & ");
                    defaultSaveName.Replace(":", "");
                    defaultSaveName.Replace("*", "");
                    defaultSaveName.Replace("?", "");
                    defaultSaveName.Replace("\"", "");
                    defaultSaveName.Replace("<", "");
                    defaultSaveName.Replace(">", "");
                    defaultSaveName.Replace("|", "");

                    defaultSaveDirectory = defaultSaveName.ToString();
                }
                else
                {
                    Logger.Instance().Error(string.Format("Missing Default File Name Pattern '{0}' entry in WNTA Configuration", "Intuit.Dalvevik.Wte.UseCase.TaxReturn.DefaultFileNamePattern"));
                }
            }
            catch (ServiceOperationException ex)
            {
                Logger.Instance().Error(ex);
            }

            // Despite the variable name, this holds a file name. It is empty when the pattern is
            // missing or the service fails, leaving the save dialog with no suggestion.
            return defaultSaveDirectory;
        }

        /// <summary>
        /// Save the active tax return.
        /// </summary>
        /// <param name="sender">The source that initiated the save.</param>
        /// <param name="ea">arguments</param>
        /// <returns>result of the retult.</returns>
        private object SaveTaxReturnHandler(object sender, EventArgs ea)
        {
            if (ea == null)
            {
                throw new ArgumentNullException("ea");
            }

            // expect args...
            SaveTaxReturnEventArgs args = ea as SaveTaxReturnEventArgs;
            // An argument that is not a SaveTaxReturnEventArgs is rejected the same way as null.
            if (args == null)
            {
                throw new ArgumentNullException("ea");
            }

            // check for specific send otherwise default to active
            TaxReturnProject activeReturn = (args.TaxReturn == null) ? this.ActiveTaxReturn : args.TaxReturn;

            if (activeReturn == null)
            {
                throw new InvalidOperationException("No Active Tax Return");
            }

            string fileName = activeReturn.PersistenceName;
            // SaveAs always shows the dialog. Otherwise only a return that was never saved does.
            if (string.IsNullOrEmpty(fileName) || args.SaveAs)
            {
                // Invoke the common dialog service for a save file dialog
                // passing fileDialog to the use case for processing...

                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.SupportMultiDottedExtensions = true;
                saveDialog.DefaultExt = UserPrompts.DefaultExtension;
                saveDialog.Filter = UserPrompts.SaveDialogFilter;
                saveDialog.InitialDirectory = DefaultDirectory;
                saveDialog.Title = UserPrompts.SaveDialogTitle;
                saveDialog.SupportMultiDottedExtensions = true;
                saveDialog.ValidateNames = true;
                saveDialog.FileName = this.DefaultFileName();
                CommonDialogPromptProxy dialogProxy = new CommonDialogPromptProxy(saveDialog);
                // The sender owns the dialog when it is a window. Otherwise the parent is null.
                dialogProxy.Parent = sender as IWin32Window;

                object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());

                // (Click 'OK')
                if (result != null && DialogResult.OK == (DialogResult)result)
                {
                    fileName = saveDialog.FileName;                    
                }
                else
                {
                    // A cancelled dialog saves nothing. Callers such as the save prompt then stop.
                    return false;
                }
            }

            try
            {
                // Configure the context for saving the project.
                PersistTaxReturnProjectContext persistentContext = new PersistTaxReturnProjectContext(activeReturn, fileName);
                // make sure persistencename is set
                TaxReturnProject savedReturn = this.myTaxService.PersistTaxReturnProject(persistentContext);
                if (object.ReferenceEquals(activeReturn, this.ActiveTaxReturn))
                {
                    this.ActiveTaxReturn = savedReturn;
                }
                this.TaxReturnSavedEvent(this, new TaxReturnSavedEventArgs(savedReturn));
                
                // reset the base for all file dialogs to be the last place the user saved a file 
                DefaultDirectory = persistentContext.PersistenceName;
            }
            catch (ServiceOperationException ex)
            {
                Logger.Instance().Error(ex);

                AlertEventArgs eventArgs = new AlertEventArgs(UserPrompts.FailSaveReturnUnkownReason, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                eventArgs.LegacyError = ex.LegacyCode;

                StringBuilder prompt = new StringBuilder();
                // The alert reads SaveFailed, a blank line, then the reason. Example: for a full
                // disk it is SaveFailed, two new lines, then SaveDiskFull.
                prompt.AppendFormat("{0}{1}{2}", UserPrompts.SaveFailed, Environment.NewLine, Environment.NewLine);

                switch ((ExceptonCodes)ex.Code)
                {
                    case ExceptonCodes.ReadOnly:
                        prompt.AppendFormat("{0}", UserPrompts.SaveReadOnlyFile);
                        break;
                    case ExceptonCodes.Full:
                        prompt.AppendFormat("{0}", UserPrompts.SaveDiskFull);
                        break;
                    default:
                        prompt.AppendFormat("{0}", UserPrompts.FailSaveReturnUnkownReason);
                        break;
                }

                eventArgs.Prompt = prompt.ToString();

                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, eventArgs);

                return false;
            }

            return true;
        }

        /// <summary>
        /// TaxReturnClosingHandler will handle the command to check for
        /// a closing active tax return.
        /// </summary>
        /// <param name="sender">Object that initiated the request.</param>
        /// <param name="ea">TaxReturnClosing args.</param>
        /// <returns>Result of request true if successful or false if not event will return null.</returns>
        private object TaxReturnClosingHandler(object sender, EventArgs ea)
        {
            // check to see if the active tax return is dirty
            if (this.ActiveTaxReturn != null)
            {
                // if not ok to save...cancel closing
                if (!this.PromptAndSaveTaxReturn())
                {
                    return false;
                }
            }

            // Returns null, not true, to allow the close. OkToExitApplication treats only a null
            // result as permission and then publishes TaxReturnClosed; false vetoes the close.
            return null;
        }

        /// <summary>
        /// Prompts and saves the tax return.
        /// </summary>
        /// <returns>result of the save.</returns>
        private bool PromptAndSaveTaxReturn()
        {
            // before prompting and saving, we need to check for EFiled incomplete returns
            return this.PromptEFNotFinished() && this.PromptAndSaveTaxReturn_Normal();
        }

        /// <summary>
        /// Prompt the user to save the tax return.
        /// </summary>
        /// <returns>result of the save.</returns>
        private bool PromptAndSaveTaxReturn_Normal()
        {
            // Called only after PromptEFNotFinished allowed continuing. PromptAndSaveTaxReturn
            // joins the two with &&, so a Cancel there means this save prompt is never shown.
            if (this.ActiveTaxReturn != null)
            {
                TaxReturnProject dataModelActiveTaxReturn = this.myTaxService.ActiveTaxReturnProject;
                // The prompt is skipped only when the data service still holds this same project
                // and it is not dirty. If the service holds a different project, the user is
                // always asked.
                if (dataModelActiveTaxReturn != null && dataModelActiveTaxReturn.Equals(this.ActiveTaxReturn))
                {
                    if (!dataModelActiveTaxReturn.Dirty)
                    {
                        return true;
                    }
                }

                AlertEventArgs result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, new AlertEventArgs(UserPrompts.SaveFile, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) as AlertEventArgs;
                if (result != null)
                {
                    switch (result.Result)
                    {
                        // No discards changes and lets the caller proceed. Yes returns the save
                        // result, so a cancelled save dialog or a failed save aborts the caller.
                        // Cancel or no answer falls through to false.
                        case DialogResult.No:
                            return true;
                        case DialogResult.Yes:
                            // Empty args mean the active return is used, and the dialog appears
                            // only if that return was never saved.
                            return (bool)this.SaveTaxReturnHandler(this, new SaveTaxReturnEventArgs());
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Prompts the unfinished eFiled tax return.
        /// </summary>
        /// <returns>result of the prompt.</returns>
        private bool PromptEFNotFinished()
        {
            if (this.ActiveTaxReturn != null)
            {
                TaxReturnProject dataModelActiveTaxReturn = this.myTaxService.ActiveTaxReturnProject;
                IList<ReturnStatus> returnStatus = this.myTaxService.GetReturnStatuses(new TaxReturnProjectContext(this.ActiveTaxReturn));
                bool hasFed = false;
                int stateCount = 0;
                int incompleteCount = 0;                
                foreach (ReturnStatus status in returnStatus)
                {
                    if (status.Template.AgencyScope == GroupTemplate.AgencyScopeType.Federal)
                    {
                        if (!hasFed)
                        {
                            // Once hasFed becomes true it stays true, so any federal status that
                            // is not e-filed selects the federal-and-state wording.
                            hasFed = !status.EFiled;
                        }
                    }

                    if (status.Template.AgencyScope != GroupTemplate.AgencyScopeType.Federal)
                    {
                        incompleteCount += 1;
                        // stateCount counts only non-federal statuses that are paid but not yet
                        // e-filed.
                        stateCount += (status.EFiled || !status.EFiledPaid) ? 0 : 1;
                    }
                }

                // The prompt is skipped only when the service holds this same project and
                // stateCount is 0. Example: two states where one is EFiledPaid but not yet EFiled
                // give stateCount 1, so the prompt appears. If the service holds a different
                // project, the prompt always appears.
                if (dataModelActiveTaxReturn != null && dataModelActiveTaxReturn.Equals(this.ActiveTaxReturn))
                {
                    if (stateCount == 0)
                    {
                        return true;
                    }
                }

                string promptText = string.Empty;
                if (hasFed)
                {
                    promptText = UserPrompts.EFIncompleteFedandState;
                }
                else
                {
                    // incompleteCount counts every non-federal status, e-filed or not. Here it
                    // only picks the singular wording (exactly one) or the plural wording.
                    promptText = incompleteCount == 1 ? UserPrompts.EFIncompleteState : UserPrompts.EFIncompleteStates;
                }

                AlertEventArgs eventArgs = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.AlertPrompt, this, new AlertEventArgs(promptText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)) as AlertEventArgs;
                if (eventArgs != null)
                {
                    switch (eventArgs.Result)
                    {
                        case DialogResult.OK:
                            return true;
                        case DialogResult.Cancel:
                            return false;
                    }
                }
            }

            // With no active return, or an answer other than OK or Cancel (including no answer),
            // the caller may continue.
            return true;
        }

        #endregion public methods

        #region internal, and private methods
        /// <summary>
        /// OkToExitApplication will ask the user to check if ok to exit app.
        /// and then process that information.
        /// </summary>
        /// <param name="sender">We are not interested in.</param>
        /// <param name="args">Not currently used.</param>
        /// <returns>true if ok to exit otherwise false.</returns>
        private object OkToExitApplication(object sender, EventArgs args)
        {
            // A null answer means the close was allowed. false means the user cancelled, and it is
            // passed back so the exit stops.
            object cancel = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosing, this, new TaxReturnClosingEventArgs());

            // be sure to notify the interested parties if the close was allowed
            if (cancel == null)
            {
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.TaxReturnClosed, this, new TaxReturnClosedEventArgs(true));
            }

            return cancel;
        }

        /// <summary>
        /// CloseTaxReturnHandler will fire the TaxReturnClosed event and
        /// shutdown the tax return accordingly.
        /// </summary>
        /// <param name="sender">the source of the event request according to the Mediator pattern.</param>
        /// <param name="e">the associated arguments for this closed event.</param>
        /// <returns>always returns null</returns>
        private object CloseTaxReturnHandler(object sender, EventArgs e)
        {
            // e must be a TaxReturnClosedEventArgs, because the next line writes to it.
            TaxReturnClosedEventArgs args = e as TaxReturnClosedEventArgs;
            // Handlers receive the closing return in args. It is null when no return was open.
            args.TaxReturn = this.ActiveTaxReturn;

            // Reset various states for Toolbar
            TaxReturnClosedEvent(this, args);

            // We are notifying our service that a tax return was closed so memory
            // can be deallocated
            if (this.ActiveTaxReturn != null)
            {
                // after a tax return has been closed
                // delete the tax return project from the runtime
                try
                {
                    // This runs after the event, so handlers can still read the project. A failed
                    // delete is only logged, and the active return is cleared either way.
                    this.myTaxService.DeleteTaxReturnProject(new TaxReturnProjectContext(this.ActiveTaxReturn));
                }
                catch (ServiceOperationException ex)
                {
                    Logger.Instance().Error("exception thrown deleting tax return project");
                    Logger.Instance().Error(ex);
                }

                this.ActiveTaxReturn = null;
            }

            return null;
        }

        /// <summary>
        /// This routine will update the specified MenuItem with sub menu options
        /// of the Recent Files that were last opened by the WTA application.
        /// The file name is stored in the tax data as a Preference.
        /// </summary>
        /// <param name="recentFiles">MenuItem which is send as a reference because it is an interface</param>
        /// <param name="justRemove">only remove siblings, don't add</param>
        public void UpdateRecentFilesMenuItem(IMenuItem recentFiles, bool justRemove)
        {
            if (recentFiles == null)
            {
                throw new ArgumentNullException("recentFiles");
            }

            // MergeIndex marks where the entries go. -1 means unset and is rejected.
            if (recentFiles.MergeIndex == -1)
            {
                throw new InvalidOperationException("menu item MergeIndex must be set");
            }

            TaxReturnPresenter treturnPresenter = new TaxReturnPresenter();
            // The comparer decides which returns fill the four slots.
            treturnPresenter.ExistingReturnSortComparer = new MostRecentlyUsedExistingReturnComparer();
            IList<ReturnInfo> files = treturnPresenter.GetExistingReturns(null);
            // Old entries are removed first, also when justRemove is set.
            recentFiles.RemoveSiblings(recentFiles.MergeIndex);

            // start with 1
            int index = 1;
            if (justRemove)
            {
                return;
            }

            foreach (ReturnInfo file in files)
            {
                IMenuItem subMenu = recentFiles.NewMenuItem();
                subMenu.MergeIndex = recentFiles.MergeIndex;
                // "&" makes the number the access key. Example: "&1 Doe J" shows "1 Doe J" with
                // the 1 underlined.
                subMenu.Text = "&" + index.ToString() + " " + file.DisplayName;

                // convert delegate to an event to allow lazy loading
                subMenu.RegisterClick(OpenRecentFile);

                // add the complete filename to the tag as a string...needed cuz we are really dynamic with this...paying the price for data tables...
                subMenu.Tag = file.FileName;
                // Tag carries the full path that OpenRecentFile passes to the open handler.
                recentFiles.InsertMenuItem(recentFiles.MergeIndex, subMenu);
                index++;

                // At most four entries are added. index runs from 1 to 4, so with six returns only
                // the first four in sorted order appear.
                if (index > 4)
                {
                    break;
                }
            }

            // make sure there is something there
            if (files.Count == 0)
            {
                // A disabled placeholder keeps the submenu from being empty.
                IMenuItem placeholder = recentFiles.NewMenuItem();
                placeholder.MergeIndex = recentFiles.MergeIndex;
                placeholder.Enabled = false;
                placeholder.Text = UserPrompts.RecentFileMenuText;
                recentFiles.InsertMenuItem(recentFiles.MergeIndex, placeholder);
            }
        }

        // begin print -------------------------------------------------------
        /// <summary>
        /// Print the tax return.
        /// </summary>
        /// <param name="sender">The source that initiated the print.</param>
        /// <param name="e">Arguments.</param>
        /// <returns>result of the retult.</returns>
        public object PrintTaxReturnHandler(object sender, EventArgs e)
        {
            return this.InvokePrintDialog(new PrintRequestContext());
        }

        private bool InvokePrintDialog(PrintRequestContext context)
        {
            PrintView view = new PrintView(context.IsFileableOnly, context.SelectedFormSet);
            view.PrintViewPresenter.FilterFormSet = context.FilterFormSet;

            // Only with FilterFormSet is the print list from the request handed to the presenter.
            if (view.PrintViewPresenter.FilterFormSet)
            {
                // UC-only getter/setter that we use when invoked from Core
                view.PrintViewPresenter.PrintFormSetFromCore = context.PrintList;
            }

            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
            // Returns true whatever the user chose in the dialog.
            return true;
        }

        #endregion 

        #region SavePDF
        /// <summary>
        /// Save the tax return form as pdf.
        /// </summary>
        /// <param name="sender">The source that initiated the request.</param>
        /// <param name="e">Arguments.</param>
        /// <returns>result of the retult.</returns>
        public object SaveTaxReturnPDFHandler(object sender, EventArgs e)
        {
            PrintRequestContext requestContext = new PrintRequestContext();
            // A new context means the dialog opens with the default form set.
            SavePDFView view = new SavePDFView(false, requestContext.SelectedFormSet);
            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
            return true;
        }

        private bool InvokeSavePDFDialog(PrintRequestContext context)
        {
            //add help id
            PrintPresenter printPresenter = new PrintPresenter();
            printPresenter.HelpId = "scr33013";

            SavePDFView view = new SavePDFView(printPresenter, false, context.SelectedFormSet);
            IDialogPrompt dialogProxy = new FormDialogPromptProxy(view);
            UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());

            return true;
        }
        #endregion SavePDF

        #region EFilePDF
        /// <summary>
        /// Print the tax return E-File Paperwork.
        /// </summary>
        /// <param name="sender">The source that initiated the print.</param>
        /// <param name="e">Arguments.</param>
        /// <returns>result of the result.</returns>
        public object EFilePaperworkPDFHandler(object sender, EventArgs e)
        {
            return this.InvokeEFilePaperworkPDF(new EFilePaperworkPDFContext());
        }

        /// <summary>
        /// Processes the EFile Paperwork Request.
        /// </summary>
        /// <param name="context">Context for the EFile Paperwork Request.</param>
        /// <returns>true if the process is done.</returns>
        private bool InvokeEFilePaperworkPDF(EFilePaperworkPDFContext context)
        {
            // With no return open, nothing is shown and false is returned.
            if (this.ActiveTaxReturn == null)
            {
                return false;
            }

            switch (context.Action)
            {
                // View and Save share the save-dialog path.
                case PDFAction.View: //display
                case PDFAction.Save: //save

                    #region Save
                    if (string.IsNullOrEmpty(context.FileName))
                    {
                        SaveFileDialog saveDialog = new SaveFileDialog();
                        // RestoreDirectory puts the process working directory back after the
                        // dialog closes.
                        saveDialog.RestoreDirectory = true;
                        string fileName = this.DefaultFileName();
                        string shortFileName = Path.GetFileName(fileName);
                        saveDialog.InitialDirectory = DefaultDirectory;
                        // Example: "C:\Returns\Doe J.tax" becomes "C:\Returns\Paperwork For Doe
                        // J.tax.pdf", and a bare "Doe J" becomes "Paperwork For Doe J.pdf".
                        saveDialog.FileName = string.IsNullOrEmpty(shortFileName) ? string.Empty : fileName.Replace(shortFileName, "Paperwork For " + shortFileName + ".pdf");
                        saveDialog.Filter = UserPrompts.SavePDFDialogFilter;
                        CommonDialogPromptProxy dialogProxy = new CommonDialogPromptProxy(saveDialog);

                        object result = UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());

                        // (Click 'OK')
                        if (result != null && DialogResult.OK == (DialogResult)result)
                        {
                            // Set the file name
                            context.FileName = saveDialog.FileName;
                            // The paperwork request is raised only on OK. A cancel still returns
                            // true.
                            PrintService.Instance.FireOnEFilePaperworkPDFClick(context);
                        }
                    }
                    #endregion Save
                    break;
                case PDFAction.Print: //print
                    // Printing needs no file name, so the request is raised directly.
                    PrintService.Instance.FireOnEFilePaperworkPDFClick(context);
                    break;
            }
            return true;
        }
        #endregion

        #region PGI specific: Remove state-filed return
        public bool CanRemoveGroupCopy()
        {
            bool result = false;

            if (ActiveTaxReturn != null)
            {
                GroupCopyPresenter presenter = new GroupCopyPresenter(ActiveTaxReturn);
                GroupTemplate.AgencyScopeType type = presenter.CopyAgencyScope;
                // Either the State or the City bits in the copy's scope allow removal. A
                // scope with neither returns false, as does having no return open.
                if ((type & GroupTemplate.AgencyScopeType.State) == GroupTemplate.AgencyScopeType.State)
                {
                    result = true;
                }

                if ((type & GroupTemplate.AgencyScopeType.City) == GroupTemplate.AgencyScopeType.City)
                {
                    result = true;
                }
            }
            return result;
        }

        public string RemoveGroupCopyPrompt()
        {
            // The plain state wording is also used when no return is open.
            string remove = UserPrompts.RemoveState;
            if (ActiveTaxReturn != null)
            {
                GroupCopyPresenter presenter = new GroupCopyPresenter(ActiveTaxReturn);
                GroupTemplate.AgencyScopeType type = presenter.CopyAgencyScope;
                // City takes precedence over the plain state wording.
                if ((type & GroupTemplate.AgencyScopeType.City) == GroupTemplate.AgencyScopeType.City)
                {
                    remove = UserPrompts.RemoveStateCity;
                }
            }
            return remove;
        }

        public void DoRemoveGroupCopyHandler()
        {
            if (ActiveTaxReturn != null)
            {
                GroupCopyPresenter presenter = new GroupCopyPresenter(ActiveTaxReturn);
                RemoveGroupCopyView view = new RemoveGroupCopyView(presenter);
                FormDialogPromptProxy dialogProxy = new FormDialogPromptProxy(view);
                UseCaseMeditor.CommandMediator.Publish(UseCaseCommands.DialogPrompt, dialogProxy, new EventArgs());
            }
        }
        #endregion PGI specific: Remove state-filed return

        #region Internal Properties
        /// <summary>
        /// OpenRecentFile will handle the event to open a specific
        /// recently opened file.
        /// </summary>
        /// <param name="sender">The menu item selected from the File/Recent Files hierarchy.</param>
        /// <param name="args">The mediator; we don't really use anything sent as an argument.</param>
        private void OpenRecentFile(object sender, EventArgs args)
        {
            IMenuItem item = new ToolStripMenuItemProxy(sender);
            // This goes through the same save prompts as File Open.
            this.OpenTaxReturnHandler(this, new OpenTaxReturnEventArgs(item.Tag as string));
        }

        /// <summary>
        /// Gets whether the controller has been disposed.
        /// </summary>
        internal bool IsDisposed
        {
            get
            {
                return disposed;
            }
        }
        #endregion

        #region Dispose pattern implementation
        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // An explicit Dispose already did the cleanup, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true when called from Dispose, false when called from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing.
            if (!disposed)
            {
                // This must mirror the constructor's subscriptions, so the mediator no longer
                // calls into this instance.
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.RequestExit, OkToExitApplication);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.NewTaxReturn, NewTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.OpenTaxReturn, OpenTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.DeleteTaxReturn, DeleteTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.TransferTaxReturn, TransferTaxReturnHandler);

                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.SaveTaxReturn, SaveTaxReturnHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.TaxReturnClosing, TaxReturnClosingHandler);
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.TaxReturnClosed, CloseTaxReturnHandler);

                //Print
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.PrintTaxReturn, PrintTaxReturnHandler);

                //Save PDF
                UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.SaveTaxReturnPDF, SaveTaxReturnPDFHandler);

                // unregister the print use case service interface handlers       
                PrintService.Instance.RegisterPrintHandler(null);

                // delete the current tax return project from the runtime
                if (this.ActiveTaxReturn != null)
                {
                    // The active project is removed from the runtime on dispose.
                    this.myTaxService.DeleteTaxReturnProject(new TaxReturnProjectContext(this.ActiveTaxReturn));
                }
            }

            disposed = true;
        }

        ~TaxReturnUseCaseController()
        {
            this.Dispose(false);
        }
        #endregion
    }
}
