namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Holds only the toggle key string. Any code that reads the switch must match this value
    /// exactly.
    /// </summary>
    public class MetricsEventConst
    {
        /// <summary>
        /// Key for the toggle switch that controls sending metrics info.
        /// </summary>
        public const string SendMetricsInfoToggleSwitch = "Intuit.Dalvevik.Wte.Service.Reporter.SendMetricsInfo";

    }
}
