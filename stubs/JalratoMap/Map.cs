// Stand-in for the outside shared-feature library (…Jalrato.Map.*): the error override that the
// problem reporter reads, the usage-event (Metrix) queue, and Windows Firewall rules (a rules file).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// An error that tells the problem reporter its own code and product.
    public interface IReportErrorOverride
    {
        int ErrorCode { get; set; }
        bool Handled { get; set; }
        string ProductName { get; set; }
        string SubProductName { get; set; }
        string Release { get; set; }
        string Version { get; set; }
    }
}

namespace Intuit.Jalrato.Map.Features.Metrix
{
    public enum ProcessingScope { ApplicationRunning }

    /// The usage-event configuration of the running application; none is set up on this host.
    public static class MetrixConfiguration
    {
        public static int? CurrentApplicationConfigurationId { get; set; }
    }

    public class AddToSendQueueCompletedEventArgs : AsyncCompletedEventArgs
    {
        public AddToSendQueueCompletedEventArgs(Exception error) : base(error, false, null) { }
    }

    /// A usage event; queued events wait in memory for the worker.
    public class MetrixEvent
    {
        internal static readonly List<MetrixEvent> Queue = new List<MetrixEvent>();

        public MetrixEvent()
        {
            AdditionalProperties = new Dictionary<string, string>();
        }

        public string EventName { get; set; }
        public Dictionary<string, string> AdditionalProperties { get; private set; }

        public void AddToSendQueue()
        {
            lock (Queue) Queue.Add(this);
        }
    }

    /// Processes the queued usage events. There is no usage-event server on this host, so the
    /// processed events are dropped.
    public class MetrixWorker
    {
        public MetrixWorker(ProcessingScope scope)
        {
        }

        public void ProcessMetrixNow()
        {
            lock (MetrixEvent.Queue) MetrixEvent.Queue.Clear();
        }
    }
}

namespace Intuit.Jalrato.Map.WindowsFirewallUtilities.Configuration
{
    using System.IO;

    public class RuleProperty<T>
    {
        public T Value { get; set; }
    }

    /// The firewall of this host is a rules file, "Firewall.txt" in the client's data folder
    /// (ESD_DATA_DIR, else ~/.local/share/Esd), one "kind|name|enabled" line per rule (kind Advanced
    /// or V2), written when the rules are installed. Without that file there is no firewall.
    internal static class FirewallRules
    {
        private static string File
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("ESD_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Esd");
                }
                return Path.Combine(root, "Firewall.txt");
            }
        }

        public static bool Exists
        {
            get { return System.IO.File.Exists(File); }
        }

        public static bool? Find(string kind, string name)
        {
            if (!Exists) return null;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                string[] fields = line.Split('|');
                if (fields.Length == 3 && fields[0] == kind && fields[1] == name) return bool.Parse(fields[2]);
            }
            return null;
        }

        /// Sets the rule's state, or removes the rule when <paramref name="enabled"/> is null.
        public static void Save(string kind, string name, bool? enabled)
        {
            var lines = new List<string>();
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                if (!line.StartsWith(kind + "|" + name + "|", StringComparison.Ordinal)) lines.Add(line);
            }
            if (enabled.HasValue) lines.Add(kind + "|" + name + "|" + enabled.Value);
            System.IO.File.WriteAllLines(File, lines.ToArray());
        }
    }

    /// Windows Firewall with Advanced Security: the "Advanced" rules of the rules file.
    public class WindowsFirewallAdvancedRule
    {
        private string mName;

        public RuleProperty<bool> Enabled { get; private set; }

        public static bool IsWindowsFirewallAdvancedAvailable() { return FirewallRules.Exists; }
        public static bool IsWindowsFirewallAdvancedFunctional() { return FirewallRules.Exists; }

        public static WindowsFirewallAdvancedRule FindByName(string name)
        {
            bool? enabled = FirewallRules.Find("Advanced", name);
            return enabled.HasValue ? new WindowsFirewallAdvancedRule { mName = name, Enabled = new RuleProperty<bool> { Value = enabled.Value } } : null;
        }

        public void Modify() { FirewallRules.Save("Advanced", mName, Enabled.Value); }
    }

    /// The older Windows Firewall (v2): the "V2" rules of the rules file.
    public class WindowsFirewallV2Rule
    {
        private string mName;

        public RuleProperty<bool> Enabled { get; private set; }

        public static bool IsWindowsFirewallV2Available() { return FirewallRules.Exists; }
        public static bool IsWindowsFirewallV2Functional() { return FirewallRules.Exists; }

        public static WindowsFirewallV2Rule FindByName(string name)
        {
            bool? enabled = FirewallRules.Find("V2", name);
            return enabled.HasValue ? new WindowsFirewallV2Rule { mName = name, Enabled = new RuleProperty<bool> { Value = enabled.Value } } : null;
        }

        public void Modify() { FirewallRules.Save("V2", mName, Enabled.Value); }
        public void Remove() { FirewallRules.Save("V2", mName, null); }
    }
}
