/*
 * Drives the live community panel and its menu entry. Initialize subscribes three mediator
 * commands that start, stop and open a CommunityController against a panel wrapped as a workspace.
 * It then sets the menu visibility and checked state from the controller. When a side bar host can
 * be resolved, the checked state follows that host, and the view command toggles the host's
 * community visibility from the checked state. Three copy commands put the controller's current
 * URL, topic structure or debug information on the clipboard as text.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.UseCase.LiveCommunity;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.UI.WinForm;
using System.Windows;
using System.Windows.Forms;

namespace TurboTax.ViewModel
{
    public class CommunityViewModel : ViewModelBase
    {
        private IMainView myMainView;
        private IMainViewModel myMainViewModel;
        private CommunityController myCommunityController;
        /// <summary>
        /// A new proxy replaces this on every start or open command that carries
        /// WorkspaceEventArgs, and the controller is handed that latest proxy.
        /// </summary>
        private IWorkspace myCommunityWorkspace;
        /// <summary>
        /// Both start at false and Collapsed. They change only through their properties, so bound
        /// views receive PropertyChanged.
        /// </summary>
        private bool myCommunityCheckedState = false;
        private Visibility myCommunityMenuVisibility = Visibility.Collapsed;

        //
        // Commands
        //
        private RelayCommand myViewCommunityCommand;
        private RelayCommand myCopyUrlCommand;
        private RelayCommand myCopyTopicIdCommand;
        private RelayCommand myCopyAllInfoCommand;

        /// <summary>
        /// Initialize the View Model
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            //
            // Wire up the live community commands
            //
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.LiveCommunityStart, StartCommunityHandler);
            // The handlers use myCommunityController, which is created further down, so Initialize
            // must finish before any of these commands is published.
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.LiveCommunityStop, StopCommunityHandler);
            UseCaseMeditor.CommandMediator.Subscribe(UseCaseCommands.LiveCommunityOpen, OpenCommunityHandler);

            myMainView = mainView;
            myMainViewModel = mainViewModel;

            //
            // Create the live community controller
            //
            myCommunityController = new CommunityController();

            //
            // Initialize the live community state
            //
            if (myCommunityController.IsAvailable)
            {
                // If the controller is unavailable, the menu keeps its Collapsed default and the
                // checked state stays false.
                CommunityMenuVisibility = Visibility.Visible;

                CommunityCheckedState = (myCommunityController.IsClosed == false);
            }
        }

        /// <summary>
        /// Returns null in every case. If args is not WorkspaceEventArgs, the handler ignores the
        /// command and does not start the controller.
        /// </summary>
        private object StartCommunityHandler(object sender, EventArgs args)
        {
            WorkspaceEventArgs eventArgs = args as WorkspaceEventArgs;

            if (eventArgs == null)
            {
                return null;
            }
            else
            {
                //
                // Adapt winform control to original gateway sidebar. This eventually
                // needs to go away.
                //
                myCommunityWorkspace = new PanelWorkspaceProxy(eventArgs.CommunityPanel);
            }

            //
            // Start the live community controller
            //
            myCommunityController.Start(myCommunityWorkspace);

            //
            // Get the initial topic and camera under way but only IF visible
            //
            myCommunityController.Refresh();

            return null;
        }

        /// <summary>
        /// Stops the controller whatever the args are, and leaves the checked state and menu
        /// visibility as they were.
        /// </summary>
        private object StopCommunityHandler(object sender, EventArgs args)
        {        
            //
            // Stop the live community controller
            //
            myCommunityController.Stop();

            return null;
        }

        /// <summary>
        /// Works like StartCommunityHandler but calls Open. It then syncs the checked state with
        /// the side bar host.
        /// </summary>
        private object OpenCommunityHandler(object sender, EventArgs args)
        {
            WorkspaceEventArgs eventArgs = args as WorkspaceEventArgs;

            if (eventArgs == null)
            {
                return null;
            }
            else
            {
                //
                // Adapt winform control to original gateway sidebar. This eventually
                // needs to go away.
                //
                myCommunityWorkspace = new PanelWorkspaceProxy(eventArgs.CommunityPanel);
            }

            //
            // Open the live community controller
            //
            myCommunityController.Open(myCommunityWorkspace);

            ISideBarHost sideBarHost = Ioc.TryResolve<ISideBarHost>();
            if (sideBarHost != null)
            {
                CommunityCheckedState = sideBarHost.LiveCommunityVisibile;
            }
            else
            {
                // With no side bar host registered, an opened community is assumed to be showing.
                CommunityCheckedState = true;
            }

            return null;
        }
        
        /// <summary>
        /// The menu is hidden while the split view shows interview and forms together. Hiding it
        /// leaves the checked state unchanged.
        /// </summary>
        public void UpdateCommunityVisibility()
        {
            // Example: with an available controller in a mode other than Split, the menu shows and
            // is checked when IsClosed is false. If the controller is unavailable or the mode is
            // Split, the menu collapses.
            bool lShowLiveCommunity = ((myCommunityController.IsAvailable) &&
                (myMainViewModel.TaxReturnDisplayMode != DisplayTaxReturnMode.Split));

            if (lShowLiveCommunity)
            {
                CommunityMenuVisibility = Visibility.Visible;
                CommunityCheckedState = (myCommunityController.IsClosed == false);
            }
            else
            {
                CommunityMenuVisibility = Visibility.Collapsed;
            }
        }       

        public bool CommunityCheckedState
        {
            get
            {
                return myCommunityCheckedState;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value does not change.
                myCommunityCheckedState = value;
                OnPropertyChanged("CommunityCheckedState");
            }
        }

        public Visibility CommunityMenuVisibility
        {
            get
            {
                return myCommunityMenuVisibility;
            }
            set
            {
                myCommunityMenuVisibility = value;
                OnPropertyChanged("CommunityMenuVisibility");
            }
        }

        #region ViewCommunityCommand

        public ICommand ViewCommunityCommand
        {
            get
            {
                if (myViewCommunityCommand == null)
                {
                    // Created on first access and cached, so every binding gets the same command
                    // instance. The copy commands below follow the same pattern.
                    myViewCommunityCommand = new RelayCommand(
                        () => this.ExecuteViewCommunity(),
                        () => this.CanExecuteViewCommunity
                    );
                }

                return myViewCommunityCommand;
            }
        }

        private bool CanExecuteViewCommunity
        {
            get
            {
                // Whenever the command framework queries CanExecute, this getter copies the side
                // bar's visibility into CommunityCheckedState, which raises PropertyChanged. It
                // never disables the command.
                ISideBarHost sideBarHost = Ioc.TryResolve<ISideBarHost>();
                if (sideBarHost != null)
                {
                    CommunityCheckedState = sideBarHost.LiveCommunityVisibile;
                }
               
                return true;
            }
        }

        private void ExecuteViewCommunity()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("CommunityCheckedState = {0}; ExecuteViewCommunity function; CommunityViewModel", CommunityCheckedState.ToString()));
            }

            ISideBarHost sideBarHost = Ioc.TryResolve<ISideBarHost>();
            if (sideBarHost != null)
            {
                // Inverts the checked state: if CommunityCheckedState is true the community is
                // hidden in the side bar, otherwise it is shown. With no host, nothing happens.
                sideBarHost.LiveCommunityVisibile = (CommunityCheckedState == false);
            }        
        }
        #endregion

        #region CopyUrlCommand

        public ICommand CopyUrlCommand
        {
            get
            {
                if (myCopyUrlCommand == null)
                {
                    myCopyUrlCommand = new RelayCommand(
                        () => this.ExecuteCopyUrl(),
                        () => this.CanExecuteCopyUrl
                    );
                }

                return myCopyUrlCommand;
            }
        }

        /// <summary>
        /// The copy commands are always enabled. Before Initialize the controller is null, and
        /// executing them then does nothing.
        /// </summary>
        private bool CanExecuteCopyUrl
        {
            get
            {
                return true;
            }
        }

        private void ExecuteCopyUrl()
        {
            // The controller is assigned only in Initialize and never cleared, so this check
            // matters only before Initialize runs.
            if (myCommunityController != null)
            {
                System.Windows.Forms.Clipboard.SetData(System.Windows.Forms.DataFormats.Text, myCommunityController.CurrentUrl);
            }
        }
        #endregion

        #region CopyTopicIdCommand

        public ICommand CopyTopicIdCommand
        {
            get
            {
                if (myCopyTopicIdCommand == null)
                {
                    myCopyTopicIdCommand = new RelayCommand(
                        () => this.ExecuteCopyTopicId(),
                        () => this.CanExecuteCopyTopicId
                    );
                }

                return myCopyTopicIdCommand;
            }
        }

        private bool CanExecuteCopyTopicId
        {
            get
            {
                return true;
            }
        }

        private void ExecuteCopyTopicId()
        {
            if (myCommunityController != null)
            {
                System.Windows.Forms.Clipboard.SetData(System.Windows.Forms.DataFormats.Text, myCommunityController.CurrentTopicStructure);
            }
        }
        #endregion

        #region CopyAllInfoCommand

        public ICommand CopyAllInfoCommand
        {
            get
            {
                if (myCopyAllInfoCommand == null)
                {
                    myCopyAllInfoCommand = new RelayCommand(
                        () => this.ExecuteCopyAllInfo(),
                        () => this.CanExecuteCopyAllInfo
                    );
                }

                return myCopyAllInfoCommand;
            }
        }

        private bool CanExecuteCopyAllInfo
        {
            get
            {
                return true;
            }
        }

        private void ExecuteCopyAllInfo()
        {
            if (myCommunityController != null)
            {
                System.Windows.Forms.Clipboard.SetData(System.Windows.Forms.DataFormats.Text, myCommunityController.CurrentDebugInformation);
            }
        }
        #endregion
    }
}
