/*
 * Hosts the home base screen inside a WPF Panel. Start empties the panel, adds a
 * HomeBaseUserControl, and then shows either the registration view or the tax return manager view.
 * The registration view is shown once per controller, and only when a config flag is set. Later
 * views are picked through the myNewView/myOldView pair, built from config or by direct
 * construction with a hard-coded fallback, and handed to the HomeBaseViewModel through
 * ViewContent. View models raise ActivateTRMView to switch views, and the mediator's
 * TaxReturnUpgrade command switches to the upgrade view. Execute shows context help chosen by the
 * current view.
 */
namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Base.Config;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Intuit.Dalvevik.Wte.Service.Help;
    using Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf;
    using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

    /// <summary>
    /// Controller for Home Base Use Case
    /// </summary>
    public class HomeBaseUseCaseController : IDisposable, ICommandTarget
    {
        #region Member Variables

        /// <summary>
        /// Start sets this field and myHomeBaseUC together, and Stop clears both together. Stop
        /// treats a non-null workspace as the sign that the user control is still in the panel.
        /// </summary>
        private Panel myWorkspace;
        private HomeBaseUserControl myHomeBaseUC;

        /// <summary>
        /// myNewView selects the control to build. myOldView is passed to the Upgrade and
        /// PostPayment controls as the view the user came from.
        /// </summary>
        public TRMView myNewView;
        public TRMView myOldView;

        /// <summary>
        /// Dispose(bool) only sets this flag and releases nothing.
        /// </summary>
        private bool disposed = false;

        #endregion

        /// <summary>
        /// Gets the home base user control.
        /// </summary>
        /// <value>The home base user control.</value>
        internal HomeBaseUserControl HomeBaseUserControl
        {
            get { return this.myHomeBaseUC; }
        }

        #region Construction/Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeBaseUseCaseController"/> class.
        /// </summary>
        public HomeBaseUseCaseController()
        {
            // Resource lookups follow the culture of the thread that constructs the controller.
            Wte.UseCase.HomeBase.Properties.Resources.Culture 
                = Thread.CurrentThread.CurrentCulture;

            // The subscription is made here rather than in Start, so the upgrade command is
            // handled even before Start or after Stop. In that case the control is built, but
            // ViewContent drops it.
            UseCaseMeditor.CommandMediator.Subscribe(
                "Intuit.Dalvevik.Wte.UseCase.Commands.TaxReturnUpgrade", 
                new CommandHandler(this.UpgradeTaxReturnHandler));
        }

        /// <summary>
        /// Starts this Use Case.
        /// </summary>
        public void Start(Panel workspace)
        {
            // flush existing page from memory and reset for new use case
            this.Stop();

            // guard
            if (workspace == null)
            {
                // Stop has already run, so a null workspace still detaches the previous control
                // before this throws.
                throw new ArgumentNullException("workspace");
            }

            this.myWorkspace = workspace;
            // This removes every child of the panel, not only an earlier home base control.
            this.myWorkspace.Children.Clear();
            this.myHomeBaseUC = new HomeBaseUserControl();
            this.myWorkspace.Children.Add(this.myHomeBaseUC);

            IBaseConfiguration _Cfg = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // false is passed as the default, so registration is hidden unless the flag is set.
            bool showReg = _Cfg.GetBoolean("Intuit.Dalvevik.Wte.UseCase.HomeBase.Registration.ShowRegistration", false);
            // ActivateRegistrationView sets ShownRegistrationThisSession, so a second Start on the
            // same controller takes the normal path.
            if (showReg && !this.ShownRegistrationThisSession)
            {
                this.ActivateRegistrationView();
            }
            else
            {
                // The normal path resets the view to Normal on each Start but keeps myOldView.
                this.myNewView = TRMView.Normal;
                this.ActivateTRMView();
            }
        }

        /// <summary>
        /// Stops this Use Case.
        /// </summary>
        public void Stop()
        {
            // remove main panel from page and change to null
            if (this.myWorkspace != null)
            {
                // The control is removed before the references are cleared, so it leaves the panel
                // rather than lingering there.
                this.myWorkspace.Children.Remove(this.myHomeBaseUC);
                this.myHomeBaseUC = null;
                this.myWorkspace = null;
            }
        }

        object UpgradeTaxReturnHandler(object sender, System.EventArgs ea)
        {
            // The previous view is saved so EasyStartUpgradeUC receives it. Returning true gives
            // the mediator a non-null result.
            this.myOldView = this.myNewView;
            this.myNewView = TRMView.Upgrade;
            this.ActivateTRMView();
            return true;
        }

        private void ActivateTRMView()
        {
            UserControl _UC = null;
            try
            {
                // Only Normal comes from config; the other cases construct their controls
                // directly. A view value with no case leaves _UC null, which falls through to the
                // fallback below.
                switch (this.myNewView)
                {
                    case TRMView.Normal:
                        _UC = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.HomeBase.TaxReturnManagerXamlKey") as UserControl;
                        break;
                    case TRMView.Amend:
                        _UC = new AmendUserControl();
                        break;
                    case TRMView.Extend:
                        _UC = new ExtendUserControl();
                        break;
                    case TRMView.Upgrade:
                        _UC = new EasyStartUpgradeUC(this.myOldView);
                        break;
                    case TRMView.PostPayment:
                        _UC = new UpgradePostPaymentUC(this.myOldView);
                        break;
                }
            }
            catch (ConfigModuleException _Ex)
            {
                // Only these two exception types are caught; any other exception propagates out of
                // ActivateTRMView.
                Logger.Instance().Error("Failed to Hydrate TRM User Control; reverting to Individual TaxReturnManagerUserControl Screen");
                Logger.Instance().Error(_Ex);
            }
            catch (DeclaredObjectModelException _Ex)
            {
                Logger.Instance().Error("Failed to Hydrate TRM Control; reverting to Individual TaxReturnManagerUserControl Screen");
                Logger.Instance().Error(_Ex);
            }

            // The fallback covers three cases: a config failure, a config object that is not a
            // UserControl (the as cast yields null), or an unmatched view value.
            if (_UC == null)
            {
                _UC = new TaxReturnManagerUserControl();
            }
            
            // hook up events to this viewmodel
            TaxReturnManagerViewModel _vm = (_UC as UserControl).DataContext as TaxReturnManagerViewModel;
            if (_vm != null)
            {
                // Only controls whose DataContext is a TaxReturnManagerViewModel get this handler,
                // so other controls cannot switch views through this event.
                _vm.ActivateTRMView += new EventHandler<ActivateTRMViewEventArgs>(this.vm_ActivateTRMView);
            }

            // If Start has not run, this assignment does nothing.
            this.ViewContent = _UC;
        }

        private void ActivateRegistrationView()
        {
            UserControl _UC = null;
            try
            {
                _UC = DeclaredBuilder.ObjectFromConfig(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.HomeBase.Registration.ViewXaml") as UserControl;
            }
            catch (ConfigModuleException _Ex)
            {
                Logger.Instance().Error("Failed to Hydrate Registration User Control; reverting to Individual RegistrationIndividualUserControl Screen");
                Logger.Instance().Error(_Ex);
            }
            catch (DeclaredObjectModelException _Ex)
            {
                Logger.Instance().Error("Failed to Hydrate Registration User Control; reverting to Individual RegistrationIndividualUserControl Screen");
                Logger.Instance().Error(_Ex);
            }

            if (_UC == null)
            {
                _UC = new RegistrationIndividualUserControl();
            }

            // The flag is set even when the fallback control is used, so the registration view is
            // never offered twice.
            this.ShownRegistrationThisSession = true;

            // hook up events to this viewmodel
            RegistrationIndividualViewModel _vm = (_UC as UserControl).DataContext as RegistrationIndividualViewModel;
            if (_vm != null)
            {
                _vm.ActivateTRMView += new EventHandler<ActivateTRMViewEventArgs>(this.vm_ActivateTRMView);
            }

            this.ViewContent = _UC;
        }

        internal bool ShownRegistrationThisSession { get; set; }

        #endregion

        #region Properties and Events

        public Boolean HasLiveCommunity
        {
            // The value comes from the current view when it implements IHomeBase, and is false
            // otherwise, including before Start.
            get { return (this.ViewContent as IHomeBase) != null && (this.ViewContent as IHomeBase).HasLiveCommunity; }
        }

        /// <summary>
        /// Both view model types share this handler. Null arguments are logged and ignored.
        /// </summary>
        internal void vm_ActivateTRMView(Object sender, ActivateTRMViewEventArgs e)
        {
            if (e == null)
            {
                Logger.Instance().Error("vm_ActivateTRMView handled with null");
                return;
            }
            this.myNewView = e.NewView;
            // The old view is taken from the event, replacing the stored value rather than keeping
            // the previous new view.
            this.myOldView = e.OldView;
            this.ActivateTRMView();
        }

        internal UserControl ViewContent
        {
            get
            {
                // Before Start or after Stop myHomeBaseUC is null. In that case, or if
                // DataContext is not a HomeBaseViewModel, reads return null and writes are
                // dropped.
                HomeBaseViewModel _vm = (this.myHomeBaseUC != null) ? this.myHomeBaseUC.DataContext as HomeBaseViewModel : null;
                return (_vm != null) ? _vm.ViewContent : null;
            }
            set
            {
                HomeBaseViewModel _vm = (this.myHomeBaseUC != null) ? this.myHomeBaseUC.DataContext as HomeBaseViewModel : null;
                if (_vm != null)
                {
                    _vm.ViewContent = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        internal bool IsDisposed
        {
            get { return this.disposed; }
        }

        #endregion

        #region IDisposable Members

        #region Implementation of IDisposable

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from calling Dispose(false) after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes resources from this object.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
            }
            // The flag is set on every call, and IsDisposed reports it.
            disposed = true;
        }

        /// <summary>
        /// Finalizes this instance. Finalize is generated by the compiler
        /// from this explicit declaration.
        /// </summary>
        ~HomeBaseUseCaseController()
        {
            Dispose(false);
        }

        #endregion


        #endregion

        #region ICommandTarget Members

        public bool CanExecute(string messageKey, EventArgs args)
        {
            // This reports false for every message key.
            return false;
        }

        public bool Execute(string messageKey, EventArgs args)
        {
            switch (messageKey)
            {
                case "Intuit.Dalvevik.Map.Mediator.Commands.MoreAboutThisScreen": 
                    {
                        HelpService _helpService = new HelpService();
                        // The help topic depends on the current view's type. Only
                        // RegistrationIndividualUserControl gets "Scr50039". Any other view,
                        // including a config-built registration control of another type or a null
                        // view, gets "faqstr16".
                        bool _isReg = ( this.ViewContent is RegistrationIndividualUserControl ) ? true : false;
                        string _topic = (_isReg) ? "Scr50039" : "faqstr16";   
                        if (_helpService != null)
                        {
                            _helpService.DisplayHelp(HelpType.Context, _topic, false);
                        }                        
                        break;
                    }
            }
            // Execute returns false even after help has been shown.
            return false;
        }

        #endregion

    }
}
