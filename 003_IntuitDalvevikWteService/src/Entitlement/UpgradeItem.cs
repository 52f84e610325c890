/*
 * Commerce item for a product upgrade. "name" is seeded at construction, and the upgrade target
 * and path are kept as lower-cased strings in the ordered dictionary; TargetUpgrade also keeps the
 * edition enum in a field.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class UpgradeItem : ICommerceItem
    {
        private OrderedDictionary myOrderedDictionary = new OrderedDictionary();
        /// <summary>
        /// Only the TargetUpgrade setter writes this field, so after a TargetUpgradeName write the
        /// getter can return an edition that differs from the stored "target_sku".
        /// </summary>
        private VariantConst.EditionNames myUpgradeId;
        private ProductType myProductType = ProductType.tt_upgrade;

        public UpgradeItem()
        {
            myOrderedDictionary.Add("name", myProductType.ToString());
        }

        public ProductType GetProductType
        {
            get { return myProductType; }
        }
        public string Description
        {
            get { return "TurboTax Product Upgrade"; }
        }

        public string TargetUpgradeName
        {
            get
            {
                string upgradeName = string.Empty;
                if (myOrderedDictionary.Contains("target_sku"))
                {
                    upgradeName = myOrderedDictionary["target_sku"].ToString();
                }
                return upgradeName;
            }
            // Shares the "target_sku" key with TargetUpgrade, so whichever setter runs last
            // decides the enumerated value.
            set { this.myOrderedDictionary["target_sku"] = value.ToString().ToLower(); }
        }

        public VariantConst.EditionNames TargetUpgrade
        {
            get { return myUpgradeId; }
            set
            {
                myUpgradeId = value;
                // Stores the enum name in lower case, so the entry holds the edition's name text
                // rather than its numeric value.
                this.myOrderedDictionary["target_sku"] = value.ToString().ToLower();
            }
        }

        public string TargetUpgradePath
        {
            get
            {
                string upgradePath = string.Empty;
                if (myOrderedDictionary.Contains("upgrade_path"))
                {
                    upgradePath = myOrderedDictionary["upgrade_path"].ToString();
                }
                return upgradePath;
            }
            // Lower-cased like the target; a null value throws NullReferenceException on ToString.
            set { this.myOrderedDictionary["upgrade_path"] = value.ToString().ToLower(); }
        }

        #region ICommerceItem Members

        public IDictionaryEnumerator GetDictionaryEnumerator
        {
            get { return myOrderedDictionary.GetEnumerator(); }
        }

        #endregion
    }
}
