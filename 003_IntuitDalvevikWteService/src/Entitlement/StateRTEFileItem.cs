/*
 * Follows the state e-file item with its own pair of product types. The constructor picks the
 * extension or plain type and records it under "name", and the setters add state, return index and
 * return ID to the ordered dictionary that the enumerator walks.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class StateRTEFileItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_state_rt_efile;

        public StateRTEFileItem(bool extension)
        {
            // With extension false the item is tt_state_rt_efile; with true it is
            // tt_state_rt_efile_ext.
            myProductType = extension ? ProductType.tt_state_rt_efile_ext : ProductType.tt_state_rt_efile;
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }

        public string Description
        {
            get { return "TurboTax State Electronic Filing"; }
        }

        public string StateId
        {
            get
            {
                // An unset state reads as an empty string, but a state set to null reads as null,
                // because the key then exists.
                string stateId = string.Empty;
                if (myOrderedDictionary.Contains("state"))
                {
                    stateId = (string)(myOrderedDictionary["state"]);
                }
                return stateId;
            }
            set { this.myOrderedDictionary["state"] = value; }
        }

        public int ReturnIndex
        {
            set { this.myOrderedDictionary["tax_return_index"] = value.ToString(); }
        }

        public string TaxReturnId
        {
            set { this.myOrderedDictionary["tax_return_id"] = value; }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
