using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Community;

namespace Intuit.Dalvevik.Wte.UseCase.Widget
{
    /// <summary>
    /// Tells the community page which zone serves each navigation meta name, from the
    /// configuration setting ZoneMapKey: &lt;Zones&gt;&lt;Zone Meta="…" Name="…"/&gt;…&lt;/Zones&gt;.
    /// </summary>
    public static class ZoneMapping
    {
        public const string ZoneMapKey = "Intuit.Dalvevik.Wte.UseCase.Widget.ZoneMap";

        public static void MapIntuit()
        {
            string zones = ConfigManager.GetString(ConfigConst.WntaConfiguration, ZoneMapKey, null);
            if (string.IsNullOrEmpty(zones))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(zones);
            foreach (XmlElement zone in doc.SelectNodes("//Zone"))
            {
                UrlParameters.MapZone(zone.GetAttribute("Meta"), zone.GetAttribute("Name"));
            }
        }
    }
}
