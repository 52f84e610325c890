using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    /// <summary>
    /// The delivery (update) service over the update client's API: the program is registered with
    /// the update client under the configuration setting ApplicationIdKey, its states as
    /// components named by their form-set id; the update client's dialogs do the checking,
    /// downloading and installing. A state is only added to the updates once it is paid for.
    /// </summary>
    public class eDelivery : IDeliveryService
    {
        public const string ApplicationIdKey = "Intuit.Dalvevik.Wte.Service.Delivery.ApplicationId";
        private const string Domain = "Wte";
        private const string NotDownloadedVersion = "0.0.0.0";
        private static readonly eDelivery myInstance = new eDelivery();
        private readonly List<string> myPrefillStates = new List<string>();
        private readonly List<string> myNeedEntitlementStates = new List<string>();
        private bool myMinimalStartup;
        private string myInstallerConfigXmlFileName;

        public static IDeliveryService Instance
        {
            get { return myInstance; }
        }

        public IList<string> PrefillStates
        {
            get { return myPrefillStates; }
        }

        public IList<string> NeedEntitlementStates
        {
            get { return myNeedEntitlementStates; }
        }

        private static string ApplicationId
        {
            get { return ConfigManager.GetString(ConfigConst.WntaConfiguration, ApplicationIdKey, "wte2009"); }
        }

        /// <summary>
        /// Registers the program with the update client on first use; then shows the setup dialog
        /// when the update settings were never chosen, and the update dialog when start-up updates
        /// wait. An installation that needs the program to end throws "DeliveryNeedsRestart".
        /// Other failures are logged and the program starts without updating.
        /// </summary>
        public bool Startup(IWin32Window parentDialog)
        {
            if (myMinimalStartup)
            {
                return true;
            }
            bool restart = false;
            try
            {
                UpdateManagerUX manager = Manager();
                if (manager.IsSetupRequired)
                {
                    manager.CreateSetupDialog().ShowDialog(parentDialog);
                }
                if (manager.AreStartupUpdatesAvailable)
                {
                    UpdateDialog dialog = manager.CreateUpdateDialog();
                    dialog.StartupMode = true;
                    UpdateDialogResult result = dialog.ShowDialog(parentDialog);
                    restart = result.Status == UpdateDialogStatus.InstallInitiated && result.ExitNow;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Update check at start-up failed");
                Logger.Instance().Error(ex);
                return false;
            }
            if (restart)
            {
                throw new ApplicationException("DeliveryNeedsRestart");
            }
            return true;
        }

        /// <summary>
        /// Moves the states paid for since they were asked for to the states to prefill.
        /// </summary>
        public Exception PostStartupDeliveryMaintenance()
        {
            try
            {
                foreach (string state in myNeedEntitlementStates.Where(s => EntitlementService.Instance.IsStateEntitled(s)).ToList())
                {
                    myNeedEntitlementStates.Remove(state);
                    StatePrefill(StateArgs(state), true);
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>
        /// Start-up without the update dialogs (development runs).
        /// </summary>
        public void MinimalStartup()
        {
            myMinimalStartup = true;
        }

        /// <summary>
        /// Kept for callers of the interface; the update client finds its installer configuration itself.
        /// </summary>
        public void SetInstallerConfigXmlFileName(string installerConfigXmlFileName)
        {
            myInstallerConfigXmlFileName = installerConfigXmlFileName;
        }

        public void ManualUpdate(IWin32Window parentDialog, bool stateDownloadFlag)
        {
            try
            {
                UpdateDialog dialog = Manager().CreateUpdateDialog();
                dialog.NotifyWhenNoUpdatesAvailable = true;
                UpdateDialogResult result = dialog.ShowDialog(parentDialog);
                Logger.Instance().Trace("Manual update: " + result);
                if (stateDownloadFlag)
                {
                    StateFulfill(StateArgs(myNeedEntitlementStates.Concat(InstalledStates()).ToArray()), true);
                }
            }
            catch (Exception ex)
            {
                Failed(ex);
            }
        }

        public void Preferences(IWin32Window parentDialog)
        {
            try
            {
                Manager().CreateSetupDialog().ShowDialog(parentDialog);
            }
            catch (Exception ex)
            {
                Failed(ex);
            }
        }

        public void ViewUpdateHistory(IWin32Window parentDialog)
        {
            try
            {
                Manager().CreateViewUpdateHistoryDialog().ShowDialog(parentDialog);
            }
            catch (Exception ex)
            {
                Failed(ex);
            }
        }

        /// <summary>
        /// Adds the component (not yet downloaded) to the program's registration with the update client.
        /// </summary>
        public bool AddComponentAndRegister(string name, string displayName)
        {
            try
            {
                Manager();
                ApplicationDescriptor application = ApplicationDescriptor.FromDatabase(ApplicationId);
                if (!application.Components.Any(c => c.Name == name))
                {
                    application.Components.Add(new ComponentDescriptor(ApplicationId + "." + name, Domain, name, displayName, NotDownloadedVersion));
                    RegistrationManager.Register(application);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the purchase of the state when it is not paid for yet; a paid state is added to the
        /// updates and downloaded. Returns true when the user cancelled (or did not pay).
        /// </summary>
        public bool AddState(IWin32Window parentDialog, string name, string displayName)
        {
            if (!EntitlementService.Instance.IsStateEntitled(name))
            {
                EntitlementPresenter.PurchaseStatesHandler(new List<StateItem> { new StateItem { StateId = name } }, false);
                if (!EntitlementService.Instance.IsStateEntitled(name))
                {
                    return true;
                }
            }
            if (!AddComponentAndRegister(name, displayName))
            {
                return true;
            }
            ManualUpdate(parentDialog, true);
            return false;
        }

        public bool IsStateAvailable(string fsid)
        {
            return InstalledStates().Contains(fsid);
        }

        public bool StatePrefill(StateFulfillEventArgs sffea, bool register)
        {
            bool all = true;
            foreach (string state in sffea.StateList)
            {
                if (!EntitlementService.Instance.IsStateEntitled(state))
                {
                    if (!myNeedEntitlementStates.Contains(state))
                    {
                        myNeedEntitlementStates.Add(state);
                    }
                    all = false;
                    continue;
                }
                if (register && !AddComponentAndRegister(state, state))
                {
                    all = false;
                    continue;
                }
                if (!myPrefillStates.Contains(state))
                {
                    myPrefillStates.Add(state);
                }
            }
            return all;
        }

        /// <summary>
        /// Takes the states out of the updates and the prefill list. Entitlements are never taken
        /// back here, whatever removeEntitlement says.
        /// </summary>
        public bool StateRemovePrefill(StateFulfillEventArgs sffea, bool removeEntitlement)
        {
            try
            {
                foreach (string state in sffea.StateList)
                {
                    myPrefillStates.Remove(state);
                    if (RegistrationManager.IsRegistered(ApplicationId) && ApplicationDescriptor.FromDatabase(ApplicationId).Components.Any(c => c.Name == state))
                    {
                        RegistrationManager.Unregister(ApplicationId, ApplicationId + "." + state);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                return false;
            }
        }

        public bool StateFulfill(StateFulfillEventArgs sffea)
        {
            return StateFulfill(sffea, false);
        }

        /// <summary>
        /// States already downloaded are prefilled; the others are added to the updates and, unless
        /// this comes from a manual update, downloaded now.
        /// </summary>
        public bool StateFulfill(StateFulfillEventArgs sffea, bool manualUpdate)
        {
            List<string> missing = sffea.StateList.Where(s => !IsStateAvailable(s)).ToList();
            bool all = StatePrefill(StateArgs(sffea.StateList.Except(missing).ToArray()), false);
            foreach (string state in missing)
            {
                all &= EntitlementService.Instance.IsStateEntitled(state) && AddComponentAndRegister(state, state);
            }
            if (missing.Count > 0 && !manualUpdate)
            {
                ManualUpdate(null, false);
            }
            return all;
        }

        /// <summary>
        /// The program and its components as registered with the update client; empty when the
        /// update client cannot tell.
        /// </summary>
        public DeliveryServiceVersionList GetInstalledList()
        {
            DeliveryServiceVersionList list = new DeliveryServiceVersionList();
            try
            {
                if (RegistrationManager.IsRegistered(ApplicationId))
                {
                    ApplicationDescriptor application = ApplicationDescriptor.FromDatabase(ApplicationId);
                    list.VersionList.Add(new DeliveryServiceVersionItem(application.DisplayName, application.Version));
                    foreach (ComponentDescriptor component in application.Components)
                    {
                        list.VersionList.Add(new DeliveryServiceVersionItem(component.DisplayName, component.Version));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
            return list;
        }

        /// <summary>
        /// Name and version of each assembly shipped in the program folder.
        /// </summary>
        public DeliveryServiceVersionList GetInternalVersionDetails()
        {
            DeliveryServiceVersionList list = new DeliveryServiceVersionList();
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")).OrderBy(f => f))
            {
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(file);
                    list.VersionList.Add(new DeliveryServiceVersionItem(name.Name, name.Version.ToString()));
                }
                catch (BadImageFormatException)
                {
                    // a native file, not an assembly
                }
            }
            return list;
        }

        /// <summary>
        /// The update client's entry for this program, registered with it first when needed.
        /// </summary>
        private static UpdateManagerUX Manager()
        {
            string id = ApplicationId;
            if (!RegistrationManager.IsRegistered(id))
            {
                string title = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources", "//@title", id);
                string version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
                string reports = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "ProblemReportURL", "http://127.0.0.1/");
                RegistrationManager.Register(new ApplicationDescriptor(id, Domain, id, title, version,
                    new ReporterSettingsDescriptor(new ProblemReporterSettingsDescriptor(reports), title, version)));
            }
            return new UpdateManagerUX(id);
        }

        private IEnumerable<string> InstalledStates()
        {
            try
            {
                if (!RegistrationManager.IsRegistered(ApplicationId))
                {
                    return new string[0];
                }
                return ApplicationDescriptor.FromDatabase(ApplicationId).Components
                    .Where(c => c.Version != NotDownloadedVersion).Select(c => c.Name).ToList();
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                return new string[0];
            }
        }

        private static StateFulfillEventArgs StateArgs(params string[] states)
        {
            return new StateFulfillEventArgs { StateList = new List<string>(states) };
        }

        private static void Failed(Exception ex)
        {
            Logger.Instance().Error(ex);
            AlertService.Instance.Show(new AlertEventArgs("The update service cannot be reached now: " + ex.Message,
                MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }
    }
}
