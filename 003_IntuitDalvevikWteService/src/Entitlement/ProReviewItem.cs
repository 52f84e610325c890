/*
 * Commerce item for professional review. "name" is seeded at construction, and the write-only
 * setters add "tax_return_id", "complexity" and "iteration" in the order they are first set.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class ProReviewItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_pro_review;

        public ProReviewItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }
        public string Description
        {
            get { return "TurboTax Professional Review"; }
        }

        public string TaxReturnId
        {
            set { this.myOrderedDictionary["tax_return_id"] = value; }
        }

        public int Complexity
        {
            // Integers are stored as strings, for example complexity 3 becomes "3"; setting it
            // again overwrites in place without moving the key.
            set { this.myOrderedDictionary["complexity"] = value.ToString(); }
        }

        public int Iteration
        {
            // Same storage rule as Complexity, under its own key.
            set { this.myOrderedDictionary["iteration"] = value.ToString(); }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
