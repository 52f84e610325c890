/*
 * Commerce item for a state product that holds the "name" entry and, once set, a "state" entry
 * that StateId reads back.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class StateItem : ICommerceItem
    {
        private ProductType myProductType = ProductType.tt_state;
        /// <summary>
        /// Both initializers run before the constructor body, so the "name" entry sees the product
        /// type already set.
        /// </summary>
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();

        public StateItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }

        public string Description
        {
            get { return "TurboTax State Product"; }
        }

        public string StateId
        {
            get
            {
                string stateId = string.Empty;
                // The Contains check makes a missing state read as an empty string instead of
                // null; the cast succeeds for any value the setter stored, including null.
                if (myOrderedDictionary.Contains("state"))
                {
                    stateId = (string)(myOrderedDictionary["state"]);
                }
                return stateId;
            }
            set { this.myOrderedDictionary["state"] = value; }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
