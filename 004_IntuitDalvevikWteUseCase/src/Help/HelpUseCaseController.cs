using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.UseCase.Help.Wpf;

namespace Intuit.Dalvevik.Wte.UseCase.Help
{



    #region HelpUseCaseController class

    /// <summary>
    /// Owns the help popup and help dialog windows. It listens to the help service's events and
    /// turns help menu items into help pages, URLs, feedback or the about window.
    /// </summary>
    public class HelpUseCaseController : IDisposable
    {

        #region Private Data

        IWorkspace myWorkspace;
        Control myUserControl;
        IHelpService myHelpService;
        HelpPopup myHelpPopup;
        HelpDialog myHelpDialog;
        Window myWpfHelpDialog;
        private bool disposed = false;

        #endregion


        #region Start, Stop Methods

        /// <summary>
        ///  Performs Any operations needed to start recognizing calls on the UseCase
        ///  a main requirement is that the UserControl is registered with the
        ///  registry
        /// </summary>
        public void Start(IWorkspace workspace)
        {
            // Stop runs first, so calling Start again closes any open help windows and unregisters
            // the previous workspace.
            Stop();
            myWorkspace = workspace;

            // A service assigned through the HelpService property before Start is kept. A default
            // one is created only when none is set.
            if (this.HelpService == null)
            {
                this.HelpService = new HelpService();
            }
            this.HelpService.CreateHelpPopup -= new EventHandler(HelpService_CreateHelpPopup);
            this.HelpService.CloseHelpPopup -= new EventHandler(HelpService_CloseHelpPopup);
            this.HelpService.CreateHelpDialog -= new EventHandler(HelpService_CreateHelpDialog);
            this.HelpService.ShowFeedbackDialog -= new EventHandler<FeedbackEventArgs>(HelpService_ShowFeedbackDialog);
            this.HelpService.CreateHelpPopup += new EventHandler(HelpService_CreateHelpPopup);
            this.HelpService.CloseHelpPopup += new EventHandler(HelpService_CloseHelpPopup);
            this.HelpService.CreateHelpDialog += new EventHandler(HelpService_CreateHelpDialog);
            this.HelpService.ShowFeedbackDialog += new EventHandler<FeedbackEventArgs>(HelpService_ShowFeedbackDialog);
        }

        /// <summary>
        ///  Performs Any operations needed to close the UseCae and clean up resources
        ///  a main requirement is that the UserControl is registered with the
        ///  registry
        /// </summary>
        public void Stop()
        {
            // Closing a popup or dialog raises its FormClosing handler, which clears the matching
            // field.
            if (this.myHelpDialog != null)
                this.myHelpDialog.Close();

            if (this.myWpfHelpDialog != null)
                this.myWpfHelpDialog.Close();
            
            if (this.myHelpPopup != null)
                this.myHelpPopup.Close();
            
            if (myWorkspace != null)
            {
                //
                // Done with this workspace. Unregister.
                //
                myWorkspace.UnregisterWorkspaceControlRemoved(this.DisposeControl);
                myWorkspace = null;
            }
            // Passing the held control as sender makes the identity check below pass, so the held
            // control is disposed whenever one exists.
            DisposeControl(myUserControl,new EventArgs());
        }
        private void DisposeControl(object sender, EventArgs args)
        {
            // Only the control this controller holds is disposed. Removal notices for other
            // workspace controls are ignored.
            if (this.myUserControl != null & this.myUserControl == sender)
            {
                this.myUserControl.Dispose();
            }
        }
        #endregion

        #region Properties

        public IHelpService HelpService
        {
            get { return this.myHelpService; }
            set { this.myHelpService = value; }
        }

        public HelpPopup HelpPopup
        {
            get { return this.myHelpPopup; }
            set { this.myHelpPopup = value; }
        }

        public HelpDialog HelpDialog
        {
            get { return this.myHelpDialog; }
            set { this.myHelpDialog = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Based on the help target it navigates appropriate page in Help Center
        /// </summary>
        /// <param name="helpTarget"></param>
        internal void NavigateToHelpCenter(String helpTarget)
        {
            // Checks run in this order and the first match wins. A target containing both
            // "irspubs" and "troubleshooting" opens IRS publications. A target matching none of
            // them does nothing.
            if (helpTarget.Contains("irspubs"))
            {
                this.GoToIrsPublications();
            }
            else if (helpTarget.Contains("moreaboutthisscreen"))
            {
                this.GoToMoreAboutThisScreen();
            }
            else if (helpTarget.Contains("turbotaxtips"))
            {
                this.GoToTurbotaxTips();
            }
            else if (helpTarget.Contains("troubleshooting"))
            {
                this.GoToTroubleshooting();
            }

        }

        /// <summary>
        /// Go to the "More about this Screen" from the help menu
        /// </summary>
        public void GoToMoreAboutThisScreen()
        {

            if (this.HelpService != null)
            {
                this.HelpService.DisplayHelp(HelpType.User, "", false);
            }
        }


        /// <summary>
        /// Go to the "Irs Publications" from the help menu
        /// </summary>
        public void GoToIrsPublications()
        {
            //Will direct to page (Online Tax Compliance Help)

            if (this.HelpService != null)
            {
                this.HelpService.DisplayHelp(HelpType.Online, "itoc", false);
            }

        }

        /// <summary>
        /// Go to the "Turbotax Tips" from the help menu
        /// </summary>
        public void GoToTurbotaxTips()
        {

            if (this.HelpService != null)
            {
                this.HelpService.DisplayHelp(HelpType.User, "scr30100", false);
            }
        }

        /// <summary>
        /// Go to the "Troubleshooting" from the help menu
        /// </summary>
        public void GoToTroubleshooting()
        {

            if (this.HelpService != null)
            {
                this.HelpService.DisplayHelp(HelpType.User, "scr31099", false);
            }
        }



        /// <summary>
        /// Go url specified in config file for the given menu item
        /// Done as cross menu items like "Submit Your Feedback" and "Give Us Your Feebcak"
        /// goes to same url
        /// </summary>
        /// <param name="menuItem"></param>
        public void GoToURL(string menuItem)
        {
            // Builds an XPath string literal around the menu text. Text with an apostrophe is
            // wrapped in double quotes, for example "Don't". Other text gets single quotes, for
            // example 'Give Us Your Feedback'.
            string quotedItem = menuItem.ToString().Contains("'") ? "\"" + menuItem.ToString() + "\"" : "'" + menuItem.ToString() + "'";
            string url = ConfigManager.GetStringUsingXPath(Kernel.Config.ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Help.NavMenuContent", "//Item[@Text=" + quotedItem + "]/@Destination", "not found");
            // "not found" is the default passed in for a missing item. An item with an empty
            // Destination is skipped as well.
            if (url != "not found" && url.Length > 0)
            {
                try
                {
                    // Process.Start hands the URL to the shell's default handler. A failure is
                    // logged and not rethrown, so a bad link does not end the menu action.
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Failed to Launch Browser Window: ");
                    Logger.Instance().Error(ex);
                }
            }
        }

        /// <summary>
        /// This method opens The Feedback Loop Web Control using the Command Bus
        /// </summary>
        public void GoToFeedbackLoop()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help);
            // Feedback opened from the help menu is tagged with the Help start context.
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", this, args);
        }

        /// <summary>
        /// This method will display the new About Window
        /// </summary>
        public void InvokeAboutDialog()
        {
            AboutView view = new AboutView();
            if (view != null)
            {
                // Owning the about window by the WPF main window keeps it above that window while
                // ShowDialog blocks.
                view.Owner = System.Windows.Application.Current.MainWindow;
                view.ShowDialog();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This method handles messages that indicate to go to a particular item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Presenter_NavItemInvoked(object sender, NavItemInvokedEventArgs e)
        {

            // Order matters: addresses starting with "http" open in the browser, the exact text
            // "Feedback" opens feedback, and addresses starting with "help" go to the help center.
            if (e.ItemInvoked.NavigationAddress.StartsWith("http"))
            {
                try
                {
                    System.Diagnostics.Process.Start(e.ItemInvoked.NavigationAddress);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Failed to Launch Browser Window: ");
                    Logger.Instance().Error(ex);
                }
            }
            else if (e.ItemInvoked.NavigationAddress == "Feedback")
            {
                this.GoToFeedbackLoop();
            }
            else if (e.ItemInvoked.NavigationAddress.StartsWith("help"))
            {
                // Only the file name without its extension is matched. For example,
                // "help/irspubs.htm" becomes "irspubs".
                this.NavigateToHelpCenter(Path.GetFileNameWithoutExtension(e.ItemInvoked.NavigationAddress.ToString()));
            }
        }

        #endregion



        #region Help Popup Window Supporting Methods

        /// <summary>
        ///  This method creates and shows the Help Button Content Form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpService_CreateHelpPopup(object sender, EventArgs e)
        {
            //If the HelpPopup Windows is not open then Create  
            if (myHelpPopup == null)
            {
                // Only one popup exists at a time. Repeated requests reuse it and bring it to the
                // front.
                myHelpPopup = new HelpPopup();
                myHelpPopup.FormClosing += new FormClosingEventHandler(myHelpPopup_FormClosing);
            }
            myHelpPopup.Show();
            myHelpPopup.BringToFront();
        }

        private void myHelpPopup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A form shown modelessly is disposed once it closes and cannot be shown again.
            // Clearing the field here makes the next request build a new popup, and unsubscribing
            // drops the handler.
            myHelpPopup.FormClosing -= new FormClosingEventHandler(myHelpPopup_FormClosing);
            myHelpPopup = null;
        }
        /// <summary>
        ///  This method handles the help service's CloseHelpPopup event and closes HelpPopup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpService_CloseHelpPopup(object sender, EventArgs e)
        {
            if (myHelpPopup != null)
            {
                // Closing raises FormClosing, which clears myHelpPopup.
                myHelpPopup.Close();
            }
        }


        #endregion

        #region Help Dialog Window Supporting Methods

        private void HelpService_CreateHelpDialog(object sender, EventArgs e)
        {
            //If the HelpDialog Windows is not open then Create  
            if (myHelpDialog == null)
            {
                // As with the popup, one dialog is reused until it closes.
                myHelpDialog = new HelpDialog();
                myHelpDialog.FormClosing += new FormClosingEventHandler(myHelpDialog_FormClosing);
            }
            myHelpDialog.Show();
            myHelpDialog.BringToFront();
        }

        private void myHelpDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            myHelpDialog.FormClosing -= new FormClosingEventHandler(myHelpDialog_FormClosing);
            // Cleared on close so the next request creates a new dialog instead of showing a
            // disposed one.
            myHelpDialog = null;
        }

        #endregion


        private void HelpService_ShowFeedbackDialog(object sender, FeedbackEventArgs e)
        {
            //This function will show the feedback view when invoked
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.Feedback", this, e);
        }

        internal bool IsDisposed
        {
            get { return this.disposed; }
        }

        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup is already done, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the Object
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose is a no-op.
            if (!this.disposed)
            {
                // On the finalizer path, managed objects may already be finalized, so they are
                // left alone.
                if (disposing)
                {
                    if (myUserControl != null)
                    {
                        this.myUserControl.Dispose();
                        this.myUserControl = null;
                    }
                    if (this.myHelpPopup != null)
                    {
                        this.myHelpPopup.Dispose();
                        this.myHelpPopup = null;
                    }
                }
            }

            this.disposed = true;
        }

        ~HelpUseCaseController()
        {
            // Finalizer path: only the disposed flag is touched.
            Dispose(false);
        }

        #endregion
    }
}
