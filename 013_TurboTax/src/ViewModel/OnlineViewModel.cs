using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace TurboTax.ViewModel
{
    /// <summary>
    /// The Online menu: updates through the delivery service (check, installed updates,
    /// preferences), the download of states (a state not paid for is offered for purchase
    /// first), the product web site, the internet connection settings and a problem report.
    /// </summary>
    public class OnlineViewModel : ViewModelBase
    {
        /// <summary>
        /// Url configuration key of the product web site.
        /// </summary>
        public const string WebSiteUrlKey = "OnLine.WebSiteURL";

        private IMainView myMainView;
        private IMainViewModel myMainViewModel;

        private RelayCommand myCheckForUpdatesCommand;
        private RelayCommand myDownloadStateCommand;
        private RelayCommand myWebSiteCommand;
        private RelayCommand myViewInstalledUpdatesCommand;
        private RelayCommand myUpdatePreferencesCommand;
        private RelayCommand myInternetConnectionSetupCommand;
        private RelayCommand mySendProblemReportCommand;
        private RelayCommand myOrderHistoryCommand;

        public void Initialize(IMainView mainView, IMainViewModel mainViewModel)
        {
            myMainView = mainView;
            myMainViewModel = mainViewModel;
        }

        public ICommand CheckForUpdatesCommand
        {
            get
            {
                return myCheckForUpdatesCommand ?? (myCheckForUpdatesCommand = new RelayCommand(
                    () => eDelivery.Instance.ManualUpdate(myMainView.GetWindowHandle(), false), () => true));
            }
        }

        /// <summary>
        /// The states the return asked for but are not paid for are offered for purchase, one by
        /// one, and downloaded once paid; with none waiting, the paid states are brought up to date.
        /// </summary>
        public ICommand DownloadStateCommand
        {
            get { return myDownloadStateCommand ?? (myDownloadStateCommand = new RelayCommand(ExecuteDownloadState, () => true)); }
        }

        private void ExecuteDownloadState()
        {
            System.Windows.Forms.IWin32Window owner = myMainView.GetWindowHandle();
            List<string> states = new List<string>(eDelivery.Instance.NeedEntitlementStates);
            if (states.Count == 0)
            {
                eDelivery.Instance.ManualUpdate(owner, true);
                return;
            }
            foreach (string state in states)
            {
                if (eDelivery.Instance.AddState(owner, state, state))
                {
                    // cancelled or not paid
                    break;
                }
            }
        }

        public ICommand WebSiteCommand
        {
            get { return myWebSiteCommand ?? (myWebSiteCommand = new RelayCommand(ExecuteWebSite, () => true)); }
        }

        private void ExecuteWebSite()
        {
            string url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, WebSiteUrlKey, string.Empty);
            if (url.Length > 0)
            {
                Start(url, null);
            }
        }

        /// <summary>
        /// Tools, Order History: the order history page of the commerce service.
        /// </summary>
        public ICommand OrderHistoryCommand
        {
            get { return myOrderHistoryCommand ?? (myOrderHistoryCommand = new RelayCommand(ExecuteOrderHistory, () => true)); }
        }

        private void ExecuteOrderHistory()
        {
            string url = EntitlementService.Instance.EntitlementOrderHistoryURL();
            if (!string.IsNullOrEmpty(url))
            {
                Start(url, null);
            }
        }

        public ICommand ViewInstalledUpdatesCommand
        {
            get
            {
                return myViewInstalledUpdatesCommand ?? (myViewInstalledUpdatesCommand = new RelayCommand(
                    () => eDelivery.Instance.ViewUpdateHistory(myMainView.GetWindowHandle()), () => true));
            }
        }

        public ICommand UpdatePreferencesCommand
        {
            get
            {
                return myUpdatePreferencesCommand ?? (myUpdatePreferencesCommand = new RelayCommand(
                    () => eDelivery.Instance.Preferences(myMainView.GetWindowHandle()), () => true));
            }
        }

        /// <summary>
        /// Opens the system's internet connection settings.
        /// </summary>
        public ICommand InternetConnectionSetupCommand
        {
            get
            {
                return myInternetConnectionSetupCommand ?? (myInternetConnectionSetupCommand = new RelayCommand(
                    () => Start("control.exe", "inetcpl.cpl,,4"), () => true));
            }
        }

        /// <summary>
        /// Writes a problem report (no exception: the user asked for it) and sends the reports
        /// waiting to be sent.
        /// </summary>
        public ICommand SendProblemReportCommand
        {
            get
            {
                return mySendProblemReportCommand ?? (mySendProblemReportCommand = new RelayCommand(
                    () =>
                    {
                        ProblemReporterService.Instance.ReportException(this, null);
                        ProblemReporterService.Instance.Initalize();
                    },
                    () => true));
            }
        }

        /// <summary>
        /// A failure to start is logged and ends the menu action, as for the help links.
        /// </summary>
        private static void Start(string file, string arguments)
        {
            try
            {
                Process.Start(file, arguments);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed to start " + file);
                Logger.Instance().Error(ex);
            }
        }
    }
}
