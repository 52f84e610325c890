/*
 * Serves the engine's valuation catalogue from EngineApp.Current.Data.Valuations: children of a
 * category, a text search and header texts. It also keeps the user's items of each category as one
 * XML string in the active return's Properties, under "Valuation.<id>". GetUserData remembers the
 * category it read, and UpdateDetails writes back to that same category. Close resets the
 * remembered category to -1, so UpdateDetails returns false until GetUserData is called again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Intuit.Dalvevik.Wte.Service.DeductionValuation;
using TaxEngine;

namespace ManagedFacade
{
    /// <summary>
    /// The valuation catalogue of the engine, and the user's items of a category, kept in the open
    /// return. UpdateDetails writes to the category last read by GetUserData.
    /// </summary>
    public partial class DeductionsValuationImpl
    {
        /// <summary>
        /// -1 means no category is open.
        /// </summary>
        private int myCurrentCategory = -1;

        public virtual ICollection<DeductionValuationData> GetChildren(int categoryId)
        {
            return EngineApp.Current.Data.Valuations.Where(v => v.ParentId == categoryId).Select(ToData).ToList();
        }

        public virtual ICollection<DeductionValuationData> Lookup(string token)
        {
            // Only non-category items match, by case-insensitive substring of name or description.
            // A null or empty token matches every item that has a name or description.
            return EngineApp.Current.Data.Valuations
                .Where(v => !v.IsCategory && (Contains(v.Name, token) || Contains(v.Description, token)))
                .Select(ToData).ToList();
        }

        public virtual ICollection<DeductionsUserData> GetUserData(int refid)
        {
            // Recorded before any check, so UpdateDetails can create the entry even when nothing
            // is stored yet.
            myCurrentCategory = refid;
            List<DeductionsUserData> items = new List<DeductionsUserData>();
            TaxReturn r = EngineApp.Current.ActiveReturn;
            string stored;
            if (r == null || !r.Properties.TryGetValue(Key(refid), out stored))
            {
                return items;
            }
            // Parses the shape UpdateDetails writes: an Items root holding one Item element per
            // entry, with the values as attributes.
            foreach (XElement e in XElement.Parse(stored).Elements("Item"))
            {
                DeductionsUserData item = new DeductionsUserData();
                item.Description = (string)e.Attribute("description");
                item.HighValue = (string)e.Attribute("high");
                item.HighQuantity = (string)e.Attribute("highQuantity");
                item.MedValue = (string)e.Attribute("med");
                item.MediumQuantity = (string)e.Attribute("medQuantity");
                // The explicit bool conversion throws when the custom attribute is absent, while
                // the string casts above just give null.
                item.Custom = (bool)e.Attribute("custom");
                items.Add(item);
            }
            return items;
        }

        public virtual bool UpdateDetails(ICollection<DeductionsUserData> details)
        {
            TaxReturn r = EngineApp.Current.ActiveReturn;
            if (r == null || myCurrentCategory < 0)
            {
                return false;
            }
            // The category's whole list is replaced, not merged; empty details stores an empty
            // Items element.
            XElement stored = new XElement("Items");
            foreach (DeductionsUserData item in details)
            {
                // Null strings are stored as empty, so they read back as "" rather than null.
                stored.Add(new XElement("Item", new XAttribute("description", item.Description ?? ""), new XAttribute("high", item.HighValue ?? ""),
                    new XAttribute("highQuantity", item.HighQuantity ?? ""), new XAttribute("med", item.MedValue ?? ""),
                    new XAttribute("medQuantity", item.MediumQuantity ?? ""), new XAttribute("custom", item.Custom)));
            }
            // Worked example: category 7 is stored under the key "Valuation.7".
            r.Properties[Key(myCurrentCategory)] = stored.ToString(SaveOptions.DisableFormatting);
            // Flags the return as changed after the write.
            r.Modified = true;
            return true;
        }

        public virtual void Close()
        {
            myCurrentCategory = -1;
        }

        /// <summary>
        /// The catalogue's header for no id, the category's description for a category id, and
        /// an empty string for any other id.
        /// </summary>
        public virtual string GetHeaderText(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return EngineApp.Current.Data.ValuationHeader;
            }
            int category;
            // An id that is not an integer, or that names an item rather than a category, finds
            // nothing and yields an empty string.
            ValuationItem item = int.TryParse(id, out category) ? EngineApp.Current.Data.Valuations.FirstOrDefault(v => v.IsCategory && v.Id == category) : null;
            return item == null ? string.Empty : item.Description;
        }

        private static string Key(int category)
        {
            return "Valuation." + category;
        }

        private static bool Contains(string text, string token)
        {
            // A null text never matches.
            return text != null && text.IndexOf(token ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static DeductionValuationData ToData(ValuationItem v)
        {
            DeductionValuationData data = new DeductionValuationData();
            data.Id = v.Id;
            data.Name = v.Name;
            data.Description = v.Description;
            data.HighValue = v.High;
            data.MedValue = v.Medium;
            data.LowValue = v.Low;
            data.IsCategory = v.IsCategory;
            return data;
        }
    }
}
