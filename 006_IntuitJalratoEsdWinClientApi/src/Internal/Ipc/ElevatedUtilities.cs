using System;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc
{
    /// <summary>
    /// Provides elevated utilities as a remote service to any client using the service.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ElevatedUtilities : MarshalByRefObject
    {
        private static readonly ApiLogger sLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Rule lookups go by exact display name, so these strings must match the names of the
        /// rules as installed. The single V2 rule covers both roles; the Advanced firewall uses
        /// these four rules, one per protocol and direction.
        /// </summary>
        internal static string sFirewallV2RuleName = "AlsaRio Shared Downloads Server";
        internal static string sUdpInAdvancedFirewallRuleName = "AlsaRio - Shared Downloads (AlsaRioService.exe-UDP-In)";
        internal static string sUdpOutAdvancedFirewallRuleName = "AlsaRio - Shared Downloads (AlsaRioService.exe-UDP-Out)";
        internal static string sTcpInAdvancedFirewallRuleName = "AlsaRio - Shared Downloads (AlsaRioService.exe-TCP-In)";
        internal static string sTcpOutAdvancedFirewallRuleName = "AlsaRio - Shared Downloads (AlsaRioService.exe-TCP-Out)";

        /// <summary>
        /// Create an <see cref="ElevatedUtilities"/> instance.
        /// </summary>
        public ElevatedUtilities()
        {
        }

        /// <summary>
        /// Whether or not the <see cref="ElevatedUtilities"/>
        /// service is available for use.
        /// </summary>
        public bool Available
        {
            get
            {
                // Always true. Its value lies in the remote call: a proxy reads it to force a
                // round trip, which throws when the service is unreachable.
                sLog.Method(MethodBase.GetCurrentMethod(), new object[] { });
                return true;
            }
        }

        /// <summary>
        /// Static, so every subscriber hears every notification, whichever instance receives the
        /// remote call. The add and remove accessors lock on the type so that concurrent
        /// subscriptions cannot lose a handler.
        /// </summary>
        private static EventHandler<UpdateSettingUpdatedEventArgs> updateSettingUpdated;
        /// <summary>
        /// Raised on receipt of notification that the update setting has changed.
        /// </summary>
        public static event EventHandler<UpdateSettingUpdatedEventArgs> UpdateSettingUpdated
        {
            add { lock (typeof (ElevatedUtilities)) { updateSettingUpdated += value; } }
            remove { lock (typeof (ElevatedUtilities)) { updateSettingUpdated -= value; } }
        }

        /// <summary>
        /// Notifies the service that an application's desired UpdateSetting has
        /// changed.
        /// </summary>
        /// <param name="applicationId">The Id of the application whose UpdateSetting
        /// has changed.</param>
        public void HandleUpdateSettingChanged(string applicationId)
        {
            sLog.Debug("Update setting changed");
            
            // Copy to a local so an unsubscribe between the null check and the call cannot leave a
            // null delegate. Handlers run on the thread that received the call, and any exception
            // they throw goes back to the caller.
            var buffered = updateSettingUpdated;
            if (buffered != null)
            {
                sLog.Debug("Firing update setting changed event");
                buffered(this, new UpdateSettingUpdatedEventArgs(applicationId));
            }
        }

        /// <summary>
        /// Determines whether or not elevation is needed for the specified application's
        /// request to change its Shared Downloads client setting to on or off.
        /// </summary>
        /// <remarks>
        /// When an application is installed with Shared Downloads client feature enabled,
        /// a firewall rule is added during install to allow Shared Downloads P2P traffic.
        /// This method is called to determine if this MUI must show Windows UAC prompt in
        /// order to get elevated privilege to manage Windows Firewall. If so the UAC prompt is
        /// shown to allow the elevated IPC service to manage the firewall.
        /// 
        /// This method also determines the case when Shared Downloads client feature was
        /// installed as disabled which means the firewall rule will be absent so we need to
        /// query the elevated IPC service to manage Windows Firewall.
        /// </remarks>
        /// <param name="applicationId">The application that wants its setting changed to on or off.</param>
        /// <returns>true if elevation is needed; otherwise false.</returns>
        public bool IsElevationNeededForSharedDownloadsClientChange(string applicationId)
        {
            // With no usable firewall there is nothing to change, so no elevation is needed.
            if (!CanFirewallBeChanged())
            {
                return false;
            }

            var existingPersistentStoreFolder = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            var deliveryTargetDataAccessor = new DeliveryTargetDataAccessor(existingPersistentStoreFolder);
            var installedWithSharedDownloadsClient = deliveryTargetDataAccessor.GetSharedDownloadsClient(applicationId);
            // The firewall counts as open when the single V2 rule is enabled, or when both UDP
            // rules and TCP-Out are enabled.
            var windowsFirewallOpenForSharedDownloadsClient = IsWindowsFirewallOpenForSharedDownloadsClient();

            if (installedWithSharedDownloadsClient)
            {
                var installedSharedDownloadsClients = GetInstalledSharedDownloadsClientCount();

                var sharedDownloadsDataAccessor = new SharedDownloadsClientDataAccessor();
                var requestingSharedDownloadsClient = sharedDownloadsDataAccessor.Exists(applicationId);

                // For example, with a count of 1 and the requester stored as a client, turning it
                // off would close the rules, so elevation is needed only if they are open. With a
                // count of 2, the rules stay as they are, so no elevation is needed. A count of 0,
                // or a requester not in the store, also needs none.
                if (installedSharedDownloadsClients == 1 && requestingSharedDownloadsClient)
                {
                    // The requesting application is the only installed shared downloads client
                    // app, so elevation is needed when the firewall is open for it.
                    return windowsFirewallOpenForSharedDownloadsClient;
                }
            }
            else
            {
                // This application was installed as disabled, so elevation is needed
                // when the firewall is not open for shared downloads clients.
                return !windowsFirewallOpenForSharedDownloadsClient;
            }

            // Reached only when the app was installed enabled but other installed clients keep the
            // rules in use.
            return false;
        }

        /// <summary>
        /// Determines whether or not elevation is needed for the specified application's
        /// request to change its Shared Downloads server setting to on or off.
        /// </summary>
        /// <remarks>
        /// When an application is installed with Shared Downloads server feature enabled,
        /// a firewall rule is added during install to allow Shared Downloads P2P traffic.
        /// This method is called to determine if this MUI must show Windows UAC prompt in
        /// order to get elevated privilege to manage Windows Firewall. If so the UAC prompt is
        /// shown to allow the elevated IPC service to manage the firewall.
        /// 
        /// This method also determines the case when Shared Downloads server feature was
        /// installed as disabled which means the firewall rule will be absent so we need to
        /// query the elevated IPC service to manage Windows Firewall.
        /// </remarks>
        /// <param name="applicationId">The application that wants its setting changed to on or off.</param>
        /// <returns>true if elevation is needed; otherwise false.</returns>
        public bool IsElevationNeededForSharedDownloadsServerChange(string applicationId)
        {
            if (!CanFirewallBeChanged())
            {
                return false;
            }

            var existingPersistentStoreFolder = ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId);
            var deliveryTargetDataAccessor = new DeliveryTargetDataAccessor(existingPersistentStoreFolder);
            var installedWithSharedDownloadsServer = deliveryTargetDataAccessor.GetSharedDownloadsServer(applicationId);
            var windowsFirewallOpenForSharedDownloadsServer = IsWindowsFirewallOpenForSharedDownloadsServers();

            if (installedWithSharedDownloadsServer)
            {
                var installedSharedDownloadsServers = GetInstalledSharedDownloadsServerCount();

                var sharedDownloadsDataAccessor = new SharedDownloadsServerDataAccessor();
                var requestingSharedDownloadsServer = sharedDownloadsDataAccessor.Exists(applicationId);

                if (installedSharedDownloadsServers == 1 && requestingSharedDownloadsServer)
                {
                    // The requesting application is the only installed shared downloads server
                    // app, so elevation is needed when the firewall is open for it.
                    return windowsFirewallOpenForSharedDownloadsServer;
                }
            }
            else
            {
                // This application was installed as disabled, so elevation is needed
                // when the firewall is not open for shared downloads servers.
                return !windowsFirewallOpenForSharedDownloadsServer;
            }

            // Reached only when the app was installed enabled but other installed servers keep the
            // rules in use.
            return false;
        }

        /// <summary>
        /// Update settings as indicated to inform consent
        /// for windows firewall rule set/delete
        /// </summary>
        /// <param name="enableAllowed"></param>
        public void UpdateSharedDownloadsWindowsFirewallSettings(bool enableAllowed)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), new object[] { enableAllowed });
            // Counts are taken inside the service at call time; callers cannot pass their own.
            uint installedSharedDownloadsClients = GetInstalledSharedDownloadsClientCount();
            uint installedSharedDownloadsServers = GetInstalledSharedDownloadsServerCount();
            UpdateSharedDownloadsWindowsFirewallSettings(installedSharedDownloadsClients, installedSharedDownloadsServers, enableAllowed);
        }

        private bool CanFirewallBeChanged()
        {
            // The Advanced firewall is checked first; either firewall being available and
            // functional is enough.
            if (WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable() && WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional())
            {
                return true;
            }

            if (WindowsFirewallV2Rule.IsWindowsFirewallV2Available() && WindowsFirewallV2Rule.IsWindowsFirewallV2Functional())
            {
                return true;
            }

            return false;
        }

        private bool IsWindowsFirewallOpenForSharedDownloadsServers()
        {
            // Servers need inbound TCP and clients need outbound TCP; both need UDP in both
            // directions. This matches the rules switched in
            // UpdateSharedDownloadsWindowsFirewallSettings.
            if (IsV2RuleEnabled(sFirewallV2RuleName))
            {
                return true;
            }

            return IsAdvancedRuleEnabled(sUdpInAdvancedFirewallRuleName) && 
                IsAdvancedRuleEnabled(sUdpOutAdvancedFirewallRuleName) && 
                IsAdvancedRuleEnabled(sTcpInAdvancedFirewallRuleName);
        }

        private bool IsWindowsFirewallOpenForSharedDownloadsClient()
        {
            if (IsV2RuleEnabled(sFirewallV2RuleName))
            {
                return true;
            }

            return IsAdvancedRuleEnabled(sUdpInAdvancedFirewallRuleName) && 
                IsAdvancedRuleEnabled(sUdpOutAdvancedFirewallRuleName) && 
                IsAdvancedRuleEnabled(sTcpOutAdvancedFirewallRuleName);
        }

        internal bool IsV2RuleEnabled(string name)
        {
            if (WindowsFirewallV2Rule.IsWindowsFirewallV2Available() && WindowsFirewallV2Rule.IsWindowsFirewallV2Functional())
            {
                var v2Rule = WindowsFirewallV2Rule.FindByName(name);
                if (v2Rule != null)
                {
                    // A missing rule or an unusable firewall reads as disabled.
                    return v2Rule.Enabled.Value;
                }
            }

            return false;
        }

        internal bool IsAdvancedRuleEnabled(string name)
        {
            if (WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable() && WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional())
            {
                var advancedRule = WindowsFirewallAdvancedRule.FindByName(name);
                if (advancedRule != null)
                {
                    return advancedRule.Enabled.Value;
                }
            }

            return false;
        }

        /// <summary>
        /// Calculates the number of installed Shared Downloads Clients
        /// </summary>
        /// <returns>number of enabled and installed shared downloads client apps</returns>
        private uint GetInstalledSharedDownloadsClientCount()
        {
            // Stored IDs whose app is no longer installed are left out of the count. An empty
            // store gives 0.
            uint installedSharedDownloadsClients = 0;

            // Get all shared downloads client application Ids
            var sharedDownloadsClientDataAccessor = new SharedDownloadsClientDataAccessor();
            var clientApplicationIds = sharedDownloadsClientDataAccessor.GetClientApplicationIds();
            foreach (var clientApplicationId in clientApplicationIds)
            {
                bool isInstalled = ApplicationDescriptor.IsInstalled(clientApplicationId);
                if (isInstalled)
                {
                    sLog.Debug(clientApplicationId + " is a Shared Downloads client");
                    installedSharedDownloadsClients++;
                }
                else
                {
                    sLog.Debug(clientApplicationId + " is a Shared Downloads client, but it's not installed.");
                }
            }

            return installedSharedDownloadsClients;
        }

        /// <summary>
        /// Calculates the number of installed Shared Downloads Servers
        /// </summary>
        /// <returns>number of enabled and installed shared downloads server apps</returns>
        private uint GetInstalledSharedDownloadsServerCount()
        {
            uint installedSharedDownloadsServers = 0;

            // Get all shared downloads server application Ids
            var sharedDownloadsServerDataAccessor = new SharedDownloadsServerDataAccessor();
            var serverApplicationIds = sharedDownloadsServerDataAccessor.GetServerApplicationIds();
            foreach (var serverApplicationId in serverApplicationIds)
            {
                bool isInstalled = ApplicationDescriptor.IsInstalled(serverApplicationId);
                if (isInstalled)
                {
                    sLog.Debug(serverApplicationId + " is a Shared Downloads server");
                    installedSharedDownloadsServers++;
                }
                else
                {
                    sLog.Debug(serverApplicationId + " is a Shared Downloads server, but it's not installed.");
                }
            }

            return installedSharedDownloadsServers;
        }

        /// <summary>
        /// Update settings as indicated to inform consent
        /// for windows firewall rule set/delete
        /// </summary>
        /// <param name="installedSharedDownloadsClients"></param>
        /// <param name="installedSharedDownloadsServers"></param>
        /// <param name="enableAllowed"></param>
        internal void UpdateSharedDownloadsWindowsFirewallSettings(uint installedSharedDownloadsClients, uint installedSharedDownloadsServers, bool enableAllowed)
        {
            sLog.Debug("WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable = " + WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable());
            sLog.Debug("WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional = " + WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional());
            sLog.Debug("WindowsFirewallV2Rule.IsWindowsFirewallV2Available = " + WindowsFirewallV2Rule.IsWindowsFirewallV2Available());
            sLog.Debug("WindowsFirewallV2Rule.IsWindowsFirewallV2Functional = " + WindowsFirewallV2Rule.IsWindowsFirewallV2Functional());

            // The Advanced firewall is preferred. When both firewalls are usable, the V2 rule is
            // removed and only the Advanced rules are managed.
            if (WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedAvailable() && WindowsFirewallAdvancedRule.IsWindowsFirewallAdvancedFunctional())
            {
                sLog.Debug("Checking Advanced Firewall rules");
                if (WindowsFirewallV2Rule.IsWindowsFirewallV2Available() && WindowsFirewallV2Rule.IsWindowsFirewallV2Functional())
                {
                    try
                    {
                        // Delete the old firewall rule as it is only relevant for xp/2k3
                        var v2Rule = WindowsFirewallV2Rule.FindByName(sFirewallV2RuleName);
                        if (v2Rule != null)
                        {
                            sLog.Info("Deleting old WindowsFirewallV2Rule " + sFirewallV2RuleName);
                            v2Rule.Remove();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure is logged and swallowed so the Advanced rules below are still
                        // updated.
                        sLog.Warning("Failed to remove old firewall rule", e);
                    }
                }

                // Disabling always happens; enabling happens only when enableAllowed is true. For
                // example, with 0 clients, 2 servers and enableAllowed false, the UDP and TCP-In
                // rules are left untouched and TCP-Out is disabled.
                bool shareEnabled = (installedSharedDownloadsClients + installedSharedDownloadsServers > 0);

                // upload/download requires udp traffic
                if (!shareEnabled || enableAllowed)
                {
                    UpdateAdvancedRule(sUdpInAdvancedFirewallRuleName, shareEnabled);
                    UpdateAdvancedRule(sUdpOutAdvancedFirewallRuleName, shareEnabled);
                }

                // upload requires inbound tcp traffic
                bool uploadEnabled = (installedSharedDownloadsServers > 0);
                if (!uploadEnabled || enableAllowed)
                {
                    UpdateAdvancedRule(sTcpInAdvancedFirewallRuleName, uploadEnabled);
                }

                // download requires outbound tcp traffic
                bool downloadEnabled = (installedSharedDownloadsClients > 0);
                if (!downloadEnabled || enableAllowed)
                {
                    UpdateAdvancedRule(sTcpOutAdvancedFirewallRuleName, downloadEnabled);
                }
            }
            else if (WindowsFirewallV2Rule.IsWindowsFirewallV2Available() && WindowsFirewallV2Rule.IsWindowsFirewallV2Functional())
            {
                sLog.Debug("Checking V2 Firewall rules");
                // Used only when the Advanced firewall is unusable. One rule serves both roles, so
                // it stays on while any client or server is installed.
                bool shareEnabled = (installedSharedDownloadsClients + installedSharedDownloadsServers > 0);
                if (!shareEnabled || enableAllowed)
                {
                    UpdateV2Rule(sFirewallV2RuleName, shareEnabled);
                }
            }
        }

        private void UpdateAdvancedRule(string ruleName, bool enable)
        {
            var advancedRule = WindowsFirewallAdvancedRule.FindByName(ruleName);
            // Rules are never created here. A missing rule is only logged, so the rule must
            // already exist from install.
            if (null == advancedRule)
            {
                sLog.Debug(ruleName + " Advanced Firewall rule not found");
            }
            else if (advancedRule.Enabled.Value != enable)
            {
                sLog.Debug("Changing " + ruleName + " Advanced Firewall rule to " + enable);
                // Modify is called only when the state differs. Any exception from Modify is not
                // caught and reaches the remote caller.
                advancedRule.Enabled.Value = enable;
                advancedRule.Modify();
                sLog.Debug("Changed " + ruleName + " Advanced Firewall rule to " + enable);
            }
            else
            {
                sLog.Debug("No need to change " + ruleName);
            }
        }

        private void UpdateV2Rule(string ruleName, bool enable)
        {
            var v2Rule = WindowsFirewallV2Rule.FindByName(ruleName);
            if (null == v2Rule)
            {
                sLog.Debug(ruleName + " V2 Firewall rule not found");
            }
            else if (v2Rule.Enabled.Value != enable)
            {
                sLog.Debug("Changing " + ruleName + " V2 Firewall rule to " + enable);
                v2Rule.Enabled.Value = enable;
                v2Rule.Modify();
                sLog.Debug("Changed " + ruleName + " V2 Firewall rule to " + enable);
            }
            else
            {
                sLog.Debug("No need to change " + ruleName);
            }
        }
    }
}
