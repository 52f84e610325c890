using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Sends metrics events to the metrics web service (url configuration key "MetricsURL") while
    /// the user allows it (preference MetricsEventConst.SendMetricsInfoToggleSwitch). Each event is
    /// an XML document with the session id, the time and the event's details; it is sent in the
    /// background.
    /// </summary>
    public class MetricsEventService : IMetricsEventService
    {
        private const string ApplicationIdKey = "Intuit.Dalvevik.Wte.Service.Reporter.ApplicationId";
        private static readonly MetricsEventService myInstance = new MetricsEventService();
        private readonly string mySessionId;

        private MetricsEventService()
        {
            mySessionId = ApplicationId.ToString(CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N");
        }

        public static IMetricsEventService Instance
        {
            get { return myInstance; }
        }

        public bool EnableService
        {
            get { return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, MetricsEventConst.SendMetricsInfoToggleSwitch, false); }
            set { ConfigManager.SetBoolean(ConfigConst.WntaPreferences, MetricsEventConst.SendMetricsInfoToggleSwitch, value); }
        }

        /// <summary>
        /// The program's id at the metrics service (configuration setting); also the start of the
        /// session id.
        /// </summary>
        public int ApplicationId
        {
            get { return ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetInteger(ApplicationIdKey, 0); }
        }

        public Action<MetricsEventContext> DefaultEventDetailsHandler { get; set; }

        public void SendMetricsEvent(MetricsEventContext metricsEvent)
        {
            if (!EnableService || metricsEvent == null)
            {
                return;
            }
            Action<MetricsEventContext> handler = DefaultEventDetailsHandler;
            if (handler != null)
            {
                handler(metricsEvent);
            }
            XElement element = new XElement("MetricsEvent",
                new XAttribute("name", metricsEvent.EventName ?? string.Empty),
                new XAttribute("session", mySessionId),
                new XAttribute("time", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)));
            foreach (KeyValuePair<string, string> detail in metricsEvent.EventDetails)
            {
                element.Add(new XElement("Detail", new XAttribute("key", detail.Key), new XAttribute("value", detail.Value ?? string.Empty)));
            }
            ServicePost.SendLater("MetricsURL", element.ToString());
        }

        /// <summary>
        /// Sends the "SystemProfile" event: operating system, runtime and processor count.
        /// </summary>
        public void SendSystemProfileMetrics()
        {
            MetricsEventContext context = new MetricsEventContext("SystemProfile");
            context.EventDetails["OperatingSystem"] = Environment.OSVersion.ToString();
            context.EventDetails["Runtime"] = Environment.Version.ToString();
            context.EventDetails["Processors"] = Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture);
            SendMetricsEvent(context);
        }
    }
}
