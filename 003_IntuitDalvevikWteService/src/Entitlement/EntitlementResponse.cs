/*
 * Collects the data of one entitlement reply: header, control-area and billing-address values in
 * three separate name-to-value maps, plus the list of purchased items. Address properties and
 * FormsetId look values up by fixed element names and return an empty string when a name was never
 * added. The response kind comes from ResponseType, which the Price, Purchase and Reentitlement
 * flags compare with TransactionType member names.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Response data from entitlement
    /// </summary>
    public class EntitlementResponse
    {
        /// <summary>
        /// Keys include the ttin: prefix, so AddAddressData and AddHeaderData must be called with
        /// exactly this text or the matching getter returns an empty string.
        /// </summary>
        readonly string kFirstNameElement = "ttin:FirstName";
        readonly string kLastNameElement = "ttin:LastName";
        readonly string kAddressLine1Element = "ttin:AddressLine1";
        readonly string kAddressLine2Element = "ttin:AddressLine2";
        readonly string kAddressLine3Element = "ttin:AddressLine3";
        readonly string kCityElement = "ttin:City";
        readonly string kStateOrProvinceElement = "ttin:StateOrProvince";
        readonly string kCountryElement = "ttin:Country";
        readonly string kPostalCodeElement = "ttin:PostalCode";
        readonly string kTelephoneElement = "ttin:Telephone";
        readonly string kExtensionElement = "ttin:Extension";
        readonly string kEMailAddressElement = "ttin:EMailAddress";
        readonly string kFedFormsetIdElement = "ttin:FedFormsetId";
        /// <summary>
        /// Starts empty, so none of the response-kind flags is true until a type is set.
        /// </summary>
        private string myResponseType = string.Empty;

        /// <summary>
        /// Three separate maps, so the same name added as header, control-area and address data
        /// does not collide.
        /// </summary>
        private Dictionary<string, string> myControlAreaData = new Dictionary<string, string>(); 
        private Dictionary<string, string> myHeaderData = new Dictionary<string, string>();
        private Dictionary<string, string> myBillingAddressData = new Dictionary<string, string>();

        private List<EntitlementItem> myItems = new List<EntitlementItem>();

        #region Properties

        private bool myEntitled;
        public bool Entitled
        {
            get { return myEntitled; }
            set { myEntitled = value; }
        }

        /// <summary>
        /// Gets or sets the return index value.
        /// </summary>
        private string myReturnIndex;
        /// <summary>
        /// Kept apart from ReturnIndex on each item; nothing here copies one into the other.
        /// </summary>
        public string ReturnIndex {
            get { return myReturnIndex; }
            set { myReturnIndex = value; }
        }

        public string ResponseType {
            get { return myResponseType; }
            set { myResponseType = value; }
        }

        public bool PriceResponse {
            // Exact, case-sensitive comparison with the enum member's name; the history member is
            // what marks a re-entitlement response.
            get { return ResponseType == TransactionType.price.ToString(); }
        }

        public bool PurchaseResponse {
            get { return ResponseType == TransactionType.purchase.ToString(); }
        }

        public bool ReentitlementResponse {
            get { return ResponseType == TransactionType.history.ToString(); }
        }

        /// <summary>
        /// Read from header data, not from the billing address map.
        /// </summary>
        public string FormsetId {
            get {
                string value = string.Empty;
                if (myHeaderData.ContainsKey(kFedFormsetIdElement)) {
                    value = myHeaderData[kFedFormsetIdElement];
                }
                return value;
            }
        }
        #endregion
        #region Cache elements
        /// <summary>
        /// A repeated name replaces the earlier value.
        /// </summary>
        public void AddHeaderData(string name, string value) {
            myHeaderData[name] = value;
        }

        public void AddControlAreaData(string name, string value)
        {
            myControlAreaData[name] = value;
        }

        public void AddAddressData(string name, string value) {
            myBillingAddressData[name] = value;
        }
        #endregion
        #region Address Elements
        public string FirstName {
            get { return GetAddressElement(kFirstNameElement); }
        }

        public string LastName {
            get { return GetAddressElement(kLastNameElement); }
        }

        public string AddressLine1 {
            get { return GetAddressElement(kAddressLine1Element); }
        }
        
        public string AddressLine2 {
            get { return GetAddressElement(kAddressLine2Element); }
        }

        public string AddressLine3 {
            get { return GetAddressElement(kAddressLine3Element); }
        }

        public string StateOrProvince {
            get { return GetAddressElement(kStateOrProvinceElement); }
        }

        public string City {
            get { return GetAddressElement(kCityElement); }
        }

        public string Country {
            get { return GetAddressElement(kCountryElement); }
        }

        public string PostalCode {
            get { return GetAddressElement(kPostalCodeElement); }
        }

        public string Telephone {
            get { return GetAddressElement(kTelephoneElement); }
        }

        public string Extension {
            get { return GetAddressElement(kExtensionElement); }
        }

        public string EMail {
            get { return GetAddressElement(kEMailAddressElement); }
        }

        #endregion
        /// <summary>
        /// Missing keys give an empty string, so every address property returns "" rather than null
        /// for absent data.
        /// </summary>
        private string GetAddressElement(string key) {
            string value = string.Empty;
            if (myBillingAddressData.ContainsKey(key)) {
                value = myBillingAddressData[key];
            }
            return value;
        }

        /// <summary>
        /// Items are appended in call order with no duplicate check.
        /// </summary>
        public void AddResponseItem(EntitlementItem item)
        {
            myItems.Add(item);
        }

        /// <summary>
        /// Returns the live internal list, so changes made through it by a caller show up in this
        /// response.
        /// </summary>
        public IList<EntitlementItem> ResponseItems
        {
            get { return myItems;}
        }
    }
}
