/*
 * Commerce item that unlocks a product. "name" is seeded at construction, and the TargetSku setter
 * adds an optional "target_sku" entry.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class TrialItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_trial;

        public TrialItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }

        public string Description
        {
            get { return "Unlock TurboTax"; }
        }

        public string TargetSku
        {
            // Lower-cases the value before storing it, for example "ABC" is stored as "abc"; a
            // null value throws NullReferenceException from ToLower.
            set { this.myOrderedDictionary["target_sku"] = value.ToLower(); }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
