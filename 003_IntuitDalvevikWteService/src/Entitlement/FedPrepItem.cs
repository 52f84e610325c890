/*
 * Commerce item for federal return preparation. The constructor seeds "name" and "prep_type", and
 * the setters add "tax_return_index" and "tax_return_id" in the order they are first set, which is
 * the order the enumerator yields them.
 */
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class FedPrepItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        private ProductType myProductType = ProductType.tt_fed_prep;
        private PrepType myPrepType = PrepType.unkown;

        public FedPrepItem()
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

        public PrepType PrepType
        {
            get { return myPrepType; }
            set
            {
                // Writes the dictionary and the field together, so the getter and the enumerated
                // "prep_type" entry stay the same; the constructor seeds both with unkown.
                this.myOrderedDictionary["prep_type"] = value.ToString();
                myPrepType = value;
            }
        }

        public int ReturnIndex
        {
            // Stored as text, for example index 2 becomes "2".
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
