/*
 * Commerce item for state electronic filing whose product type is fixed at construction by the
 * extension flag. The state, return index and return ID are added to the ordered dictionary as
 * they are set.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class StateEFileItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_state_efile;

        public StateEFileItem(bool extension)
        {
            // Picks the extension variant when extension is true, so StateEFileItem(true) names
            // itself tt_state_efile_ext; this line overwrites the field initializer's value in
            // every case.
            myProductType = extension ? ProductType.tt_state_efile_ext : ProductType.tt_state_efile;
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
                string stateId = string.Empty;
                // Returns an empty string until a state is set, rather than the null that the
                // dictionary indexer gives for a missing key.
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
