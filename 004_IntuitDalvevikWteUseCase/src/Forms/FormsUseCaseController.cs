/*
 * Runs the forms mode of a tax return UI. It hosts opened form copies as tabs in a dock manager,
 * and it also opens popup forms, itemization windows, error, history and summary views. The
 * constructor hooks TaxForms and tax data model events and mediator subscriptions. StartOpenForms
 * must then supply the workspaces and build the dock manager before forms can appear as tabs, and
 * StopOpenForms takes them down again. ShowForm is the central path: it resolves or creates a form
 * copy address, then opens a popup or selects or creates a tab keyed by that address. Every close
 * path ends in CloseForm, and the two preferences at the end are read from and written to
 * configuration on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

using Application = System.Windows.Forms.Application;
using Control = System.Windows.Controls.Control;
using Panel = System.Windows.Controls.Panel;
using Separator = System.Windows.Controls.Separator;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.Forms.MessageBox;


using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Map.UI.Wpf;

using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service;

using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF;
using Intuit.Dalvevik.Wte.Service.Forms.RenderModel;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.UseCase.Forms
{
    /// <summary>
    /// Besides showing forms, it is a command target: CanExecute and Execute hand menu commands to
    /// whichever dock item is selected.
    /// </summary>
    public class FormsUseCaseController : ICommandTarget, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Null until StartOpenForms runs and again after DisposeFormsDisplayControl. Most members
        /// test it for null, but GetFormIfOpen and taxService_CalcsComplete use it directly, so
        /// they need StartOpenForms to have run first.
        /// </summary>
        DockManagerControl myDockManager = null;
        /// <summary>
        /// Workspace that hosts the open-forms list control; it is set only by StartOpenForms.
        /// </summary>
        IWorkspace myOpenFormsWorkspace = null;
        /// <summary>
        /// WPF panel whose children StartOpenForms replaces with the dock manager, and from which
        /// DisposeFormsDisplayControl removes it.
        /// </summary>
        Panel myFormDisplayWorkspace = null;

        /// <summary>
        /// Holds the single calculator window. myCalculator_FormClosed resets it to null, so the
        /// next ShowCalculator builds a new one instead of reusing a closed form.
        /// </summary>
        Calculator myCalculator = null;

        private ITaxDataModelService myTaxDataModelService = null;
        /// <summary>
        /// The last popup ShowForm created. ShowForm checks it on each call and asks before leaving
        /// a visible popup.
        /// </summary>
        private FormPopup myFormPopup = null;
        /// <summary>
        /// The render model and interaction model are passed to every new WpfFormView. They change
        /// only when StartOpenForms receives non-null values, so a later call with nulls keeps the
        /// earlier models.
        /// </summary>
        private IFormRenderModel myRenderModel = null;
        private IFormInteractionModel myInteractionModel = null;
        /// <summary>
        /// The last tax history form opened. TaxForms_DisplayForm closes it before a form is shown.
        /// </summary>
        private TaxHistoryForm myTaxHistoryForm = null;

        /// <summary>
        /// Backing field for IsDockDragEnabled. ShowForm copies it into each new tab.
        /// </summary>
        private bool myIsDockDragEnabled = false;

        /// <summary>
        /// Created lazily by the OpenFormsControl getter and cleared by DisposeOpenFormsControl, so
        /// a disposed control is never handed out again.
        /// </summary>
        private System.Windows.Forms.Control myOpenFormsControl = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Key under ConfigConst.WntaPreferences where ShowMfcForms stores "True" or "False".
        /// </summary>
        String myShowMfcFormsKey = "Intuit.Dalvevik.Wte.UseCase.Forms.FormsUseCaseController.ShowMfcForms";

        /// <summary>
        /// Key under the same preferences section where ShowAddressToolTips stores its value.
        /// </summary>
        String myShowAddressToolTipsKey = "Intuit.Dalvevik.Wte.UseCase.Forms.FormsUseCaseController.ShowAddressToolTips";

        /// <summary>
        /// Passing two nulls gives TaxForms a null accessor and makes the tax data model fall back
        /// to the shared TaxDataModelService.Instance.
        /// </summary>
        public FormsUseCaseController()
            :
            this(null, null)
        {

        }

        /// <summary>
        /// Replaces the shared TaxForms.Instance, then subscribes to it, to the tax data model
        /// service and to three mediator channels. All later TaxForms and model events reach this
        /// object through these subscriptions.
        /// </summary>
        public FormsUseCaseController(IFormsAccessor formsAccessor, ITaxDataModelService taxDataModelService)
        {
            // The rest of this class reaches TaxForms only through this static, so the instance
            // built here is the one whose events are hooked below.
            TaxForms.Instance = new TaxForms(formsAccessor);

            // A null service argument falls back to the shared singleton, so myTaxDataModelService
            // is never null after construction.
            if (taxDataModelService == null)
            {
                myTaxDataModelService = TaxDataModelService.Instance;
            }
            else
            {
                myTaxDataModelService = taxDataModelService;
            }

            TaxForms.Instance.DisplayForm += new EventHandler<FormsDisplayEventArgs>(TaxForms_DisplayForm);
            myTaxDataModelService.GroupCopyRemoved += new EventHandler<GroupCopyEventArgs>(myTaxDataModelService_GroupCopyRemoved);
            myTaxDataModelService.ContainerCopyRemoved += new EventHandler<ContainerCopyEventArgs>(myTaxDataModelService_ContainerCopyRemoved);
            TaxForms.Instance.CloseAllOpenedForms += new EventHandler<EventArgs>(TaxForms_CloseAllForms);
            TaxForms.Instance.RefreshFormErrors += new EventHandler<EventArgs>(TaxForms_RefreshFormErrors);
            TaxForms.Instance.DisplayItemization += new EventHandler<ItemizationDisplayEventArgs>(TaxForms_DisplayItemization);

            // A TaxReturnClosed command runs StopOpenForms. Itemization and link requests come
            // from service events. ShowFormAsync events send ShowForm through the dock manager's
            // dispatcher.
            UseCaseMeditor.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnClosed", CloseTaxReturnHandler);
            ServiceMediator.EventMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Forms.ItemizationDisplay", ShowItemizationDisplayHandler);
            ServiceMediator.EventMediator.Subscribe("Intuit.Dalvevik.Wte.Service.Forms.RequestLink", RequestLinkHandler);
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync", ShowFormAsyncHandler);
        }

        /// <summary>
        /// When the model removes a container copy, its tab or popup is closed. Then the UI either
        /// goes back to interview mode, when no tab remains, or selects the first remaining tab.
        /// </summary>
        void myTaxDataModelService_ContainerCopyRemoved(object sender, ContainerCopyEventArgs e)
        {
            CloseForm(e.Copy.Address);

            if (myDockManager != null)
            {
                if (myDockManager.DockContainer.Items.Count == 0)
                {
                    // The mode switch is published asynchronously here, while
                    // wpfView_RequestCloseForm publishes the same switch synchronously.
                    UseCaseMeditor.CommandMediator.AsyncPublish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview), null);
                }
                else
                {
                    SetSelectedTabToNextIfAny();
                }
            }
        }

        #endregion

        #region Open Forms

        /// <summary>
        /// Passing null models leaves any render and interaction models stored by an earlier call
        /// in place.
        /// </summary>
        public void StartOpenForms(IWorkspace openFormsWorkspace, Panel formDisplayWorkspace)
        {
            StartOpenForms(openFormsWorkspace, formDisplayWorkspace, null, null);
        }

        /// <summary>
        /// Order matters: validate both workspaces, store them, show the list control, put a new
        /// dock manager in the panel, and only then subscribe to CalcsComplete. Its handler walks
        /// the dock manager's items.
        /// </summary>
        public void StartOpenForms(IWorkspace openFormsWorkspace, Panel formDisplayWorkspace, IFormRenderModel renderModel, IFormInteractionModel interactionModel)
        {
            if (openFormsWorkspace == null)
            {
                throw new ArgumentNullException("openFormsWorkspace");
            }

            if (formDisplayWorkspace == null)
            {
                throw new ArgumentNullException("formDisplayWorkspace");
            }

            myOpenFormsWorkspace = openFormsWorkspace;
            myFormDisplayWorkspace = formDisplayWorkspace;

            // When the workspace removes the control, DisposeOpenFormsControl disposes it and
            // clears the field, so the next OpenFormsControl access builds a fresh list view.
            myOpenFormsWorkspace.RegisterWorkspaceControlRemoved(new EventHandler(DisposeOpenFormsControl));
            // Reading OpenFormsControl creates the list view on first use and routes its ShowForm
            // requests to Presenter_ShowForm.
            myOpenFormsWorkspace.ShowWorkspaceControl(new ControlWorkspaceControlProxy(OpenFormsControl));

            if (renderModel != null)
            {
                myRenderModel = renderModel;
            }

            if (interactionModel != null)
            {
                myInteractionModel = interactionModel;
            }

            // Each call builds a new dock manager, and tabs held by an earlier one are not carried
            // over.
            myDockManager = new DockManagerControl();
            // Clearing the panel first makes the dock manager its only child.
            myFormDisplayWorkspace.Children.Clear();
            myFormDisplayWorkspace.Children.Add(myDockManager);

            //update fixup number...
            ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;
            // Removing before adding keeps a single CalcsComplete subscription on this service
            // instance, even when StartOpenForms runs more than once.
            taxService.CalcsComplete -= taxService_CalcsComplete;
            taxService.CalcsComplete += taxService_CalcsComplete;
        }

        /*
         * Update Fix-up numbers
         */
        internal void taxService_CalcsComplete(object sender, EventArgs e)
        {
            // After each calculation, tab headers are refreshed. For every container copy in the
            // active project, each docked tab and popup window whose key equals the copy address
            // gets the copy's current ShortName as its header. For example, a tab keyed by an
            // address whose copy is now named "W-2 (2)" shows that text.
            ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;

            EnumerateContainerCopiesContext context = new EnumerateContainerCopiesContext(taxService.ActiveTaxReturnProject);
            IList<ContainerCopyList> containerCopies = taxService.EnumerateContainerCopies(context);

            foreach( ContainerCopyList cList in containerCopies )
            {
                foreach( ContainerCopy curCopy in cList.Containers )
                {
                    // Tabs are matched on Key, which ShowForm sets to the form copy address.
                    foreach (DockManagerItem curOpenItem in myDockManager.DockContainer.Items.Cast<DockManagerItem>().Where(curOpenItem => curOpenItem.Key == curCopy.Address))
                    {
                        curOpenItem.Header = curCopy.ShortName;
                    }

                    // A popup entry is a window whose Content is a DockManagerItem. The direct
                    // cast in the filter expects every popup window to hold one.
                    foreach (DockManagerItem curOpenItem in myDockManager.DockContainer.PopupItems.Where(curOpenItem => ((DockManagerItem)curOpenItem.Content).Key == curCopy.Address).Select(curOpenItem => curOpenItem.Content as DockManagerItem))
                    {
                        curOpenItem.Header = curCopy.ShortName;
                    }
                }
            }
        }

        /// <summary>
        /// Teardown order: unhook CalcsComplete, close the forms while the dock manager still
        /// exists, dispose both controls, then close any open error view.
        /// </summary>
        public void StopOpenForms()
        {
            ITaxDataModelService taxService = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new EventArgs()) as ITaxDataModelService;
            taxService.CalcsComplete -= taxService_CalcsComplete;

            // This must run before DisposeFormsDisplayControl, because CloseWpfForms does nothing
            // once myDockManager is null.
            CloseAllForms();

            DisposeOpenFormsControl(this, new EventArgs());
            DisposeFormsDisplayControl(this, new EventArgs());

            // The error view is found by its WinForms form name among the application's open
            // forms, so at most one is handled here.
            FormErrorView errorView = Application.OpenForms["FormErrorView"] as FormErrorView;

            if (errorView != null)
            {
                errorView.Close();
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// An open tax history form is closed before the requested form is shown.
        /// </summary>
        private void TaxForms_DisplayForm(object sender, FormsDisplayEventArgs e)
        {
            if (myTaxHistoryForm != null)
            {
                myTaxHistoryForm.Close();
            }

            ShowForm(sender, e, null);
        }

        private void TaxForms_CloseAllForms(object sender, EventArgs e)
        {
            CloseAllForms();
        }

        /// <summary>
        /// The error list is refreshed only when the error view is already open; nothing is created
        /// here.
        /// </summary>
        private void TaxForms_RefreshFormErrors(object sender, EventArgs e)
        {
            FormErrorView errorView = Application.OpenForms["FormErrorView"] as FormErrorView;

            if (errorView != null)
            {
                errorView.RefreshView();
            }
        }

        private void TaxForms_DisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            ShowItemization(e);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Returns false when no tab is selected, because ActiveFormAddress then returns an empty
        /// string; otherwise the core forms accessor decides.
        /// </summary>
        public bool EnableDebugMenuFill()
        {
            CoreFormsAccessor formAccessor = new CoreFormsAccessor();
            bool result = false;
            String formName = ActiveFormAddress;

            if (!String.IsNullOrEmpty(formName))
            {
                result = formAccessor.Forms.EnableDebugMenuFillAll(formName);
            }
            return result;
        }

        /// <summary>
        /// Asks a yes/no question through the AlertPrompt command, then fills every field of the
        /// active form. Only an explicit Yes turns on unique checkbox characters.
        /// </summary>
        public void DebugMenuFillAll()
        {
            String alertMessage = "If you are print testing, do you want a unique letter in each checkbox for the current form?\n";
            AlertEventArgs alert = new AlertEventArgs(alertMessage);
            alert.Caption = "Fill All Fields";
            alert.Icon = MessageBoxIcon.Question;
            alert.Buttons = MessageBoxButtons.YesNo;

            AlertDialog dialog = new AlertDialog(alert);
            FormDialogPromptProxy proxy = new FormDialogPromptProxy(dialog);
            AlertEventArgs result = UseCaseMeditor.CommandMediator.Publish( "Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", proxy, alert ) as AlertEventArgs;
            bool alternateCheckboxCharacters = false;
            // A null prompt result or any answer other than Yes leaves alternateCheckboxCharacters
            // false.
            if (result != null && result.Result == System.Windows.Forms.DialogResult.Yes)
            {
                alternateCheckboxCharacters = true;
            }

            CoreFormsAccessor formAccessor = new CoreFormsAccessor();
            String formName = ActiveFormAddress;
            if (!String.IsNullOrEmpty(formName))
            {
                formAccessor.Forms.DebugMenuFillAllFields(alternateCheckboxCharacters, ActiveFormAddress);
            }
        }

        /// <summary>
        /// The cast holds because the OpenFormsControl getter only ever creates an OpenFormsView.
        /// </summary>
        public void ShowAddFormDialog()
        {
            ((OpenFormsView)(OpenFormsControl)).ShowAddFormDialog();
        }

        /// <summary>
        /// Resolves a copy address from e, creating a copy when needed. It then shows the form as a
        /// popup dialog or as a selected dock tab. When no address can be found, it returns without
        /// showing anything, and it writes the resolved address back into e.FormCopyAddress.
        /// </summary>
        public void ShowForm(object sender, FormsDisplayEventArgs e, IFormsViewControlAccessor hostAccessor)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            //show the first copy of the modal if the link doesn't specify one...
            if (String.IsNullOrEmpty(e.FormCopyAddress) && String.IsNullOrEmpty(e.FormTemplateAddress))
            {
                // With neither a copy nor a template given, it takes the first container of the
                // first primary copy list.
                EnumerateContainerCopiesContext context = new EnumerateContainerCopiesContext(myTaxDataModelService.ActiveTaxReturnProject);
                context.Primary = true;
                IList<ContainerCopyList> returnVal = myTaxDataModelService.EnumerateContainerCopies(context);

                foreach (ContainerCopyList cpLists in returnVal)
                {
                    foreach (ContainerCopy cp in cpLists.Containers)
                    {
                        e.FormCopyAddress = cp.Address;
                        break;
                    }
                    // The outer break runs even when the first list has no containers, so later
                    // lists are never checked and the address stays empty.
                    break;
                }                
            }

            // Still no address: create a copy from the template id, linking it back to the
            // quick-zoom field when the request came from one.
            if (String.IsNullOrEmpty(e.FormCopyAddress))
            {
                //create a form copy from ContainerTemplateId
                CreateContainerCopyContext createContainerContext = new CreateContainerCopyContext(myTaxDataModelService.ActiveTaxReturnProject);
                createContainerContext.ContainerTemplateId = e.FormTemplateAddress;
                if (e.QuickZoomObject != null)
                {
                    createContainerContext.DynamicLinkAddress = new ValueAddress();
                    createContainerContext.DynamicLinkAddress.CopyAddress = e.QuickZoomObject.FormCopyAddress;
                    createContainerContext.DynamicLinkAddress.FieldIndex = e.QuickZoomObject.FieldIndex;
                    createContainerContext.DynamicLinkAddress.ElementIndex = e.QuickZoomObject.ElementIndex;
                }
                
                // A ServiceOperationException is logged and swallowed. The address then stays
                // empty, and the check below returns.
                try
                {
                    createContainerContext = myTaxDataModelService.CreateContainerCopy(createContainerContext);
                    // Only a non-default returned copy supplies the address.
                    if (createContainerContext.Copy != default(ContainerCopy))
                    {
                        e.FormCopyAddress = createContainerContext.Copy.Address;
                    }
                }
                catch(ServiceOperationException se)
                {
                    Logger.Instance().Error(se);
                }
            }

            //if no form copy address was found, just drop out
            if (String.IsNullOrEmpty(e.FormCopyAddress))
            {
                return;
            }

            //See if a popup exists
            if ((myFormPopup != null) && myFormPopup.Visible)
            {
                AlertEventArgs alertEventArgs = new AlertEventArgs(
                        "You are about to be taken to a different form.  If you continue, you will be taken to Forms Mode.  To get back to Step-by-Step, select \"View\" on the Menu Bar, and then \"Step-by-Step\".\r\n\r\nDo you want to continue to a different form?",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation);
                alertEventArgs = UseCaseMeditor.CommandMediator.Publish( "Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", this, alertEventArgs ) as AlertEventArgs;
                if (alertEventArgs != null && alertEventArgs.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    myFormPopup.Visible = false;
                    myFormPopup.Close();
                }
                else
                {
                    return;
                }
            }

            //check to see if the open forms control is visible
            if (e.ShowAsPopup)
            {
                IFormsViewControlAccessor popupFormAccessor = hostAccessor;

                if (hostAccessor == null)
                {
                    popupFormAccessor = new CoreFormsViewControlAccessor();
                }

                popupFormAccessor.FormAddress = e.FormCopyAddress;
                popupFormAccessor.FieldIndex = e.FieldIndex;
                popupFormAccessor.ElementIndex = e.ElementIndex;
                popupFormAccessor.Control.Dock = System.Windows.Forms.DockStyle.Fill;

                myFormPopup = new FormPopup(popupFormAccessor, popupFormAccessor.FormAddress, popupFormAccessor.FieldIndex, popupFormAccessor.ElementIndex, e.DisplayName);

                // Print requests from the popup go through the same trial check as tab print
                // requests.
                myFormPopup.Presenter.RequestPrintForm += new EventHandler<EventArgs>(wpfView_RequestPrintForm);

                IDialogPrompt myFormPopupDialogPromptProxy = new FormDialogPromptProxy(myFormPopup);
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", myFormPopupDialogPromptProxy, new EventArgs());
                return;
            }
            else
            {
                // The mode switch is published synchronously, before any tab is looked up or
                // added.
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Forms));

                //check to see if we already created one...
                DockManagerItem newItem = GetFormIfOpen(e.FormCopyAddress);

                // An already-open copy is not opened twice; its tab is selected and focus moves to
                // the requested field and element.
                if (newItem != null)
                {
                    //show the form if we already created one...
                    newItem.IsSelected = true;
                    newItem.IsTabSelected = true;

                    WpfFormView formView = newItem.Content as WpfFormView;

                    if (formView != null)
                    {
                        formView.SetActiveFieldElementFocus(e.FieldIndex, e.ElementIndex);
                    }
                }
                else
                {
                    //create a new form view object
                    UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress", this, new ProgressEventArgs("openforms", "Generating Form Image..."));
                    // A progress event is published before the view is built. Every view request
                    // is then wired to this controller, the same way ShowItemization wires
                    // itemization views.
                    WpfFormView wpfView = new WpfFormView(e.FormCopyAddress, e.FieldIndex, e.ElementIndex, myRenderModel, myInteractionModel, e.DisplayName);
                    wpfView.ShowAddressToolTips = ShowAddressToolTips;
                    wpfView.RequestDisplayForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestDisplayForm);
                    wpfView.RequestDisplayItemization += new EventHandler<ItemizationDisplayEventArgs>(wpfView_RequestDisplayItemization);
                    wpfView.RequestNextFormError += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestNextFormError);
                    wpfView.RequestDisplayHelp += new EventHandler<DisplayHelpEventArgs>(display_RequestHelp);
                    wpfView.RequestCloseForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestCloseForm);
                    wpfView.RequestRemoveForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestRemoveForm);
                    wpfView.RequestPrintForm += new EventHandler<EventArgs>(wpfView_RequestPrintForm);
                    wpfView.RequestLinkForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestLinkForm);

                    newItem = new DockManagerItem();
                    newItem.IsDragEnabled = IsDockDragEnabled;
                    newItem.Header = e.DisplayName;
                    newItem.Content = wpfView;
                    // The index is the item count before Add, so the first tab gets 0 and a tab
                    // added after two others gets 2.
                    newItem.TabItemIndex = myDockManager.DockContainer.Items.Count;
                    // This key is what GetFormIfOpen, CloseForm, CloseWpfForms and
                    // ActiveFormAddress match against.
                    newItem.Key = e.FormCopyAddress;
                    // The Selected handler deselects the other tabs and makes this copy the active
                    // tax return context.
                    newItem.Selected += new System.Windows.RoutedEventHandler(newItem_Selected);
                    newItem.IsSelected = true;
                    newItem.IsTabSelected = true;
                    myDockManager.DockContainer.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// This only creates the linked copy from DynamicLinkFormTemplateAddress; the engine then
        /// asks for it to be shown (TaxForms.DisplayForm), and the returned context is discarded.
        /// </summary>
        private void wpfView_RequestLinkForm(object sender, FormsDisplayEventArgs e)
        {
            // Only ServiceOperationException is caught and logged here; other exceptions reach the
            // caller.
            try
            {
                //create a link on those values on the newly created form
                CreateContainerCopyContext createContainerContext = new CreateContainerCopyContext(myTaxDataModelService.ActiveTaxReturnProject);
                createContainerContext.ContainerTemplateId = e.DynamicLinkFormTemplateAddress;
                createContainerContext.DynamicLinkAddress = new ValueAddress();
                createContainerContext.DynamicLinkAddress.CopyAddress = e.FormCopyAddress;
                createContainerContext.DynamicLinkAddress.FieldIndex = e.FieldIndex;
                createContainerContext.DynamicLinkAddress.ElementIndex = e.ElementIndex;

                myTaxDataModelService.CreateContainerCopy(createContainerContext);
            }
            catch (ServiceOperationException se)
            {
                Logger.Instance().Error(se);
            }
        }

        /// <summary>
        /// Replaces the model's active tax return context with a new one that carries only the
        /// selected copy address. An item with an empty key leaves the context unchanged.
        /// </summary>
        private void SetActiveFormContext(DockManagerItem selectedItem)
        {
            if (selectedItem == null)
            {
                throw new ArgumentNullException("selectedItem");
            }

            if (String.IsNullOrEmpty(selectedItem.Key))
            {
                return;
            }

            TaxReturnContext context = new TaxReturnContext();
            context.ActiveFormFieldAddress = new ValueAddress();
            context.ActiveFormFieldAddress.CopyAddress = selectedItem.Key;

            myTaxDataModelService.ActiveTaxReturnContext = context;
        }

        /// <summary>
        /// A sender that is not a DockManagerItem reaches SetActiveFormContext as null, which
        /// throws ArgumentNullException.
        /// </summary>
        private void newItem_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            DockManagerItem selectedItem = sender as DockManagerItem;

            if (selectedItem != null)
            {
                // Only docked tabs are cleared; popup windows keep their own selection state.
                foreach (DockManagerItem otherItem in myDockManager.DockContainer.Items)
                {
                    if (otherItem != selectedItem)
                    {
                        otherItem.IsTabSelected = false;
                        otherItem.IsSelected = false;
                    }
                }
            }

            SetActiveFormContext(selectedItem);
        }

        /// <summary>
        /// Entitlement is checked twice because the purchase dialog may end the trial. Printing is
        /// published only when the second check finds the product no longer in trial, so a user who
        /// declines to buy gets no print.
        /// </summary>
        private void wpfView_RequestPrintForm(object sender, EventArgs e)
        {
            if( EntitlementService.Instance.IsTrial() )
            {
                EntitlementPresenter.InvokePurchaseDialog(new TrialItem());
            }
           
            if( !EntitlementService.Instance.IsTrial() )
            {
                UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.PrintTaxReturn", this, new PrintTaxReturnEventArgs());
            }
        }

        /// <summary>
        /// Removes the copy from the tax data model; the tab closes only if that removal succeeds.
        /// </summary>
        void wpfView_RequestRemoveForm(object sender, FormsDisplayEventArgs e)
        {
            RemoveForm(e.FormCopyAddress);
        }

        /// <summary>
        /// Closing a tab does not remove the copy from the model. Afterwards, an empty dock returns
        /// to interview mode; otherwise the first tab is selected.
        /// </summary>
        void wpfView_RequestCloseForm(object sender, FormsDisplayEventArgs e)
        {
            CloseForm(e.FormCopyAddress);
            if (myDockManager != null)
            {
                if (myDockManager.DockContainer.Items.Count == 0)
                {
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
                }
                else
                {
                    SetSelectedTabToNextIfAny();
                }
            }
        }

        /// <summary>
        /// The tab selected is always the one at index 0, not the neighbour of the closed tab. No
        /// tabs or no dock manager means nothing changes.
        /// </summary>
        void SetSelectedTabToNextIfAny()
        {
            if (myDockManager != null)
            {
                if (myDockManager.DockContainer.Items.Count < 1)
                {
                    return;
                }

                // The cast expects every docked item to be a DockManagerItem.
                DockManagerItem newItem = myDockManager.DockContainer.Items[0] as DockManagerItem;
                newItem.IsSelected = true;
                newItem.IsTabSelected = true;
            }
        }

        /// <summary>
        /// Tells the forms service to close the address, then disposes and removes the first
        /// matching tab and closes the first matching popup window. An address with no tab or popup
        /// only reaches the service.
        /// </summary>
        void CloseForm(String formAddress)
        {
            // A null resolution skips the service call, but the tabs are still cleaned up.
            IFormsService formsService = Ioc.TryResolve<IFormsService>();
            if (formsService != null)
            {
                formsService.CloseForm(formAddress);
            }

            if (myDockManager == null)
            {
                return;
            }

            //dispose of the wpf form
            foreach (DockManagerItem item in myDockManager.DockContainer.Items)
            {
                if (item.Key == formAddress)
                {
                    WpfFormView wpfView = item.Content as WpfFormView;
                    if (wpfView != null)
                    {
                        wpfView.Dispose();
                    }

                    myDockManager.DockContainer.Items.Remove(item);
                    // Enumeration stops right after the removal, so the loop never continues over
                    // the changed Items collection.
                    break;
                }
            }

            foreach (Window popupWin in myDockManager.DockContainer.PopupItems)
            {
                DockManagerItem item = popupWin.Content as DockManagerItem;
                if (item != null)
                {
                    if (item.Key == formAddress)
                    {
                        WpfFormView wpfView = item.Content as WpfFormView;
                        if (wpfView != null)
                        {
                            wpfView.Dispose();
                        }

                        // Closing the window ends handling for this address; break again stops
                        // enumeration at once.
                        popupWin.Close();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first docked tab whose key equals the address, or null. Popup windows are
        /// not searched, so a form open only as a popup counts as not open.
        /// </summary>
        DockManagerItem GetFormIfOpen(String formAddress)
        {
            DockManagerItem retVal = null;

            foreach (DockManagerItem item in myDockManager.DockContainer.Items)
            {
                if (item.Key == formAddress)
                {
                    retVal = item;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A link inside a form view opens its target through the same ShowForm path, with no host
        /// accessor.
        /// </summary>
        void wpfView_RequestDisplayForm(object sender, FormsDisplayEventArgs e)
        {
            ShowForm(this, e, null);            
        }

        /// <summary>
        /// A short-lived presenter finds the next form error. While it runs, its ShowForm requests
        /// go to the async show path. The unsubscribe works with a new delegate because delegates
        /// compare equal by target and method.
        /// </summary>
        internal void wpfView_RequestNextFormError(object sender, FormsDisplayEventArgs e)
        {
            FormErrorPresenter displayErrorPresenter = new FormErrorPresenter(TaxForms.Instance);
            displayErrorPresenter.ShowForm += new EventHandler<FormsDisplayEventArgs>(Presenter_ShowForm);
            displayErrorPresenter.GotoNextFormError(e);
            displayErrorPresenter.ShowForm -= new EventHandler<FormsDisplayEventArgs>(Presenter_ShowForm);
        }

        /// <summary>
        /// The model turns the request into itemization data, and a window opens only when that
        /// data has a form address.
        /// </summary>
        private void wpfView_RequestDisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            //need to get the itemization form address
            ItemizationDisplayEventArgs itemizationDisplayEventArgs = myTaxDataModelService.CreateItemization( e );
            if( itemizationDisplayEventArgs != null && 
                !string.IsNullOrEmpty( itemizationDisplayEventArgs.FormAddress ) )
            {
                ShowItemization(itemizationDisplayEventArgs);
            }
        }

        /// <summary>
        /// Switches to interview mode, passing the original sender through to the mode change.
        /// </summary>
        void Presenter_BackToInterview(object sender, EventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", sender, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
        }

        /// <summary>
        /// Every tab or popup whose key contains the removed group copy's address is closed.
        /// </summary>
        private void myTaxDataModelService_GroupCopyRemoved(object sender, GroupCopyEventArgs e)
        {
            CloseWpfForms(e.Copy.Address);
        }

        private void CloseAllForms()
        {
            CloseWpfForms(null);
        }

        /// <summary>
        /// A null or empty id closes every tab and popup; any other id closes those whose key
        /// contains it as a substring. Both loops run from the last index down, because CloseForm
        /// removes entries while the loop is running. With three matching tabs, indexes 2, 1 and 0
        /// are each still valid when reached.
        /// </summary>
        private void CloseWpfForms(String groupCopyId)
        {
            if (myDockManager != null)
            {
                for (int index = myDockManager.DockContainer.Items.Count - 1; index >= 0; index--)
                {
                    DockManagerItem item = myDockManager.DockContainer.Items[index] as DockManagerItem;
                    if (item != null)
                    {
                        if (String.IsNullOrEmpty(groupCopyId))
                        {
                            CloseForm(item.Key);
                        }
                        else if (item.Key.Contains(groupCopyId))
                        {
                            CloseForm(item.Key);
                        }
                    }
                }

                // Popups are walked backwards too, so lower indexes stay valid if closing a window
                // drops it from PopupItems.
                for (int index = myDockManager.DockContainer.PopupItems.Count - 1; index >= 0; index --)
                {
                    Window popupWin = myDockManager.DockContainer.PopupItems[index];
                    if (popupWin != null)
                    {
                        DockManagerItem item = popupWin.Content as DockManagerItem;
                        if (item != null)
                        {
                            if (String.IsNullOrEmpty(groupCopyId))
                            {
                                CloseForm(item.Key);
                            }
                            else if (item.Key.Contains(groupCopyId))
                            {
                                CloseForm(item.Key);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the render and interaction models stored by StartOpenForms.
        /// </summary>
        public void ShowItemization(ItemizationDisplayEventArgs e)
        {
            ShowItemization(e, myRenderModel, myInteractionModel);
        }

        /// <summary>
        /// Builds a form view without its bottom bar, titled "Supporting Details", places it in an
        /// ItemizationWindow and shows it through the DialogPrompt command. The view is never added
        /// to the dock manager, so tab lookups do not find it.
        /// </summary>
        public void ShowItemization(ItemizationDisplayEventArgs e, IFormRenderModel renderModel, IFormInteractionModel interactionModel)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (String.IsNullOrEmpty(e.FormAddress))
            {
                throw new ArgumentNullException("e.FormAddress");
            }

            WpfFormView wpfView = new WpfFormView(e.FormAddress, e.FieldIndex, e.ElementIndex, renderModel, interactionModel, "Supporting Details");
            wpfView.ShowAddressToolTips = ShowAddressToolTips;
            wpfView.RequestDisplayForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestDisplayForm);
            wpfView.RequestDisplayItemization += new EventHandler<ItemizationDisplayEventArgs>(wpfView_RequestDisplayItemization);
            wpfView.RequestNextFormError += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestNextFormError);
            wpfView.RequestDisplayHelp += new EventHandler<DisplayHelpEventArgs>(display_RequestHelp);
            wpfView.RequestCloseForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestCloseForm);
            wpfView.RequestRemoveForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestRemoveForm);
            wpfView.RequestPrintForm += new EventHandler<EventArgs>(wpfView_RequestPrintForm);
            wpfView.RequestLinkForm += new EventHandler<FormsDisplayEventArgs>(wpfView_RequestLinkForm);
            wpfView.ShowBottomBar = false;

            ItemizationWindow itemizationWindow = new ItemizationWindow(e.FormAddress, interactionModel);
            itemizationWindow.ContentPanel.Child = wpfView;
            itemizationWindow.ViewModel.RequestItemizationHelp += new EventHandler<DisplayHelpEventArgs>(display_RequestHelp);
            itemizationWindow.ViewModel.RequestPrintItemization += new EventHandler<EventArgs>(wpfView_RequestPrintForm);

            WpfDialogPromptProxy itemizationDialogPromptProxy = new WpfDialogPromptProxy(itemizationWindow);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", itemizationDialogPromptProxy, new EventArgs());
        }

        /// <summary>
        /// Each help request builds a new HelpService and passes the type, screen id and popup flag
        /// from the event.
        /// </summary>
        internal void display_RequestHelp(object sender, DisplayHelpEventArgs e)
        {
            HelpService helpService = new HelpService();
            helpService.DisplayHelp(e.Type, e.ScreenId, e.PopupHelp);
        }

        /// <summary>
        /// Opens the form picker with no host accessor, so a popup choice uses a new core accessor.
        /// </summary>
        public void OpenAnyForm(TaxReturnProject activeTaxReturn)
        {
            OpenAnyForm(activeTaxReturn, null);
        }

        /// <summary>
        /// Keeps one calculator: the first call creates and shows it, and later calls bring the
        /// existing window to the front.
        /// </summary>
        public void ShowCalculator()
        {
            if (myCalculator == null)
            {
                myCalculator = new Calculator();
                myCalculator.FormClosed += new FormClosedEventHandler(myCalculator_FormClosed);
                myCalculator.Show();
            }
            else
            {
                myCalculator.BringToFront();
            }
        }

        void myCalculator_FormClosed(object sender, FormClosedEventArgs e)
        {
            myCalculator = null;
        }

        /// <summary>
        /// Close raises FormClosed, whose handler clears myCalculator, so the next ShowCalculator
        /// builds a new one.
        /// </summary>
        public void HideCalculator()
        {
            if (myCalculator != null)
            {
                myCalculator.Close();
            }
        }

        #endregion

        #region Object Properties

        /// <summary>
        /// The setter also updates every docked tab at once; new tabs read the value when ShowForm
        /// creates them. Popup windows are not changed.
        /// </summary>
        public bool IsDockDragEnabled
        {
            get
            {
                return myIsDockDragEnabled;
            }
            set
            {
                myIsDockDragEnabled = value;

                if (myDockManager != null && myDockManager.DockContainer != null)
                {
                    foreach (DockManagerItem openFormTab in myDockManager.DockContainer.Items)
                    {
                        openFormTab.IsDragEnabled = IsDockDragEnabled;
                    }
                }
            }
        }

        /// <summary>
        /// This and the next feature flags are false when there is no active context or group
        /// template, and otherwise follow SupportsFeature.
        /// </summary>
        public bool SupportsTaxSummary
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;

                return (context != null) && (null != context.ActiveGroupTemplate) && context.ActiveGroupTemplate.SupportsFeature( GroupTemplate.Feature.TaxSummary );
            }
        }

        public bool SupportsTaxHistory
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;

                return (context != null) && (null != context.ActiveGroupTemplate) && context.ActiveGroupTemplate.SupportsFeature( GroupTemplate.Feature.TaxHistory );
            }
        }

        /// <summary>
        /// True only when the active group template's AgencyScope has the Federal bit set, tested
        /// as a flag. A scope of Federal combined with another bit still gives true.
        /// </summary>
        public bool EnableTaxData
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;
                bool result = false;
                if( context != null && null != context.ActiveGroupTemplate  )
                {
                    GroupTemplate.AgencyScopeType agencyScope = context.ActiveGroupTemplate.AgencyScope;
                    if( (agencyScope & GroupTemplate.AgencyScopeType.Federal) == GroupTemplate.AgencyScopeType.Federal )
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }
        }
        
        public bool SupportsSearch
        {
            get
            {
                TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;

                return (context != null) && (null != context.ActiveGroupTemplate) && context.ActiveGroupTemplate.SupportsFeature( GroupTemplate.Feature.TopicSearch );
            }
        }

        /// <summary>
        /// Returns false without opening anything when tax history is unsupported. The form is
        /// stored so that the next DisplayForm event closes it. In modal mode this call blocks
        /// until the form is closed.
        /// </summary>
        public bool ShowTaxHistory(bool modal, IFormsViewControlAccessor formsViewAccessor)
        {
            TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;

            if ((context != null) && (null != context.ActiveGroupTemplate) && context.ActiveGroupTemplate.SupportsFeature(GroupTemplate.Feature.TaxHistory))
            {
                myTaxHistoryForm = new TaxHistoryForm(TaxForms.Instance, formsViewAccessor);

                if (modal)
                {
                    myTaxHistoryForm.ShowDialog();
                }
                else
                {
                    myTaxHistoryForm.Show();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the summary from TaxForms' current summary data. It returns false when the
        /// summary feature is unsupported, and in modal mode it blocks until the summary closes.
        /// </summary>
        public bool ShowTaxSummary(bool modal)
        {
            TaxReturnContext context = myTaxDataModelService.ActiveTaxReturnContext;

            if( ( context != null ) && ( null != context.ActiveGroupTemplate ) && context.ActiveGroupTemplate.SupportsFeature( GroupTemplate.Feature.TaxSummary ) )
            {
                TaxSummaryData taxSummaryData = TaxForms.Instance.TaxSummary;
                TaxSummary taxSummary = new TaxSummary( taxSummaryData );

                if( modal )
                {
                    taxSummary.ShowDialog();
                }
                else
                {
                    taxSummary.Show();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps one error view, found by its form name. A new view is owned by the application's
        /// first open form, or by none when no form is open.
        /// </summary>
        public void ShowFormErrors()
        {
            //create the errors view-- check to see if one is already open
            FormErrorView formErrorView = Application.OpenForms["FormErrorView"] as FormErrorView;
            if (formErrorView == null)
            {
                formErrorView = new FormErrorView(new FormErrorPresenter(TaxForms.Instance));
                // Form requests from the error list take the async show path.
                formErrorView.Presenter.ShowForm += new EventHandler<FormsDisplayEventArgs>(Presenter_ShowForm);
                formErrorView.Show(Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
            }
            else
            {
                formErrorView.Activate();
            }
        }

        #endregion

        #region Service Overrides 

        /// <summary>
        /// Shows the picker through the DialogPrompt command, then reads its chosen copy. A choice
        /// opens at field and element 0, named by the copy's ShortName, and appears as a popup when
        /// the dialog's legacy popup option is set. The dialog is disposed after ShowForm returns.
        /// </summary>
        public void OpenAnyForm(TaxReturnProject activeTaxReturn, IFormsViewControlAccessor hostAccessor)
        {
            OpenAnyFormPresenter openAnyFormPresenter = new OpenAnyFormPresenter(activeTaxReturn);
            OpenAnyFormDialog openAnyFormDialog = new OpenAnyFormDialog(openAnyFormPresenter);

            IDialogPrompt openAnyFormDialogPromptProxy = new FormDialogPromptProxy(openAnyFormDialog);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", openAnyFormDialogPromptProxy, new EventArgs());

            if (openAnyFormDialog.Copy != default(ContainerCopy))
            {
                FormsDisplayEventArgs formEventArgs = new FormsDisplayEventArgs();
                formEventArgs.FormCopyAddress = openAnyFormDialog.Copy.Address;
                formEventArgs.FieldIndex = 0;
                formEventArgs.ElementIndex = 0;
                formEventArgs.DisplayName = openAnyFormDialog.Copy.ShortName;
                formEventArgs.ShowAsPopup = openAnyFormDialog.UseLegacyPopup;
                ShowForm(this, formEventArgs, hostAccessor);
            }

            openAnyFormDialog.Dispose();
        }

        /// <summary>
        /// Also used as the workspace's control-removed handler. Clearing the field makes
        /// OpenFormsControl build a new view on its next access.
        /// </summary>
        private void DisposeOpenFormsControl(object sender, EventArgs args)
        {
            if (myOpenFormsControl != null)
            {
                myOpenFormsControl.Dispose();
                myOpenFormsControl = null;
            }
        }

        /// <summary>
        /// After this, myDockManager is null, so the close, show-async and command members that
        /// check it do nothing.
        /// </summary>
        private void DisposeFormsDisplayControl(object sender, EventArgs args)
        {
            if (myDockManager != null)
            {
                myFormDisplayWorkspace.Children.Remove(myDockManager);
                myDockManager.Content = null;
                myDockManager = null;
            }
        }

        /// <summary>
        /// Built on first access, wired to the async show path and docked to fill its host.
        /// </summary>
        private System.Windows.Forms.Control OpenFormsControl
        {
            get
            {
                if (myOpenFormsControl == null)
                {
                    myOpenFormsControl = new OpenFormsView();
                    ((OpenFormsView)myOpenFormsControl).Presenter.ShowForm += new EventHandler<FormsDisplayEventArgs>(Presenter_ShowForm);
                    myOpenFormsControl.Dock = System.Windows.Forms.DockStyle.Fill;
                }

                return myOpenFormsControl;
            }
        }

        /// <summary>
        /// Ignores arguments that are not FormsDisplayEventArgs, and requests that arrive before
        /// StartOpenForms or after teardown. BeginInvoke queues ShowForm on the dock manager's UI
        /// thread instead of running it inside the publisher's call.
        /// </summary>
        private void ShowFormAsyncHandler(object sender, EventArgs ea)
        {
            FormsDisplayEventArgs e = ea as FormsDisplayEventArgs;
            if ((e != null) && (myDockManager != null))
            {
                myDockManager.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowForm(sender, e, null);
                    }), DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// The ShowFormAsync event comes back to ShowFormAsyncHandler through the constructor's
        /// subscription, so the form is shown later on the dispatcher rather than inside the
        /// presenter's event.
        /// </summary>
        void Presenter_ShowForm(object sender, FormsDisplayEventArgs e)
        {
            UseCaseMeditor.EventMediator.AsyncPublish("Intuit.Dalvevik.Wte.UseCase.Commands.ShowFormAsync", sender, e);
        }

        /// <summary>
        /// A tax return closing tears down forms mode. The null return is the command result given
        /// back to the mediator.
        /// </summary>
        private Object CloseTaxReturnHandler(object sender, EventArgs ea)
        {
            this.StopOpenForms();
            return null;
        }

        /// <summary>
        /// Does the same as wpfView_RequestDisplayItemization for service events, ignoring
        /// arguments of any other type.
        /// </summary>
        private void ShowItemizationDisplayHandler(object sender, EventArgs ea)
        {
            ItemizationDisplayEventArgs e = ea as ItemizationDisplayEventArgs;
            if( e != null )
            {
                ItemizationDisplayEventArgs itemizationDisplayEventArgs = myTaxDataModelService.CreateItemization( e );
                if( itemizationDisplayEventArgs != null && 
                    !string.IsNullOrEmpty( itemizationDisplayEventArgs.FormAddress ) )
                {
                    ShowItemization(itemizationDisplayEventArgs);
                }
            }
        }

        /// <summary>
        /// Forwards link events from the service to the same copy-creating code form views use.
        /// </summary>
        private void RequestLinkHandler(object sender, EventArgs ea)
        {
            FormsDisplayEventArgs e = ea as FormsDisplayEventArgs;
            if (e != null)
            {
                this.wpfView_RequestLinkForm(sender, e);
            }
        }

        #endregion

        #region IFormsUseCaseController Members

        /// <summary>
        /// Returns the header of the first docked tab with either selection flag set. A non-string
        /// header or no selected tab gives an empty string, never null.
        /// </summary>
        public String ActiveFormName
        {
            get
            {
                String retVal;
                if (myDockManager != null)
                {
                    foreach( DockManagerItem item in myDockManager.DockContainer.Items )
                    {
                        if (item.IsSelected || item.IsTabSelected)
                        {
                            retVal = (item.Header is String) ? item.Header as String : String.Empty;
                            return retVal;
                        }
                    }
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the key of the first selected docked tab. It gives an empty string, never null,
        /// when no tab is selected or the dock manager is absent.
        /// </summary>
        public String ActiveFormAddress
        {
            get
            {
                String retVal;
                if ( myDockManager != null )
                {
                    foreach( DockManagerItem item in myDockManager.DockContainer.Items )
                    {
                        if( item.IsSelected || item.IsTabSelected )
                        {
                            retVal = ( item.Key != null ) ? item.Key : String.Empty;
                            return retVal;
                        }
                    }
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// ActiveFormAddress returns empty rather than null, so with no selection the overload
        /// below gets an empty address and returns false.
        /// </summary>
        public void RemoveForm()
        {
            if (ActiveFormAddress != null)
            {
                this.RemoveForm(ActiveFormAddress);
            }
        }

        /// <summary>
        /// Removes the copy from the tax data model and closes its tab only if the removal
        /// succeeded. The open-forms list is refreshed either way, and an empty address returns
        /// false without touching anything.
        /// </summary>
        public bool RemoveForm(string formAddress)
        {
            if (String.IsNullOrEmpty(formAddress))
            {
                return false;
            }

            RemoveContainerCopyContext context = new RemoveContainerCopyContext(myTaxDataModelService.ActiveTaxReturnProject);
            context.ContainerFormAddress = formAddress;

            bool result = myTaxDataModelService.RemoveContainerCopy(context);

            if (result)
            {
                CloseForm(formAddress);
            }

            // Reading OpenFormsControl creates a new list view if the previous one was disposed.
            OpenFormsView formsView = OpenFormsControl as OpenFormsView;
            if (formsView != null)
            {
                formsView.Presenter.ForceRefresh();
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Reads and writes the value on the shared TaxForms instance, so every user of that
        /// instance sees the change.
        /// </summary>
        public bool ShowCollapsibleWorksheets
        {
            get
            {
                return TaxForms.Instance.ShowCollapsibleWorksheets;
            }
            set
            {
                TaxForms.Instance.ShowCollapsibleWorksheets = value;
            }
        }

        #region ICommandTarget Members

        /// <summary>
        /// False when there is no dock manager or no selected item; otherwise the selected item
        /// decides.
        /// </summary>
        public bool CanExecute(String messageKey, EventArgs args)
        {
            return (myDockManager != null) &&
                (myDockManager.DockContainer != null) &&
                (myDockManager.DockContainer.SelectedItem != null) &&
                myDockManager.DockContainer.SelectedItem.CanExecute(messageKey);
        }

        /// <summary>
        /// The help command shows help and returns. The calculator paste command copies a non-empty
        /// value to the clipboard, then falls through so the selected item also runs the command.
        /// Every other key goes straight to the selected item, so callers are expected to have had
        /// true from CanExecute first.
        /// </summary>
        public bool Execute(String messageKey, EventArgs args)
        {
            if (messageKey == "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen")
            {
                HelpService helpService = new HelpService();
                if (helpService != null)
                {
                    helpService.DisplayHelp(HelpType.WhyAmIBeingAsked, string.Empty, false);
                    return true;
                }
            }
            if (messageKey == "Intuit.Dalvevik.Map.Mediator.Commands.CalculatorPaste")
            {
                CalculatorPasteEventArgs pasteArgs = args as CalculatorPasteEventArgs;
                if ((pasteArgs != null) && (!String.IsNullOrEmpty(pasteArgs.PasteValue)))
                {
                    System.Windows.Forms.Clipboard.SetText(pasteArgs.PasteValue);
                }
            }

            myDockManager.DockContainer.SelectedItem.Execute(messageKey);
            return true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Set once by Dispose(bool) so that repeated calls do nothing.
        /// </summary>
        bool disposed = false;

        internal bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The list control is disposed only on an explicit Dispose. Both paths clear the shared
        /// TaxForms.Instance, which affects every other user of that static.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources. 
                if (disposing)
                {
                    // Dispose managed resources.
                    if (myOpenFormsControl != null)
                    {
                        myOpenFormsControl.Dispose();
                    }
                }

                TaxForms.Instance = null;
            }

            disposed = true;
        }

        /// <summary>
        /// Finalizer path: managed controls are left alone and only the shared TaxForms reference
        /// is cleared.
        /// </summary>
        ~FormsUseCaseController()
        {
            Dispose( false );
        }

        #endregion

        /// <summary>
        /// Shows the tax data view through the DialogPrompt command. Its help, switch-to-interview
        /// and show-form requests are handled by the methods below.
        /// </summary>
        public void ShowMyTaxDataView()
        {
            TaxDataView taxDataView = new TaxDataView();

            taxDataView.TaxDataHelp += new EventHandler<EventArgs>(OnTaxDataHelp);
            taxDataView.TaxDataSwitchToInterview += new EventHandler<EventArgs>(OnTaxDataSwitchToInterview);
            taxDataView.TaxDataListPresenter.ShowForm += new EventHandler<FormsDisplayEventArgs>(TaxDataListPresenter_ShowForm);

            IDialogPrompt taxDataDialogPromptProxy = new FormDialogPromptProxy(taxDataView);
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", taxDataDialogPromptProxy, new EventArgs());
        }

        /// <summary>
        /// Switches to interview mode first, then asks the view to jump there. The sender is
        /// expected to be the TaxDataView itself.
        /// </summary>
        private void OnTaxDataSwitchToInterview(object sender, EventArgs e)
        {
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", sender, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));
            TaxDataView control = sender as TaxDataView;
            control.JumpToInterview();
        }

        /// <summary>
        /// Forms chosen in the tax data list are shown at once through ShowForm, not through the
        /// async path.
        /// </summary>
        private void TaxDataListPresenter_ShowForm(object sender, FormsDisplayEventArgs e)
        {
            ShowForm(sender, e, null);
        }

        /// <summary>
        /// Opens SmartLink help for a fixed screen id.
        /// </summary>
        internal void OnTaxDataHelp(object sender, EventArgs e)
        {
            HelpService helpService = new HelpService();
            helpService.DisplayHelp(HelpType.SmartLink, "Scr8665", false);
        }

        /// <summary>
        /// A missing or unreadable value parses as false, because TryParse leaves retVal false on
        /// failure. Setting false also closes every docked tab and popup.
        /// </summary>
        public bool ShowMfcForms
        {
            get
            {
                bool retVal = false;
                bool.TryParse(ConfigManager.GetString(ConfigConst.WntaPreferences, myShowMfcFormsKey, Boolean.FalseString), out retVal);

                return retVal;
            }
            set
            {
                bool updatedValue = value;
                ConfigManager.SetString(ConfigConst.WntaPreferences, myShowMfcFormsKey, (updatedValue == true) ? Boolean.TrueString : Boolean.FalseString);

                //close the wpf forms if we are switching to mfc mode
                if (updatedValue == false)
                {
                    CloseWpfForms(null);
                }
            }
        }

        /// <summary>
        /// The value is read when a form or itemization view is created, so changing it does not
        /// affect views already open.
        /// </summary>
        public bool ShowAddressToolTips
        {
            get
            {
                bool retVal = false;
                bool.TryParse(ConfigManager.GetString(ConfigConst.WntaPreferences, myShowAddressToolTipsKey, Boolean.FalseString), out retVal);

                return retVal;
            }
            set
            {
                bool updatedValue = value;
                ConfigManager.SetString(ConfigConst.WntaPreferences, myShowAddressToolTipsKey, (updatedValue == true) ? Boolean.TrueString : Boolean.FalseString);
            }
        }
    }
}
