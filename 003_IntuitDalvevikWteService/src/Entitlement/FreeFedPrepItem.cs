/*
 * Commerce item for free federal preparation that reports its product type and description but
 * exposes an empty dictionary.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class FreeFedPrepItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_free_prep;

        /// <summary>
        /// Unlike the other items, this adds no "name" entry, so enumerating this item yields no
        /// pairs at all.
        /// </summary>
        public FreeFedPrepItem()
        {
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }

        public string Description
        {
            get { return "Free TurboTax Return Preparation"; }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
