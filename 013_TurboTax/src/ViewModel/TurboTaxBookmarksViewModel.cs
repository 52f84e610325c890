#region Namespaces

//.Net Namespaces
using System;
using System.Windows.Input;

//External Assemblies or Namespaces

//Internal Namespaces
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Wte.UseCase.Bookmarks;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Kernel.Config;
#endregion

namespace TurboTax.ViewModel
{
    #region Configuration Setting Names

    /// <summary>
    /// Configuration setting names.
    /// </summary>
    public abstract class ConfigurationKeys
    {
        /// <summary>
        /// Checked state of the bookmarks.
        /// </summary>
        public const string BookmarksDisplayState = "Intuit.Dalvevik.Wte.UseCase.Bookmarks.DisplayBookmarks";

    }


    #endregion

    /// <summary>
    /// Keeps the bookmarks menu item's checked and enabled states, drives a BookmarksController,
    /// and keeps the check in step with the side bar host's BookmarksVisibile flag. Initialize has
    /// to run before the commands can start or stop anything; until then the controller is null,
    /// and each use of it skips that step.
    /// </summary>
    public class BookmarksViewModel : ViewModelBase
    {
        private IMainView myMainView;
        private IMainViewModel myMainViewModel;
        /// <summary>
        /// Created only in Initialize and otherwise null, which is why Hide, Stop, the view command
        /// and the debug command all check it first.
        /// </summary>
        private BookmarksController myBookmarksController;
        
        #region Class Private Data
        /// <summary>
        /// Backing field for BookmarksCheckedState; its setter saves each real change to the
        /// preferences config.
        /// </summary>
        private bool myBookmarksCheckedState;
        private bool myBookmarksEnabledState;
        /// <summary>
        /// Reaches the controller only when SetDebugForBookmarksCommand runs; setting the property
        /// by itself leaves the controller unchanged.
        /// </summary>
        private bool myBookmarksDebugFeaturesActive;
        private RelayCommand myViewBookmarksCommand;
        private RelayCommand mySetDebugForBookmarksCommand;
        #endregion

        // Instantiate the Bookmarks ViewModel class

        public BookmarksViewModel()
        {
            // Closing a tax return project stops the bookmarks, and creating one re-enables the
            // menu item; the finalizer removes these two subscriptions with the same names and
            // handlers, so the pairs must stay matched.
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectClosed", ClosedTaxReturnHandler);
            UseCaseMeditor.EventMediator.Subscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectCreated", TaxReturnProjectCreated);
            
        }


        /// <summary>
        /// Undoes the constructor's two mediator subscriptions, using the same event names and
        /// handler methods.
        /// </summary>
        ~BookmarksViewModel()
        {
            UseCaseMeditor.EventMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectClosed", ClosedTaxReturnHandler);
            UseCaseMeditor.EventMediator.Unsubscribe("Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectCreated", TaxReturnProjectCreated);
        }


        /// <summary>
        /// TaxReturnProjectClosed Event.
        /// </summary>
        /// <param name="e">Event Arguments.</param>
        private void ClosedTaxReturnHandler(object sender, EventArgs e)
        {
            // Disables the menu item and stops the controller, if one exists.
            Stop();
        }

        /// <summary>
        /// TaxReturnProjectCreated Event.
        /// </summary>
        /// <param name="e">Event Arguments.</param>
        private void TaxReturnProjectCreated(object sender, EventArgs e)
        {
            // Only re-enables the menu item; the controller is not started until the user turns
            // the bookmarks on through ViewBookmarksCommand.
            Show();
        }
        /// <summary>
        /// Subscribes to BookmarksClosed as soon as the controller exists, so a close raised later
        /// always clears the menu check.
        /// </summary>
        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;

            
            // Create the controller
            myBookmarksController= new BookmarksController();
            myBookmarksController.BookmarksClosed += BookmarksClosedHandler;

            // The bookmarks start out unchecked
            BookmarksCheckedState = false;
        }

        /// <summary>
        /// Only enables the menu item; it does not touch the controller or the check.
        /// </summary>
        public void Show()
        {
            BookmarksEnabledState = true;
        }

        /// <summary>
        /// The user closed the bookmarks window: the menu's check follows it, and the side bar's
        /// bookmarks close with it (the check is read back from the side bar).
        /// </summary>
        private void BookmarksClosedHandler(object sender, EventArgs e)
        {
            // TryResolve can give null when no side bar host is registered; then only the menu
            // check is cleared.
            ISideBarHost sidebarHost = Ioc.TryResolve<ISideBarHost>();
            if (sidebarHost != null)
                sidebarHost.BookmarksVisibile = false;
            // Setting false also writes false to the preferences, but only if the check was true
            // before.
            BookmarksCheckedState = false;
        }

        /// <summary>
        /// Hide and Stop differ only in the controller call: Hide suspends it and Stop stops it;
        /// both disable the menu item.
        /// </summary>
        public void Hide()
        {
            // Checking IsTraceEnabled first means the message is formatted only when tracing is
            // on.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("myBookmarksController = {0}; Hide function; BookmarksViewModel", myBookmarksController == null ? "null" : myBookmarksController.ToString()));
            }

            BookmarksEnabledState = false;
            if (myBookmarksController != null)
                myBookmarksController.Suspend();
        }

        public void Stop()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("myBookmarksController = {0}; Stop function; BookmarksViewModel", myBookmarksController == null ? "null" : myBookmarksController.ToString()));
            }

            BookmarksEnabledState = false;
            if (myBookmarksController != null)
                myBookmarksController.Stop();
        }

        /// <summary>
        /// Sets the Bookmarks IsChecked state
        /// </summary>
        public bool BookmarksCheckedState
        {
            get { return myBookmarksCheckedState; }
            set 
            {
                // The equality guard writes the config and raises PropertyChanged only on a real
                // change, so the repeated re-sync in CanExecuteViewBookmarks saves nothing while
                // the value is unchanged.
                if (myBookmarksCheckedState != value)
                {
                    myBookmarksCheckedState = value;
                    ConfigManager.SetBoolean(ConfigConst.WntaPreferences, ConfigurationKeys.BookmarksDisplayState, myBookmarksCheckedState);
                    OnPropertyChanged("BookmarksCheckedState");
                }
            }
        }

        /// <summary>
        /// Sets the Bookmarks IsEnabled state
        /// </summary>
        public bool BookmarksEnabledState
        {
            get { return myBookmarksEnabledState; }
            set 
            {
                if (myBookmarksEnabledState != value)
                {
                    myBookmarksEnabledState = value;
                    OnPropertyChanged("BookmarksEnabledState");
                }
            }
        }
        /// <summary>
        /// The setter has no equality guard, so PropertyChanged fires on every assignment, even
        /// with the same value.
        /// </summary>
        public bool BookmarksDebugFeaturesActive
        {
            get { return myBookmarksDebugFeaturesActive; }
            set
            {
                myBookmarksDebugFeaturesActive = value;
                OnPropertyChanged("BookmarksDebugFeaturesActive");
            }
        }

        /// <summary>
        /// Created on first read and cached, so every later read returns the same command instance.
        /// </summary>
        public ICommand ViewBookmarksCommand
        {
            get
            {
                if (myViewBookmarksCommand == null)
                {
                    myViewBookmarksCommand = new RelayCommand(
                                      () => this.ExecuteViewBookmarks(),
                                      () => this.CanExecuteViewBookmarks
                                      );
                }

                return myViewBookmarksCommand;
            }
        }



        /// <summary>
        /// Determines when command ViewBookmarksCommand is executed.
        /// </summary>
        private bool CanExecuteViewBookmarks
        {
            // This getter has a side effect: each can-execute query copies the side bar's
            // visibility into BookmarksCheckedState, which may persist it. A bookmarks view closed
            // from code therefore shows up in the menu check. It always answers true.
            get 
            {
                // Re-sync the controller's notion of the menu state(s).  We do it this way in order to be able
                // to programmatically close the bookmarks view...
                ISideBarHost sidebarHost = Ioc.TryResolve<ISideBarHost>();

                if (sidebarHost != null)
                    BookmarksCheckedState = sidebarHost.BookmarksVisibile;

                return true;
            }

        }

        /// <summary>
        /// ViewBookmarksCommand is executed
        /// </summary>
        private void ExecuteViewBookmarks()
        {
            // Toggles from the current check. Example: the check is false, so the controller
            // starts and the side bar is set visible; if the check is true, the controller stops
            // and the side bar is hidden. The check itself is not changed here; the next
            // can-execute query reads it back from the side bar.
            ISideBarHost sidebarHost = Ioc.TryResolve<ISideBarHost>();

            // Showing the bookmarks starts them (the bookmarks service follows the steps); hiding stops them.
            if (myBookmarksController != null && !BookmarksCheckedState)
                myBookmarksController.Start();
            else if (myBookmarksController != null)
                myBookmarksController.Stop();

            if (sidebarHost != null)
                sidebarHost.BookmarksVisibile = !BookmarksCheckedState;
        }

        /// <summary>
        /// Built lazily, like ViewBookmarksCommand, and always allowed to run.
        /// </summary>
        public System.Windows.Input.ICommand SetDebugForBookmarksCommand
        {
            get
            {
                if (mySetDebugForBookmarksCommand == null)
                {
                    mySetDebugForBookmarksCommand = new RelayCommand(
                                      () => this.ExecuteDebugCheck(),
                                      () => this.CanExecuteDebug
                    );
                }

                return mySetDebugForBookmarksCommand;
            }
        }

        /// <summary>
        /// Determines when command SetDebugForBookmarksCommand is executed.
        /// </summary>
        private bool CanExecuteDebug
        {
            get { return true; }
        }

        /// <summary>
        /// Pushes the current BookmarksDebugFeaturesActive value to the controller; with no
        /// controller yet, nothing happens.
        /// </summary>
        private void ExecuteDebugCheck()
        {
            if (myBookmarksController != null)
                myBookmarksController.DebugFeaturesActive = BookmarksDebugFeaturesActive;
        }
    }
}
