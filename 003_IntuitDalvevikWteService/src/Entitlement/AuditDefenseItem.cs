/*
 * Commerce item for audit defense. Its fields live in an ordered dictionary that the enumerator
 * walks in insertion order: "name" first, then "tax_return_id" once it is set.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class AuditDefenseItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_audit_defense;

        public AuditDefenseItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }
        public string Description
        {
            get { return "TurboTax Audit Defense"; }
        }

        public string TaxReturnId
        {
            // Write-only: the indexer adds the key on the first set and replaces its value on
            // later sets, keeping its original position.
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
