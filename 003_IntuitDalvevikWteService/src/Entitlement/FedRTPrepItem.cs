/*
 * Commerce item for a preparation product with the same dictionary keys as the plain federal
 * preparation item but a different product type. Every setter writes straight into the ordered
 * dictionary that the enumerator exposes.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class FedRTPrepItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_fed_rt_prep;

        public FedRTPrepItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
            myOrderedDictionary.Add("prep_type", PrepType.unkown.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }
        public string Description
        {
            get { return "TurboTax Return Preparation"; }
        }

        /// <summary>
        /// There is no backing field, so the value can only be read back through the dictionary's
        /// "prep_type" entry, as the enum name.
        /// </summary>
        public PrepType PrepType
        {
            set { this.myOrderedDictionary["prep_type"] = value.ToString(); }
        }

        public int ReturnIndex
        {
            // The integer is stored in its string form, for example 0 becomes "0".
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
