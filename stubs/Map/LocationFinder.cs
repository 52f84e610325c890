// Stand-in for the outside framework's service locator check (…Dalvevik.Map.LocationFinder):
// whether the online services can be reached at all.
using System.Net.NetworkInformation;

namespace Intuit.Dalvevik.Map
{
    public static class LocationFinder
    {
        /// <summary>
        /// True when a network connection is up.
        /// </summary>
        public static bool HasPulse()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
