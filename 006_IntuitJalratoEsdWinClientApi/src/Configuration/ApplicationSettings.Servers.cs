using System;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    public partial class ApplicationSettings
    {
        /// <summary>
        /// The default servers come from the environment of the process: ESD_UPDATE_SERVER (the
        /// update server that serves the catalog and the package files) and ESD_METRICS_SERVER.
        /// </summary>
        static ApplicationSettings()
        {
            mDefaultMessageServer = Environment.GetEnvironmentVariable("ESD_UPDATE_SERVER");
            mDefaultMetricsServer = Environment.GetEnvironmentVariable("ESD_METRICS_SERVER");
        }
    }
}
