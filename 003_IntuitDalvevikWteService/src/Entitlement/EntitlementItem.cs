/*
 * Caches one purchased product as a flat set of named string attributes and exposes typed views
 * over them. Values go in through AddAttribute or the property setters and come out through
 * GetAttribute, which turns a missing name into an empty string. The product flags and Scope are
 * worked out from Name alone. Complexity, PaymentMethod and UpgradeIdAsNumeric parse the stored
 * text and fall back to -1, Unpaid or Basic when it does not parse. ToString writes every
 * attribute as a child element of an Item element.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Items that are cached from calling the certificate generator.  Each item is a product 
    /// that the user has purchased.  Includes things like state, federal, advance fed, etc.
    /// </summary>
    public class EntitlementItem
    {
        /// <summary>
        /// Each key names an entry in the attribute dictionary and, through ToString, also becomes
        /// an XML element name; a value added with AddAttribute under the same string is the one
        /// the matching property reads.
        /// </summary>
        readonly string kName = "name";
        readonly string kState = "state";
        readonly string kOrderId = "orderid";
        readonly string kPricePaid = "price_paid";
        readonly string kPrice = "price";
        readonly string kUpgradeSku = "target_sku";
        readonly string kSourceCode = "source_code";
        readonly string kProductCode = "product_code";
        // This element indicates the complexity of the return.
        readonly string kComplexity = "complexity";
        // This element indicates the quantity remaining.
        readonly string kQuantityRemaining = "quantity_remaining";
        // This element indicates the payment method used for the purchase.
        readonly string kPaymentMethod = "payment_method";
        // This element indicates the tax return index.
        readonly string kTaxReturnIndex = "tax_return_index";

        /// <summary>
        /// Holds one value per attribute name; names match case-sensitively, as the default string
        /// comparer is used.
        /// </summary>
        Dictionary<string, string> myItemAttributes = new Dictionary<string, string>();

        /// <summary>
        /// A second call with the same name replaces the first value; this is the only way to fill
        /// attributes such as complexity or tax_return_index, which have no setter.
        /// </summary>
        public void AddAttribute(string name, string value) {
            myItemAttributes[name] = value;
        }

        /// <summary>
        /// Returns the empty string rather than null for a missing name, so callers cannot tell an
        /// absent attribute from an empty one.
        /// </summary>
        string GetAttribute(string name) {
            string value = string.Empty;
            if (myItemAttributes.ContainsKey(name)) {
                value = myItemAttributes[name];
            }
            return value;
        }

        #region Overrides
        /// <summary>
        /// Produces an indented XML fragment with no declaration, one element per stored attribute
        /// under a single Item element.
        /// </summary>
        public override string ToString() {
            StringBuilder data = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.OmitXmlDeclaration = true;

            // Allocate the XmlWriter.
            XmlWriter writer = XmlWriter.Create(data, writerSettings);

            writer.WriteStartElement("Item");
            foreach (KeyValuePair<String, string> kvp in myItemAttributes) {
                // The key is used as the element name, so a key that is not a valid XML name makes
                // the writer throw.
                writer.WriteStartElement(kvp.Key);
                writer.WriteValue(kvp.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Flushing before Close makes sure all written text has reached the StringBuilder
            // before it is read.
            writer.Flush();
            writer.Close();

            return data.ToString();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Each product flag compares Name with the enum member's name exactly, case included; with
        /// no name set, every flag is false.
        /// </summary>
        public bool AuditDefense {
            get {
                return this.Name == ProductType.tt_audit_defense.ToString();
            }
        }

        public bool ProReview {
            get {
                return this.Name == ProductType.tt_pro_review.ToString();
            }
        }
        
        public bool Trial {
            get {
                return this.Name == ProductType.tt_trial.ToString();
            }
        }

        public bool State {
            get {
                return this.Name == ProductType.tt_state.ToString();
            }
        }

        public bool StateEFile {
            get {
                return this.Name == ProductType.tt_state_efile.ToString();
            }
        }

        public bool StateRTEFile {
            get {
                return this.Name == ProductType.tt_state_rt_efile.ToString();
            }
        }

        public bool StateEFileExt {
            get {
                return this.Name == ProductType.tt_state_efile_ext.ToString();
            }
        }

        public bool StateRTEFileExt {
            get {
                return this.Name == ProductType.tt_state_rt_efile_ext.ToString();
            }
        }
        
        public bool FedEFile {
            get {
                return this.Name == ProductType.tt_fed_efile.ToString();
            }
        }
        
        public bool FedPrep {
            get {
                return this.Name == ProductType.tt_fed_prep.ToString();
            }
        }

        public bool FedRTPrep {
            get {
                return this.Name == ProductType.tt_fed_rt_prep.ToString();
            }
        }

        public bool FreePrep {
            get {
                return this.Name == ProductType.tt_free_prep.ToString();
            }
        }

        public bool Upgrade {
            get {
                return this.Name == ProductType.tt_upgrade.ToString();
            }
        }

        public bool RefundTransfer {
            get {
                return this.Name == ProductType.tt_refund_transfer.ToString();
            }
        }

        public string Name {
            get { return GetAttribute(kName); }
            set { myItemAttributes[kName] = value; }
        }

        public string StateId {
            get { return GetAttribute(kState); }
            set { myItemAttributes[kState] = value; }
        }
        
        public string Price {
            get { return GetAttribute(kPrice); }
            set { myItemAttributes[kPrice] = value; }
        }

        public string PricePaid {
            get { return GetAttribute(kPricePaid); }
            set { myItemAttributes[kPricePaid] = value; }
        }

        public string OrderId {
            get { return GetAttribute(kOrderId); }
            set { myItemAttributes[kOrderId] = value; }
        }

        public string SourceCode {
            get { return GetAttribute(kSourceCode); }
            set { myItemAttributes[kSourceCode] = value; }
        }

        public string ProductCode
        {
            get { return GetAttribute(kProductCode); }
            set { myItemAttributes[kProductCode] = value; }
        }

        /// <summary>
        /// Read-only, so the index can only be supplied through AddAttribute with the
        /// tax_return_index key.
        /// </summary>
        public string ReturnIndex {
            get { return GetAttribute(kTaxReturnIndex); }
        }

        public int Complexity
        {
            get
            {
                int value = -1;
                // TryParse sets the output to 0 when it fails, so the reset below is what makes a
                // missing or non-numeric value report -1; for example "3" gives 3, while "" or
                // "high" gives -1.
                bool success = Int32.TryParse(GetAttribute(kComplexity), out value);
                if (!success)
                    value = -1;
                return value;
            }
        }

        public string QuantityRemaining
        {
            get { return GetAttribute(kQuantityRemaining); }
            set { myItemAttributes[kQuantityRemaining] = value; }
        }

        public PaymentMethod PaymentMethod {
            get {
                try {
                    // Parse is case-sensitive and also accepts numeric text, so "2" yields the
                    // value 2 cast to PaymentMethod; a missing attribute arrives as "" and falls
                    // to the ArgumentException branch.
                    return (PaymentMethod)Enum.Parse(typeof(PaymentMethod), GetAttribute(kPaymentMethod));
                } catch (ArgumentNullException) {
                    return Entitlement.PaymentMethod.Unpaid;
                } catch (ArgumentException) {  // if the value doesn't match an enum value
                    return Entitlement.PaymentMethod.Unpaid;
                }
            }
            // Stores the member name, so a value set here parses back to the same member.
            set { myItemAttributes[kPaymentMethod] = value.ToString(); }
        }

        public EntitlementScope Scope {
            get {
                // Only the exact names for free prep, upgrade, trial and plain state give Install;
                // tt_state_efile, any other name, or no name at all gives Per_return.
                if (!FreePrep && !Upgrade && !Trial && !State) {
                    return EntitlementScope.Per_return;
                } else {  // any free prep, upgrade, trial or state
                    return EntitlementScope.Install;
                }
            }
        }

        /// <summary>
        /// Write-only; the stored text is read back only through UpgradeIdAsNumeric.
        /// </summary>
        public string UpgradeId {
            set {
                myItemAttributes[kUpgradeSku] = value;
            }
        }

        /// <summary>
        /// Gets the upgrade id as a numeric value.
        /// If the upgrade is unrecognized it will return Basic.
        /// </summary>
        public VariantConst.EditionNames UpgradeIdAsNumeric {
            get {
                // Lower-casing both sides makes the match case-insensitive, so "BASIC" and "basic"
                // both give Basic; an empty or unmatched id falls through the loop to Basic.
                string upgradeId = this.GetAttribute(kUpgradeSku).ToLower();

                foreach (VariantConst.EditionNames editionName in Enum.GetValues(typeof(VariantConst.EditionNames))) {
                    string editionNameString = editionName.ToString().ToLower();

                    if (upgradeId == editionNameString)
                        return editionName;
                }
                return VariantConst.EditionNames.Basic;
            }
        }

        #endregion
    }
}
