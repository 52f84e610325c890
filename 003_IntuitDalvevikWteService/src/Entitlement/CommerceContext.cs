/*
 * Gathers the data for one commerce transaction: product and return identity fields, filer IDs,
 * the request type and subtype, and a list of commerce items whose dictionaries describe each
 * entry. Each instance draws its own transaction ID at construction and keeps it for life, and the
 * platform is fixed. Everything else is plain settable state that callers fill in before using the
 * context.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public class CommerceContext
    {
        /// <summary>
        /// Generated once per instance from a new GUID and readonly, so a context keeps the same
        /// transaction ID for its whole life and a second context gets a different one.
        /// </summary>
        private readonly string myUTID = System.Guid.NewGuid().ToString();
        /// <summary>
        /// Fixed at "win"; Platform has no setter.
        /// </summary>
        private readonly string myPlatform = "win";
        private string myEngineVersion = String.Empty;
        private string myChannel = String.Empty;
        private string mySku = String.Empty;
        private string myProduct = String.Empty;
        private string myGuid = String.Empty;
        private string myPrimaryFSID = String.Empty;
        private string myPrimaryID = String.Empty;
        private string mySecondaryID = String.Empty;
        private string myPriorityCode = String.Empty;
        private string myFreeStates = String.Empty;
        private bool myRegistered = false;
        /// <summary>
        /// Not initialized, so Request and RequestSubType hold their enum types' zero value until
        /// set.
        /// </summary>
        private TransactionType myRequest;
        private TransactionSubType myRequestSubType;
        /// <summary>
        /// The getter returns this list itself, so items added through Items land in the context;
        /// the setter replaces the whole list and accepts null.
        /// </summary>
        private IList<ICommerceItem> myItems = new List<ICommerceItem>();
        private string myReturn = string.Empty;
        private string myTaxYear = string.Empty;

        public string TransactionId
        {
            get { return myUTID; }
        }

        public string Platform
        {
            get { return myPlatform; }
        }

        public string EngineVersion
        {
            get { return myEngineVersion; }
            set { myEngineVersion = value; }
        }

        public string Product
        {
            get { return myProduct; }
            set { myProduct = value; }
        }

        public string Guid
        {
            get { return myGuid; }
            set { myGuid = value; }
        }

        public string PrimaryFormsetId
        {
            get { return myPrimaryFSID; }
            set { myPrimaryFSID = value; }
        }

        public string PrimaryId
        {
            get { return myPrimaryID; }
            set { myPrimaryID = value; }
        }

        public string SecondaryId
        {
            get { return mySecondaryID; }
            set { mySecondaryID = value; }
        }

        public string PriorityCode
        {
            get { return myPriorityCode; }
            set { myPriorityCode = value; }
        }

        public string FreeState
        {
            get { return myFreeStates; }
            set { myFreeStates = value; }
        }

        public string Channel
        {
            get { return myChannel; }
            set { myChannel = value; }
        }

        public bool Registered
        {
            get { return myRegistered; }
            set { myRegistered = value; }
        }

        public string SKU
        {
            get { return mySku; }
            set { mySku = value; }
        }

        public TransactionType Request
        {
            get { return myRequest; }
            set { myRequest = value; }
        }

        public TransactionSubType RequestSubType
        {
            get { return myRequestSubType; }
            set { myRequestSubType = value; }
        }

        public IList<ICommerceItem> Items
        {
            get { return myItems; }
            set { myItems = value; }
        }

        public string Return
        {
            get { return myReturn; }
            set { myReturn = value; }
        }

        public string TaxYear
        {
            get { return myTaxYear; }
            set { myTaxYear = value; }
        }
    }
}
