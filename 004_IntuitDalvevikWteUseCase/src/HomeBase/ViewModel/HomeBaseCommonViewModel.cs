/*
 * Exposes a bindable command that takes a key, looks up a URL for it in the product URL
 * configuration and passes that URL to Process.Start. Empty keys and missing URLs stop the launch,
 * and launch failures are logged instead of being thrown back to the view.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    public partial class HomeBaseCommonViewModel : ViewModelBase
    {
        #region ICommands
        /// <summary>
        /// Created on the first read of LaunchURL and reused afterwards, so every binding shares
        /// one command instance.
        /// </summary>
        RelayCommand<string> myLaunchURLCommand;
        #endregion

        #region Constructor
        public HomeBaseCommonViewModel()
            : base()
        {
        }
        #endregion

        #region Commands
        public ICommand LaunchURL
        {
            get
            {
                if (myLaunchURLCommand == null)
                    myLaunchURLCommand = new RelayCommand<string>((o) => ExecuteLaunchURLCommand(o));
                return myLaunchURLCommand;
            }
        }
        #endregion

        #region ICommand Execution
        private void ExecuteLaunchURLCommand(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format("ExecuteLaunchURLCommand: {0}", param));

            // A null or empty key returns here without logging an error.
            if (string.IsNullOrEmpty(param))
                return;

            // Defaults to an empty string, so a key with no configured entry reaches the error
            // branch below and not a null reference on Length.
            string wUrl = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, param, string.Empty);

            if (Logger.Instance().IsTraceEnabled())
                Logger.Instance().Trace(string.Format(" - URL={0}", wUrl));

            if (wUrl.Length > 0)
            {
                // Any exception from Process.Start is logged together with the URL and then
                // swallowed, so the command never throws to the caller.
                try
                {
                    Process.Start(wUrl);
                }
                catch (Exception e)
                {
                    Logger.Instance().Error(string.Format("HomeBaseCommonViewModel.ExecuteLaunchURLCommand: Failed to Launch Browser Window for URL {0}", wUrl));
                    Logger.Instance().Error(e);
                }
            }
            else
            {
                Logger.Instance().Error(string.Format("HomeBaseCommonViewModel.ExecuteLaunchURLCommand: Empty URL, looking for {0}", param));
            }
        }
        #endregion
    }
}
