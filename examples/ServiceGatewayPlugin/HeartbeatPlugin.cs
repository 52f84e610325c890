// Example plug-in: beats every quarter second while started and tells how many beats it made.
using System;
using System.Threading;
using Intuit.Jalrato.Esd.WinClient.Application.UpdateService;

namespace ServiceGatewayPlugin
{
    /// <summary>
    /// Serializable lets the plug-in be copied across application domains. The timer is marked
    /// NonSerialized and is left out of such a copy.
    /// </summary>
    [Serializable]
    public class HeartbeatPlugin : ServicePlugin
    {
        [NonSerialized]
        private Timer myTimer;
        private int myBeats;

        public HeartbeatPlugin() : base("heartbeat") { }

        public override void Start()
        {
            Console.WriteLine("plug-in '{0}': started in domain '{1}'", PluginName, AppDomain.CurrentDomain.FriendlyName);
            // The first beat comes after 250 ms and then every 250 ms on thread-pool threads,
            // hence Interlocked.Increment. The host's default one-second run gives about four
            // beats.
            myTimer = new Timer(state => Console.WriteLine("plug-in '{0}': beat {1}", PluginName, Interlocked.Increment(ref myBeats)), null, 250, 250);
        }

        public override void Stop()
        {
            // Stop relies on Start having created the timer.
            myTimer.Dispose();
            Console.WriteLine("plug-in '{0}': stopped after {1} beats", PluginName, myBeats);
        }
    }
}
