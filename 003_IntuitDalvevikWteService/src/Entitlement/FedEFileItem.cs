/*
 * Commerce item for federal electronic filing. Its only dictionary entry is "name", set to the
 * product type's name, so its enumerator yields exactly that one pair.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class FedEFileItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        /// <summary>
        /// Never reassigned, so GetProductType and the "name" entry stay in step.
        /// </summary>
        private ProductType myProductType = ProductType.tt_fed_efile;

        public FedEFileItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }

        public string Description
        {
            get { return "TurboTax Federal Electronic Filing"; }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
