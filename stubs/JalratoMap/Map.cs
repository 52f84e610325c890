// Stand-in for the outside shared-feature library (…Jalrato.Map.*): the error override that the
// problem reporter reads, the usage-event (Metrix) queue, and Windows Firewall rules.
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
    public class RuleProperty<T>
    {
        public T Value { get; set; }
    }

    /// Windows Firewall with Advanced Security. It does not exist on this host: not available, and
    /// no rule is found.
    public class WindowsFirewallAdvancedRule
    {
        public RuleProperty<bool> Enabled { get; private set; }

        public static bool IsWindowsFirewallAdvancedAvailable() { return false; }
        public static bool IsWindowsFirewallAdvancedFunctional() { return false; }
        public static WindowsFirewallAdvancedRule FindByName(string name) { return null; }
        public void Modify() { }
    }

    /// The older Windows Firewall (v2). It does not exist on this host either.
    public class WindowsFirewallV2Rule
    {
        public RuleProperty<bool> Enabled { get; private set; }

        public static bool IsWindowsFirewallV2Available() { return false; }
        public static bool IsWindowsFirewallV2Functional() { return false; }
        public static WindowsFirewallV2Rule FindByName(string name) { return null; }
        public void Modify() { }
        public void Remove() { }
    }
}
