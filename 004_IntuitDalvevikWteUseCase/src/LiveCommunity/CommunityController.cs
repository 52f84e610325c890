using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Service.Community;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Entitlement; // Needed for Variant Constants
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase.Widget; // For ZoneMapping

namespace Intuit.Dalvevik.Wte.UseCase.LiveCommunity
{
    /// <summary>
    /// Director class which coordinatest the activities of the live community, including it's display.
    /// </summary>
    public class CommunityController 
    {

        private IWorkspace myWorkspace;
        private ControlState myState;
        private LiveCommunityPresenter myPresenter;

        private ControllerView myView;
        private bool minimized=false;

        /// <summary>
        /// Only ACTIVE, SILENT, STOPPED, CLOSED and UNAVAILABLE publish a state-changed event.
        /// SUSPENDED and MINIMIZED do not. Code that assigns myState directly skips publishing.
        /// </summary>
        internal ControlState State
        {
            get { return myState; }
            set
            {
                // Assigning the current state again does nothing, so the same state is never
                // announced twice in a row.
                if (value != myState)
                {
                    myState = value;
                    switch (myState)
                    {
                        case ControlState.ACTIVE:
                        case ControlState.SILENT:
                        case ControlState.STOPPED:
                        case ControlState.CLOSED:
                        case ControlState.UNAVAILABLE:
                            NotifyHighLevelStateChange();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Default Constructor, which always is called upon application startup.
        /// </summary>
        /// <remarks>The side effect of this is that after this constructor, the live
        /// community has been entirely processed with one ocurance of connectivity or lack of.</remarks>
        public CommunityController()
        {
            //Map metanames to zones on Presentation Layer
            ZoneMapping.MapIntuit();

            // While unavailable, the controller waits for an edition upgrade notification.
            // UpdateProductReferences then starts the panel. Stop removes this subscription only
            // in the UNAVAILABLE state.
            if (!IsAvailableInCurrentVariant())
            {
                // Set on the field, not through State, so nothing is published during
                // construction.
                myState = ControlState.UNAVAILABLE;
                ServiceMediator.CommandMediator.Subscribe(Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementConst.EntitlementServiceUpgradeNotification, this.UpdateProductReferences);
            }
            else
            {
                RestoreState();
            }

            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.LiveCommunityStatus, StatusHandler);

            UrlParameters.Initialize();
        }


        

        /// <summary>
        /// Only CLOSED sets AllowOpen. Every other state reports the value given to the constructor
        /// argument.
        /// </summary>
        internal LiveCommunityStatusEventArgs FetchHighLevelStatus()
        {
            LiveCommunityStatusEventArgs args = new LiveCommunityStatusEventArgs(false);

            if (myState == ControlState.CLOSED)
            {
                args.AllowOpen = true;
            }
            
            return args;
        }

        private object StatusHandler(object sender, EventArgs args)
        {
            return FetchHighLevelStatus();
        }

        internal void NotifyHighLevelStateChange()
        {
            UseCaseMeditor.EventMediator.Publish(UseCaseEvents.LiveCommunityStateChanged, this, FetchHighLevelStatus());
        }

        ~CommunityController()
        {
            // State is persisted only if the panel was available in this variant.
            if (myState != ControlState.UNAVAILABLE)
            {
                PersistState();
            }

            UseCaseMeditor.CommandMediator.Unsubscribe(UseCaseCommands.LiveCommunityStatus,StatusHandler);
        }

        /// <summary>
        /// Invoked after invocation of default constructor, typically after user has completed the WELCOME dialog. 
        /// </summary>
        /// <param name="dialogWorkspace"></param>
        public void Start(IWorkspace dialogWorkspace)
        {

            // UNAVAILABLE keeps the workspace so an upgrade can start the panel later. CLOSED only
            // republishes the status with AllowOpen set. The default branch calls Stop first,
            // which tears down any earlier presenter, view and navigation subscription so they are
            // not duplicated.
            switch (myState)
            {
                case ControlState.UNAVAILABLE:
                    myWorkspace = dialogWorkspace;
                    NotifyHighLevelStateChange();
                    break;
                case ControlState.CLOSED:
                    NotifyHighLevelStateChange();
                    break;
                default: 
                    Stop();
                    State = ControlState.ACTIVE;
                    InitializePresenter();
                    // Attached before CheckPulse so the first connectivity result is not missed.
                    myPresenter.InitialPulseChecked += myPresenter_InitialPulseChecked;
                    InitializeView(dialogWorkspace);
                    myPresenter.CheckPulse();
                    break;
            }
        }

        void myPresenter_InitialPulseChecked(object sender, ConnectivityChangedEventArgs e)
        {
            
            // The result is ignored if the state left ACTIVE or MINIMIZED while the check ran.
            // Offline switches to silent monitoring, which keeps the view hidden; a remembered
            // minimization is reapplied by Resume once connectivity returns.
            if (myState == ControlState.MINIMIZED && !e.Connected)
            {
                myState = ControlState.ACTIVE;
            }
            if (myState == ControlState.ACTIVE || myState == ControlState.MINIMIZED)
            {
                if (e.Connected)
                {
                    myView.SetVisibility(true);
                }
                else
                {
                    MonitorSilently();
                }
            }
        }

        internal void InitializeView(IWorkspace workspace)
        {
            myView = new ControllerView();
            myView.Presenter = myPresenter;
            myView.Close += myView_Close;
            myView.Minimized += myView_Minimized;
            myView.Maximized += myView_Maximized;

            // Minimize acts only when ACTIVE. Stop never resets the minimized flag, so a minimized
            // panel comes back minimized after a restart.
            if (minimized)
            {
                this.Minimize();
            }

            if (workspace == null)
            {
                throw new ArgumentNullException("workspace");
            }

            myWorkspace = workspace;
            // The view is disposed when the workspace removes it. Stop unregisters this handler.
            myWorkspace.RegisterWorkspaceControlRemoved(DisposeControl);
            myView.SetVisibility(false);
            myWorkspace.ShowWorkspaceControl(new ControlWorkspaceControlProxy(myView));
        }

        
        internal void myView_Maximized(object sender, EventArgs e)
        {
            Maximize();
        }

        internal void myView_Minimized(object sender, EventArgs e)
        {
            Minimize();
        }

        internal void myView_Close(object sender, EventArgs e)
        {
            Close();
        }

        internal void InitializePresenter()
        {
            string productId = LocateProductId();

            // An empty or missing Edition setting falls back to HomeAndBusiness.
            if (productId.Equals(String.Empty))
            {
                myPresenter = new LiveCommunityPresenter(VariantConst.EditionNames.HomeAndBusiness);
            }
            else
            {
                myPresenter = new LiveCommunityPresenter(productId);
            }

            // Subscribed on every presenter creation and removed in Stop's default branch.
            UseCaseMeditor.EventMediator.Subscribe(UseCaseEvents.NavigationLocationChanged, this.NavigationChangedInUseCase);
            myPresenter.ConnectivityChanged += myPresenter_ConnectivityChanged;
        }


        /// <summary>
        /// Invoked when class is being destroyed
        /// </summary>
        public void Stop()
        {

            switch (myState)
            {
                case ControlState.UNAVAILABLE:
                    // In UNAVAILABLE no presenter or view exists, so only the upgrade subscription
                    // is removed.
                    ServiceMediator.CommandMediator.Unsubscribe(Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementConst.EntitlementServiceUpgradeNotification, this.UpdateProductReferences);
                    break;
                case ControlState.STOPPED:
                    //Do nothing
                    break;
                default:
                    // CLOSED is kept so that Open can still reopen the panel.
                    if (myState != ControlState.CLOSED)
                    {
                        myState = ControlState.STOPPED;
                    }

                    if (myWorkspace != null)
                    {
                        myWorkspace.UnregisterWorkspaceControlRemoved(DisposeControl);
                        myWorkspace = null;
                    }

                    if (myPresenter != null)
                    {
                        myPresenter.Dispose();
                        myPresenter = null;
                    }

                    // Passes the current view as sender so DisposeControl's identity check
                    // matches.
                    DisposeControl(this.myView, new EventArgs());

                    UseCaseMeditor.EventMediator.Unsubscribe(UseCaseEvents.NavigationLocationChanged, this.NavigationChangedInUseCase);

                    break;
            }
        }

        private void PersistState()
        {
        }

        private void RestoreState()
        {
        }

        private bool IsAvailableInCurrentVariant()
        {
            bool isAvailable = true;
            
            return isAvailable;
        }

        private bool IsMinimizedInCurrentVariant()
        {
            bool isMinimized = false;
            return isMinimized;
        }

        /// <summary>
        /// Called only when user executes menu for reopening.  Assumes that user has just invoked Stop method
        /// and that the Presenter has been disposed.
        /// </summary>
        public void Open(IWorkspace workspace)
        {
            // Forced to STOPPED on the field, with no event, so Start takes its default branch
            // instead of the CLOSED branch.
            if (myState == ControlState.CLOSED)
            {
                myState = ControlState.STOPPED;
                Start(workspace);
                myPresenter.Refresh();
            }
        }

        private void NavigationChangedInUseCase(Object sender, EventArgs args)
        {
            // SILENT also receives navigation. MINIMIZED, SUSPENDED and the other states drop it.
            switch (myState)
            {
                case ControlState.ACTIVE:
                case ControlState.SILENT:
                    if (myPresenter != null)
                    {
                        myPresenter.Navigate(sender, args);
                    }
                    break;
                default:
                    //do nothing
                    break;
            }
        }

        private void DisposeControl(object sender, EventArgs args)
        {
            // Removal of any other workspace control is ignored.
            if (myView != null && myView == sender)
            {
                myView.Dispose();
                myView = null;
            }
        }

        /// <summary>
        /// Test API only.  Tests the dispatching of connectivity checks.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return myState == ControlState.CLOSED;
            }
        }

        /// <summary>
        /// Test API.  
        /// </summary>
        public bool IsAvailable
        {
            get { return myState != ControlState.UNAVAILABLE;}

        }

        /// <summary>
        /// Invoked by the user when it wishes to close the view.
        /// </summary>
        public void Close()
        {
            // Stop runs first, then CLOSED is set through State, which publishes AllowOpen = true.
            Stop();
            State = ControlState.CLOSED;
        }

        /// <summary>
        /// Invoked after user changes formsetid or tax year.
        /// </summary>
        public void Refresh()
        {
            // Other states ignore the refresh.
            if (myState == ControlState.ACTIVE)
            {
                myPresenter.Refresh();
            }
        }
        
     


        private void myPresenter_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.Connected)
            {
                // SILENT goes to SUSPENDED because Resume only acts from SUSPENDED. That path
                // returns the panel to ACTIVE and visible, or to MINIMIZED.
                if (myState == ControlState.SILENT)
                {
                    myState = ControlState.SUSPENDED;  //Lots of jumping between states - this is so that the resume() function works.
                    Resume();
                }
            }
            else
            {
                // MonitorSilently acts only from ACTIVE, so MINIMIZED or SUSPENDED panels keep
                // their state when going offline.
                if (myState != ControlState.SILENT)
                {
                    MonitorSilently();
                }
            }
        }

        internal String LocateProductId()
        {
            IBaseConfiguration configuration = ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductAttributes);
            // If the key is missing, the result is an empty string.
            string EditionCode = configuration.GetString("Edition", string.Empty);
            return EditionCode;
        }

        public String FormsetId
        {
            // Requires a presenter: it exists only between Start's default branch and Stop.
            get 
            {
                return myPresenter.Parameters.FormsetId;
            }
            set
            {

                myPresenter.Parameters.FormsetId = value;
            }
            
        }


        /// <summary>
        /// Returns the current URL being displayed.
        /// </summary>
        public String CurrentUrl
        {
            get
            {
                // Returns an empty string in every state except ACTIVE.
                if (myPresenter != null && myState == ControlState.ACTIVE)
                {
                    return myPresenter.UriInstance;
                }
                else
                {
                    return String.Empty;
                }
            }
        }


        public string CurrentTopicStructure
        {
            get
            {
                if (myPresenter != null && State == ControlState.ACTIVE)
                {
                    return myPresenter.CurrentTopicIds;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public string CurrentDebugInformation
        {
            get
            {
                if (myPresenter != null && State == ControlState.ACTIVE)
                {
                    return myPresenter.Parameters.UnprocessedTags;
                }
                return String.Empty;
            }
        }


         

        internal void TestConnectivityChange(bool connected)
        {
            // Routes through the real connectivity handler.
            this.myPresenter_ConnectivityChanged(this, new ConnectivityChangedEventArgs(connected));
        }

        private object UpdateProductReferences(object sender, EventArgs e)
        {
            // Get the Edition for upgrading products from the entitlement service
            VariantConst.EditionNames variantId = EntitlementService.Instance.EntitledEdition;
            // An Undefined edition leaves the panel unavailable.
            if (variantId != VariantConst.EditionNames.Undefined)
            { 
                // Wait on the Live Community until after upgrade
                IWorkspace workspace = myWorkspace;
                Stop();
                myState = ControlState.STOPPED;
                // Initialize the Live Community
                this.Start(workspace);
                // Update the product reference to the new edition
                this.myPresenter.Parameters.ProductVariantID = variantId;
            }
            return null;
        }

        
        /// <summary>
        /// Test API.  Accessor to indicate that the service is paused.
        /// </summary>
        public bool IsSuspended
        {
            get { return myState == ControlState.SUSPENDED;}
        }

        /// <summary>
        /// Indicates that the system has decided to turn off all HTTP communication
        /// </summary>
        public bool IsStopped
        {
            get { return myState == ControlState.STOPPED;}
        }

        /// <summary>
        /// Test API.  Retrieve the persisted value that indicates minimization.
        /// </summary>
        internal bool IsMinimized
        {
            get { return this.minimized; }
        }

        /// <summary>
        /// Engages the silent monitoring of a user session.
        /// 
        /// This entails ONLY the monitoring of connnectivity state and invoking the presenter
        /// to fetch pages only when connectivity exists.
        /// </summary>
        public void MonitorSilently()
        {
            if (myState == ControlState.ACTIVE)
            {
                // Set through State so SILENT is published.
                State = ControlState.SILENT;
                myPresenter.MonitorSilently();
                myView.SetVisibility(false);
            }
        }

        public void Suspend()
        {
            // Null checks allow Suspend when no presenter or view has been created. No event is
            // published.
            if (myState == ControlState.ACTIVE || myState == ControlState.MINIMIZED)
            {
                myState = ControlState.SUSPENDED;
                if (myPresenter != null)
                {
                    myPresenter.Suspend();
                }
                if (myView != null)
                {
                    myView.Visible = false;
                }
            }
        }

        public void Resume()
        {
            
            if (myState == ControlState.SUSPENDED)
            {
                // ACTIVE is set first because Minimize only acts from ACTIVE. A remembered
                // minimization suspends the presenter again instead of resuming it.
                myState = ControlState.ACTIVE;
                myView.SetVisibility(true);
                if (minimized)
                {
                    Minimize();
                }
                else
                {
                    myPresenter.Resume();
                }
            }
        }

        public void Minimize()
        {
            if (myState == ControlState.ACTIVE)
            {
                // The flag outlives the state and is reapplied by Resume and InitializeView.
                this.minimized = true;
                myState = ControlState.MINIMIZED;
                this.myPresenter.Suspend();
                this.myView.MinimizeService();
            }
        }

        public void Maximize()
        {
            // Publishes no event. Clears the remembered minimization.
            if (myState == ControlState.MINIMIZED)
            {
                this.minimized = false;
                myState = ControlState.ACTIVE;
                this.myPresenter.Resume();
                this.myView.MaximizeService();
            }
        }
    }
}
