using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// What the community page is asked for: product, edition, form set, and the zone that the
    /// navigation tags map to. The site's address is the url configuration entry
    /// "LiveCommunityURL"; the zones are registered by meta name (tag) beforehand.
    /// </summary>
    public class UrlParameters
    {
        private static readonly Dictionary<string, string> myZones = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static string myBaseUrl = string.Empty;

        public UrlParameters(string productId, VariantConst.EditionNames variant)
        {
            ProductId = productId;
            ProductVariantID = variant;
            FormsetId = string.Empty;
            UnprocessedTags = string.Empty;
        }

        /// <summary>
        /// Reads the site's address from the url configuration.
        /// </summary>
        public static void Initialize()
        {
            myBaseUrl = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "LiveCommunityURL", string.Empty);
        }

        /// <summary>
        /// Pages for the meta name (a navigation tag) are in the zone.
        /// </summary>
        public static void MapZone(string metaName, string zone)
        {
            lock (myZones)
            {
                myZones[metaName] = zone;
            }
        }

        public string ProductId { get; set; }
        public VariantConst.EditionNames ProductVariantID { get; set; }
        public string FormsetId { get; set; }

        /// <summary>
        /// The navigation tags as received, separated by ',' or ';'.
        /// </summary>
        public string UnprocessedTags { get; set; }

        /// <summary>
        /// The zone of the first tag that has one; empty when none has.
        /// </summary>
        public string Zone
        {
            get
            {
                lock (myZones)
                {
                    foreach (string tag in (UnprocessedTags ?? string.Empty).Split(',', ';'))
                    {
                        string zone;
                        if (myZones.TryGetValue(tag.Trim(), out zone))
                        {
                            return zone;
                        }
                    }
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The page address; empty when no site is configured.
        /// </summary>
        public string ToUrl()
        {
            if (string.IsNullOrEmpty(myBaseUrl))
            {
                return string.Empty;
            }
            return myBaseUrl + (myBaseUrl.Contains("?") ? "&" : "?")
                + "product=" + Uri.EscapeDataString(ProductId ?? string.Empty)
                + "&edition=" + ProductVariantID
                + "&formset=" + Uri.EscapeDataString(FormsetId ?? string.Empty)
                + "&zone=" + Uri.EscapeDataString(Zone);
        }
    }
}
