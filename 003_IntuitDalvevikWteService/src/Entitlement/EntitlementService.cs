/*
 * Talks to a commerce web service and answers licensing questions from a local cache. Each request
 * starts from GetGenericContextForCurrentTaxReturn, is serialized by ContextAsString and posted by
 * Send. ProcessResponse checks the reply against the request's transaction id and merges its items
 * into two attribute-dictionary lists, one for prices and one for entitlements, keyed by Key. Send
 * then writes both lists, the persisted edition and the free-state count to a per-user protected
 * file, which InitEntitlementService reads back on a later run. Trial, edition, state, price and
 * free-state answers are computed from these lists without a request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Entitlement service: posts the requests built from a CommerceContext to the commerce web
    /// service, keeps the replies (prices and paid items) in a local cache and answers trial,
    /// entitlement, edition, price and free-state questions from that cache.
    /// </summary>
    public class EntitlementService : IEntitlementService
    {
        /// <summary>
        /// Edition that callers compare EntitledEdition with for the easy-start product.
        /// </summary>
        public const VariantConst.EditionNames EditionEasyStart = VariantConst.EditionNames.EasyStart;

        /// <summary>
        /// Keys of the program's url configuration (Url.Config) that hold the service addresses.
        /// </summary>
        const string kRequestUrlKey = "EntitlementRequestURL";
        const string kPurchaseUrlKey = "EntitlementPurchaseURL";
        const string kOrderHistoryUrlKey = "EntitlementOrderHistoryURL";

        /// <summary>
        /// The single shared instance is built when the type is first used and starts with empty
        /// caches. Nothing is read from disk until InitEntitlementService runs, and MachineId stays
        /// empty, so requests carry an empty guid, until SetMachineId runs.
        /// </summary>
        static readonly EntitlementService myInstance = new EntitlementService();

        /// <summary>
        /// Each cached item is its attribute dictionary as read from a reply. Merge keeps one entry
        /// per Key, so a newer "tt_state" entry with state "NY" replaces the older one instead of
        /// being added beside it.
        /// </summary>
        List<Dictionary<string, string>> myPrices = new List<Dictionary<string, string>>();
        List<Dictionary<string, string>> myEntitlements = new List<Dictionary<string, string>>();
        /// <summary>
        /// Undefined means no paid upgrade has been seen, in which case PurchasedEdition falls back
        /// to the prd.ini edition.
        /// </summary>
        VariantConst.EditionNames myPersistedEdition = VariantConst.EditionNames.Undefined;
        /// <summary>
        /// Free-state allowance from the FreeStates header of the last accepted reply, kept in the
        /// cache file; GetAvailableFreeStates subtracts the included states already taken.
        /// </summary>
        int myFreeStates;
        string myMachineId = string.Empty;
        /// <summary>
        /// Replaced by every accepted reply; it starts as an empty response, so Response is never
        /// null.
        /// </summary>
        EntitlementResponse myResponse = new EntitlementResponse();
        /// <summary>
        /// Set by StartPhoneSession and cleared by EndPhoneSession; VerifyPhoneEntitlement sends
        /// nothing while it is null.
        /// </summary>
        PhoneInfo myPhoneSession;

        /// <summary>
        /// Filled by the Register methods below. The all-prices, set-entitlement, track-filing and
        /// project-created callbacks are run by this class after their operations, each skipped
        /// while null.
        /// </summary>
        PurchaseDialogHandler myPurchaseHandler;
        PriceHandler myPriceHandler;
        AllPricesHandler myAllPricesHandler;
        EntitlementHandler myEntitlementHandler;
        SetEntitlementHandler mySetEntitlementHandler;
        TrackFilingHandler myTrackFilingHandler;
        TaxReturnProjectCreatedHandler myTaxReturnProjectCreatedHandler;
        InvokeSaveEntitlementsDialogHandler myInvokeSaveEntitlementsDialogHandler;
        PurchaseStatesHandler myPurchaseStatesHandler;
        GetAvailableFreeStatesHandler myGetAvailableFreeStatesHandler;
        IsStateEntitledHandler myIsStateEntitledHandler;

        public static EntitlementService Instance
        {
            get { return myInstance; }
        }

        #region Addresses and settings

        public string EntitlementPurchaseURL()
        {
            return Setting(kPurchaseUrlKey);
        }

        public string EntitlementOrderHistoryURL()
        {
            return Setting(kOrderHistoryUrlKey);
        }

        public string EntitlementRequestURL()
        {
            return Setting(kRequestUrlKey);
        }

        public string ContentTypeHeader
        {
            get { return "text/xml; charset=utf-8"; }
        }

        /// <summary>
        /// Reads an entry of the url configuration beside the program,
        /// &lt;Root&gt;&lt;ProductUrl&gt;&lt;entry key="…" value="…"/&gt;; empty when absent.
        /// </summary>
        static string Setting(string key)
        {
            // The file is read again on every call. When it is missing every address is empty, and
            // Send then returns a not-entitled response without any network request.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Url.Config");
            if (!File.Exists(file))
                return string.Empty;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // The first entry whose key matches wins, and later entries with the same key are
            // ignored.
            foreach (XmlElement entry in doc.SelectNodes("/Root/ProductUrl/entry"))
            {
                if (entry.GetAttribute("key") == key)
                    return entry.GetAttribute("value");
            }
            return string.Empty;
        }

        #endregion

        #region State

        public EntitlementResponse Response
        {
            get { return myResponse; }
        }

        public string MachineId
        {
            get { return myMachineId; }
        }

        /// <summary>
        /// The trial edition while the product is a trial (the trial gates compare with it); then
        /// the edition of the last paid upgrade, else the installed edition.
        /// </summary>
        public VariantConst.EditionNames EntitledEdition
        {
            get
            {
                // While the trial unlock is absent from the entitlement cache this returns the
                // trial edition, even if an upgrade has been paid.
                return IsTrial() ? VariantConst.EditionNames.EditionTrialWorkInt : PurchasedEdition;
            }
        }

        /// <summary>
        /// The edition of the last paid upgrade, else the installed edition (the SKU of requests).
        /// </summary>
        VariantConst.EditionNames PurchasedEdition
        {
            get
            {
                return myPersistedEdition != VariantConst.EditionNames.Undefined ? myPersistedEdition : InstalledEdition();
            }
        }

        public VariantConst.EditionNames PersistedEntitledEdition
        {
            get { return myPersistedEdition; }
            set
            {
                myPersistedEdition = value;
                // Saves at once, rewriting the whole cache file, so the new edition outlives the
                // run.
                PersistResponseData();
            }
        }

        /// <summary>
        /// The installed edition from the product file prd.ini beside the program, read in the
        /// order the splash screen uses; easy start when none is set.
        /// </summary>
        static VariantConst.EditionNames InstalledEdition()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prd.ini");
            List<string> flags = new List<string>();
            if (File.Exists(file))
            {
                // Only lines inside the [Attributes] section count. Any other section header turns
                // the flag off again.
                bool attributes = false;
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("["))
                        attributes = line.Equals("[Attributes]", StringComparison.OrdinalIgnoreCase);
                    int eq = line.IndexOf('=');
                    int value;
                    // A flag counts only when its value parses as a nonzero integer, so "Deluxe=0"
                    // and "Deluxe=yes" are both ignored.
                    if (attributes && eq > 0 && int.TryParse(line.Substring(eq + 1).Trim(), out value) && value != 0)
                        flags.Add(line.Substring(0, eq).Trim());
                }
            }
            // The first edition in this order that is flagged wins: with Premier=1 and Deluxe=1
            // both set, Premier is returned. A flag name must equal the enum name exactly, because
            // List.Contains compares case-sensitively.
            VariantConst.EditionNames[] order = { VariantConst.EditionNames.SmallBusiness, VariantConst.EditionNames.HomeAndBusiness,
                VariantConst.EditionNames.Premier, VariantConst.EditionNames.Deluxe, VariantConst.EditionNames.Basic, VariantConst.EditionNames.YearOverYear };
            foreach (VariantConst.EditionNames edition in order)
            {
                if (flags.Contains(edition.ToString()))
                    return edition;
            }
            return VariantConst.EditionNames.EasyStart;
        }

        #endregion

        #region Requests

        public CommerceContext GetGenericContextForCurrentTaxReturn()
        {
            CommerceContext cc = new CommerceContext();
            cc.Product = VariantConst.ProductNames.Individual.ToString();
            // The SKU is the purchased or installed edition in lower case and never the trial
            // edition, because PurchasedEdition does not consult IsTrial.
            cc.SKU = PurchasedEdition.ToString().ToLower();
            cc.Guid = MachineId;
            cc.PriorityCode = ReadRegistry(EntitlementConst.PriorityCodeKey);
            // The free-state count is taken from the cache at the moment the context is built.
            cc.FreeState = GetAvailableFreeStates().ToString();
            return cc;
        }

        public string ContextAsString(CommerceContext context)
        {
            StringBuilder text = new StringBuilder();
            // The XML declaration is left out so that the body starts with the CommerceRequest
            // element. The elements follow in the order written below.
            XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true });
            writer.WriteStartElement("CommerceRequest");
            writer.WriteElementString("transaction_id", context.TransactionId);
            writer.WriteElementString("platform", context.Platform);
            writer.WriteElementString("request", context.Request.ToString());
            writer.WriteElementString("request_subtype", context.RequestSubType.ToString());
            writer.WriteElementString("product", context.Product);
            writer.WriteElementString("sku", context.SKU);
            writer.WriteElementString("channel", context.Channel);
            writer.WriteElementString("engine_version", context.EngineVersion);
            writer.WriteElementString("guid", context.Guid);
            writer.WriteElementString("primary_formset_id", context.PrimaryFormsetId);
            writer.WriteElementString("primary_id", context.PrimaryId);
            writer.WriteElementString("secondary_id", context.SecondaryId);
            writer.WriteElementString("priority_code", context.PriorityCode);
            writer.WriteElementString("free_state", context.FreeState);
            // Written as lowercase "true" or "false".
            writer.WriteElementString("registered", context.Registered ? "true" : "false");
            writer.WriteElementString("return", context.Return);
            writer.WriteElementString("tax_year", context.TaxYear);
            // Each item becomes an Item element whose children are its Attributes entries,
            // starting with name. A null item list gives a request with no Item elements.
            if (context.Items != null)
            {
                foreach (ICommerceItem item in context.Items)
                {
                    writer.WriteStartElement("Item");
                    foreach (KeyValuePair<string, string> entry in Attributes(item))
                        writer.WriteElementString(entry.Key, entry.Value);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            // Closing the writer flushes it into the StringBuilder, so the text is complete only
            // after this call.
            writer.Close();
            return text.ToString();
        }

        public byte[] RequestPostData(CommerceContext cc)
        {
            // The bytes are UTF-8, matching the charset named in ContentTypeHeader.
            return Encoding.UTF8.GetBytes(ContextAsString(cc));
        }

        /// <summary>
        /// Posts the context to the address, processes the reply and persists it. Returns the reply,
        /// or an empty (not entitled) response when the service cannot be reached or the reply is
        /// not for this transaction.
        /// </summary>
        internal EntitlementResponse Send(string url, CommerceContext cc, string cookies)
        {
            // No address is configured, so the answer is an empty, not-entitled response and no
            // request is made.
            if (string.IsNullOrEmpty(url))
                return new EntitlementResponse();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = ContentTypeHeader;
                // Among the callers in this class, only GetEntitlementsByMessageId passes cookies.
                if (!string.IsNullOrEmpty(cookies))
                    request.Headers[HttpRequestHeader.Cookie] = cookies;
                byte[] body = RequestPostData(cc);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    // A reply that does not parse, or that belongs to another transaction, is
                    // dropped. Caches and Response then keep their earlier values and nothing is
                    // saved.
                    if (!ProcessResponse(reader.ReadToEnd(), cc))
                        return new EntitlementResponse();
                }
            }
            catch (WebException)
            {
                // Only a WebException is turned into an empty response; any other exception
                // reaches the caller.
                return new EntitlementResponse();
            }
            // Saving only after a reply has been accepted keeps the file on disk in step with the
            // caches in memory.
            PersistResponseData();
            // ProcessResponse has just replaced myResponse, so this is the reply to this request.
            return myResponse;
        }

        /// <summary>
        /// Reads a reply (ControlArea, Header, BillingAddress and Items sections) into Response. Price
        /// replies refresh the price cache; paid items go into the entitlement cache, and a paid
        /// upgrade sets the entitled edition. A reply for another transaction is refused.
        /// </summary>
        public bool ProcessResponse(string doc, CommerceContext context)
        {
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.LoadXml(doc);
            }
            catch (XmlException)
            {
                // Malformed XML is refused before any state changes.
                return false;
            }
            // The reply is gathered into locals and committed only after the transaction check
            // below, so a refused reply changes nothing.
            EntitlementResponse response = new EntitlementResponse();
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
            string transactionId = string.Empty;
            // Starts from the current allowance, so a reply without a FreeStates field keeps it. A
            // FreeStates value that is not a number sets it to 0, because int.TryParse writes 0
            // when it fails.
            int freeStates = myFreeStates;
            // Each child of the root is a section and each element inside a section is a field;
            // text and comment nodes are skipped.
            foreach (XmlNode section in xml.DocumentElement.ChildNodes)
            {
                foreach (XmlNode field in section.ChildNodes)
                {
                    if (!(field is XmlElement))
                        continue;
                    switch (section.LocalName)
                    {
                        case "ControlArea":
                            // Control-area and header data are stored under the fields' qualified
                            // names, while the checks below match on local names.
                            response.AddControlAreaData(field.Name, field.InnerText);
                            if (field.LocalName == "TransactionId")
                                transactionId = field.InnerText;
                            else if (field.LocalName == "Type")
                                response.ResponseType = field.InnerText;
                            break;
                        case "Header":
                            response.AddHeaderData(field.Name, field.InnerText);
                            if (field.LocalName == "Entitled")
                                response.Entitled = field.InnerText == "true";
                            else if (field.LocalName == "ReturnIndex")
                                response.ReturnIndex = field.InnerText;
                            else if (field.LocalName == "FreeStates")
                                int.TryParse(field.InnerText, out freeStates);
                            break;
                        case "BillingAddress":
                            response.AddAddressData(field.Name, field.InnerText);
                            break;
                        case "Items":
                            // Each element under Items is one item, and its child elements become
                            // that item's attribute dictionary; if a name repeats, the last value
                            // is kept.
                            Dictionary<string, string> attributes = new Dictionary<string, string>();
                            foreach (XmlNode value in field.ChildNodes)
                            {
                                if (value is XmlElement)
                                    attributes[value.Name] = value.InnerText;
                            }
                            items.Add(attributes);
                            response.AddResponseItem(ToItem(attributes));
                            break;
                    }
                }
            }
            // With a null context the check is skipped. Otherwise the reply's TransactionId must
            // equal the request's, and a reply without one compares as an empty string.
            if (context != null && transactionId != context.TransactionId)
                return false;

            // From here on the reply is committed: Response, the allowance and both caches are
            // updated.
            myResponse = response;
            myFreeStates = freeStates;
            foreach (Dictionary<string, string> attributes in items)
            {
                // Price replies refresh each listed item in the price cache. Items that are not
                // Unpaid also go into the entitlement cache, whatever the reply type.
                if (response.PriceResponse)
                    Merge(myPrices, attributes);
                EntitlementItem item = ToItem(attributes);
                if (item.PaymentMethod != PaymentMethod.Unpaid)
                {
                    Merge(myEntitlements, attributes);
                    // The last paid upgrade in the reply sets the edition. It reaches disk through
                    // Send's PersistResponseData after this method returns.
                    if (item.Upgrade)
                        myPersistedEdition = item.UpgradeIdAsNumeric;
                }
            }
            return true;
        }

        public EntitlementResponse GetSpecificPrices(CommerceContext context)
        {
            // Overwrites the request fields of the caller's context.
            context.Request = TransactionType.price;
            context.RequestSubType = TransactionSubType.individual;
            return Send(EntitlementRequestURL(), context, null);
        }

        /// <summary>
        /// Asks the service for the whole price list unless it is cached (or forceRemote), then
        /// runs the registered all-prices callback.
        /// </summary>
        public void GetAllPrices(bool forceRemote)
        {
            // The service is asked only when forced or when no price is cached. A failed request
            // leaves the cache as it was, and the callback runs in either case.
            if (forceRemote || myPrices.Count == 0)
            {
                CommerceContext cc = GetGenericContextForCurrentTaxReturn();
                cc.Request = TransactionType.price;
                cc.RequestSubType = TransactionSubType.all;
                Send(EntitlementRequestURL(), cc, null);
            }
            if (myAllPricesHandler != null)
                myAllPricesHandler();
        }

        public void TaxReturnProjectCreated()
        {
            // A new return always refreshes the price list before the callback runs.
            GetAllPrices(true);
            if (myTaxReturnProjectCreatedHandler != null)
                myTaxReturnProjectCreatedHandler();
        }

        /// <summary>
        /// Reports a filing of the given kind to the commerce service, then runs the callback.
        /// </summary>
        public void TrackFiling(PrepType prepType)
        {
            FedPrepItem item = new FedPrepItem();
            item.PrepType = prepType;
            CommerceContext cc = GetGenericContextForCurrentTaxReturn();
            cc.Request = TransactionType.reporting;
            // The item is added to the item list the context already carries. The callback below
            // runs whether or not the send succeeded.
            cc.Items.Add(item);
            Send(EntitlementRequestURL(), cc, null);
            if (myTrackFilingHandler != null)
                myTrackFilingHandler(prepType);
        }

        public bool OfferReentitlement(CommerceContext context)
        {
            context.Request = TransactionType.history;
            context.RequestSubType = TransactionSubType.entitlement;
            EntitlementResponse response = Send(EntitlementRequestURL(), context, null);
            // Both conditions must hold: the reply is flagged as a re-entitlement and at least one
            // of its items is not Unpaid.
            return response.ReentitlementResponse && PaidCount(response.ResponseItems) > 0;
        }

        public IList<EntitlementItem> GetEntitlementsByMessageId(string messageId, string cookies)
        {
            CommerceContext cc = GetGenericContextForCurrentTaxReturn();
            cc.Request = TransactionType.history;
            cc.RequestSubType = TransactionSubType.paymenthistory;
            cc.PrimaryId = messageId;
            // The message id is sent as primary_id, posted to the order-history address together
            // with the caller's cookies.
            return Send(EntitlementOrderHistoryURL(), cc, cookies).ResponseItems;
        }

        #endregion

        #region Answers from the cache

        public bool IsEntitled(ICommerceItem item)
        {
            // Only Key values are compared, so the item matches any cached entry with the same
            // name and the same state or target-sku qualifier; other attributes are ignored.
            string key = Key(Attributes(item));
            foreach (Dictionary<string, string> entitlement in myEntitlements)
            {
                if (Key(entitlement) == key)
                    return true;
            }
            return false;
        }

        public bool IsStateEntitled(string formSetId)
        {
            // Compares formSetId with each cached state's StateId exactly and case-sensitively,
            // whereas Key lowercases its qualifier.
            return EntitledStatesList().Contains(formSetId);
        }

        /// <summary>
        /// A trial until the trial unlock has been paid.
        /// </summary>
        public bool IsTrial()
        {
            return !IsEntitled(new TrialItem());
        }

        public IList<string> EntitledStatesList()
        {
            List<string> states = new List<string>();
            foreach (Dictionary<string, string> entitlement in myEntitlements)
            {
                EntitlementItem item = ToItem(entitlement);
                if (item.State)
                    states.Add(item.StateId);
            }
            return states;
        }

        public int FedPrepEntitlements()
        {
            int count = 0;
            foreach (Dictionary<string, string> entitlement in myEntitlements)
            {
                EntitlementItem item = ToItem(entitlement);
                // Federal preparation entitlements of either kind are counted together.
                if (item.FedPrep || item.FedRTPrep)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Free states the service granted with the product, less those already taken.
        /// </summary>
        public int GetAvailableFreeStates()
        {
            int taken = 0;
            foreach (Dictionary<string, string> entitlement in myEntitlements)
            {
                EntitlementItem item = ToItem(entitlement);
                // Only states paid as Included use up the free allowance.
                if (item.State && item.PaymentMethod == PaymentMethod.Included)
                    taken++;
            }
            // Example: an allowance of 2 with one included state gives 1; with three included
            // states it gives 0 rather than -1.
            return Math.Max(0, myFreeStates - taken);
        }

        public void GrantFreeStateEntitlement(string formsetId)
        {
            // Returns without any action when the allowance is used up or the state is already
            // entitled.
            if (GetAvailableFreeStates() == 0 || IsStateEntitled(formsetId))
                return;
            EntitlementItem item = new EntitlementItem();
            item.Name = ProductType.tt_state.ToString();
            item.StateId = formsetId;
            // Marked Included so that it counts against the allowance: with one free state left,
            // the next call to GetAvailableFreeStates returns 0.
            item.PaymentMethod = PaymentMethod.Included;
            SetEntitlement(item);
        }

        /// <summary>
        /// Records the item in the cache, then runs the callback.
        /// </summary>
        public void SetEntitlement(EntitlementItem item)
        {
            XmlDocument xml = new XmlDocument();
            // The item's ToString output is parsed as XML, and each child of its root becomes an
            // attribute, giving the same shape as reply items.
            xml.LoadXml(item.ToString());
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (XmlNode value in xml.DocumentElement.ChildNodes)
                attributes[value.Name] = value.InnerText;
            Merge(myEntitlements, attributes);
            // Saves at once, since no Send follows to do it.
            PersistResponseData();
            if (mySetEntitlementHandler != null)
                mySetEntitlementHandler(item);
        }

        /// <summary>
        /// The cached price of the item (matched with its state or target sku, else by name alone);
        /// empty when unknown.
        /// </summary>
        public string GetSingleItemPrice(ICommerceItem item)
        {
            Dictionary<string, string> attributes = Attributes(item);
            string key = Key(attributes);
            string name = Value(attributes, "name");
            string price = string.Empty;
            foreach (Dictionary<string, string> entry in myPrices)
            {
                // An exact Key match returns at once. An entry keyed only by the product name is a
                // fallback, and the last such entry wins. Example: for a state item keyed
                // "tt_state/ny", a "tt_state/ny" entry beats a plain "tt_state" entry.
                if (Key(entry) == key)
                    return Value(entry, "price");
                if (Key(entry) == name)
                    price = Value(entry, "price");
            }
            return price;
        }

        /// <summary>
        /// The description shared by all items of the context; empty when they differ.
        /// </summary>
        public string GetSingleItemDescription(CommerceContext cc)
        {
            // Null means no item has been seen yet: descriptions "A","A" give "A", "A","B" give
            // empty, and no items give empty.
            string description = null;
            foreach (ICommerceItem item in cc.Items)
            {
                if (description != null && description != item.Description)
                    return string.Empty;
                description = item.Description;
            }
            return description ?? string.Empty;
        }

        #endregion

        #region Phone purchase

        /// <summary>
        /// Number to call for the context's first item, from the ReferenceStrings settings.
        /// </summary>
        string PayPhone(CommerceContext context)
        {
            // Only the first item is looked at. The default number applies when there are no items
            // or when that item's type is not one of the four listed.
            string key = EntitlementConst.PayPhoneDefault;
            if (context.Items.Count > 0)
            {
                switch (context.Items[0].GetProductType)
                {
                    case ProductType.tt_trial: key = EntitlementConst.PayPhoneTrialVersion; break;
                    case ProductType.tt_upgrade: key = EntitlementConst.PayPhoneProductUpgrade; break;
                    case ProductType.tt_audit_defense: key = EntitlementConst.PayPhoneAuditDefense; break;
                    case ProductType.tt_fed_prep: key = EntitlementConst.PayPhonePrep; break;
                }
            }
            // The number comes from Url.Config through Setting, so a missing entry gives an empty
            // number.
            return Setting(key);
        }

        public bool OfferPhonePurchase(CommerceContext context)
        {
            // A phone purchase is offered only when a number is configured for the context.
            return PayPhone(context).Length > 0;
        }

        public PhoneInfo StartPhoneSession(CommerceContext cc)
        {
            myPhoneSession = new PhoneInfo();
            myPhoneSession.PhoneNumber = PayPhone(cc);
            myPhoneSession.ProductDescription = GetSingleItemDescription(cc);
            myPhoneSession.SerialNumber = MachineId;
            if (cc.Items.Count > 0)
                myPhoneSession.Price = GetSingleItemPrice(cc.Items[0]);
            return myPhoneSession;
        }

        /// <summary>
        /// Sends the confirmation number given on the phone as a purchase; true only when the
        /// service answers entitled.
        /// </summary>
        public bool VerifyPhoneEntitlement(CommerceContext cc, string confirmationNumber)
        {
            if (myPhoneSession == null)
                return false;
            cc.Request = TransactionType.purchase;
            cc.RequestSubType = TransactionSubType.individual;
            cc.PrimaryId = confirmationNumber;
            // Sent as a purchase to the request address with the confirmation number as
            // primary_id. An unreachable service or a refused reply gives false.
            return Send(EntitlementRequestURL(), cc, null).Entitled;
        }

        public void EndPhoneSession()
        {
            myPhoneSession = null;
        }

        #endregion

        #region Cache and registry

        static string CacheFile
        {
            get
            {
                // The cache is kept per user under local application data, in a folder named after
                // this class's namespace.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    typeof(EntitlementService).Namespace), "Entitlement.dat");
            }
        }

        static byte[] Entropy
        {
            // Extra entropy for ProtectedData. The same bytes must be used to protect and to
            // unprotect, so changing the constant makes existing cache files unreadable.
            get { return Encoding.UTF8.GetBytes(EntitlementConst.EntitlementService); }
        }

        /// <summary>
        /// Loads the cache kept by earlier runs (protected for the current user).
        /// </summary>
        public void InitEntitlementService()
        {
            // State is reset first, so a missing or undecryptable cache leaves empty caches, an
            // Undefined edition and no free states.
            myPrices = new List<Dictionary<string, string>>();
            myEntitlements = new List<Dictionary<string, string>>();
            myPersistedEdition = VariantConst.EditionNames.Undefined;
            myFreeStates = 0;
            if (!File.Exists(CacheFile))
                return;
            XmlDocument xml = new XmlDocument();
            try
            {
                byte[] data = ProtectedData.Unprotect(File.ReadAllBytes(CacheFile), Entropy, DataProtectionScope.CurrentUser);
                xml.LoadXml(Encoding.UTF8.GetString(data));
            }
            catch (CryptographicException)
            {
                // A cache that cannot be unprotected for this user with this entropy is ignored,
                // and the reset defaults remain.
                return;
            }
            XmlElement root = xml.DocumentElement;
            // The edition is stored by enum name, as PersistResponseData writes it.
            myPersistedEdition = (VariantConst.EditionNames)Enum.Parse(typeof(VariantConst.EditionNames), root.GetAttribute("edition"));
            int.TryParse(root.GetAttribute("free_states"), out myFreeStates);
            // Reads back the Prices and Entitlements layout that PersistResponseData writes.
            ReadItems(root.SelectNodes("Prices/Item"), myPrices);
            ReadItems(root.SelectNodes("Entitlements/Item"), myEntitlements);
        }

        static void ReadItems(XmlNodeList nodes, List<Dictionary<string, string>> list)
        {
            foreach (XmlNode node in nodes)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                foreach (XmlNode value in node.ChildNodes)
                    attributes[value.Name] = value.InnerText;
                list.Add(attributes);
            }
        }

        public void PersistResponseData()
        {
            StringBuilder text = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(text);
            writer.WriteStartElement("Entitlement");
            writer.WriteAttributeString("edition", myPersistedEdition.ToString());
            writer.WriteAttributeString("free_states", myFreeStates.ToString());
            WriteItems(writer, "Prices", myPrices);
            WriteItems(writer, "Entitlements", myEntitlements);
            writer.WriteEndElement();
            writer.Close();
            // Creates the folder on first use. The whole file is rewritten each time, protected
            // for the current user.
            Directory.CreateDirectory(Path.GetDirectoryName(CacheFile));
            File.WriteAllBytes(CacheFile, ProtectedData.Protect(Encoding.UTF8.GetBytes(text.ToString()), Entropy, DataProtectionScope.CurrentUser));
        }

        static void WriteItems(XmlWriter writer, string name, List<Dictionary<string, string>> list)
        {
            writer.WriteStartElement(name);
            foreach (Dictionary<string, string> attributes in list)
            {
                writer.WriteStartElement("Item");
                foreach (KeyValuePair<string, string> entry in attributes)
                    writer.WriteElementString(entry.Key, entry.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The machine id is generated once and kept in the registry.
        /// </summary>
        public void SetMachineId()
        {
            // The id is kept under the same registry key as the priority code, so an existing id
            // is reused on later runs.
            myMachineId = ReadRegistry(EntitlementConst.GeneratedGuid);
            if (myMachineId.Length == 0)
            {
                myMachineId = System.Guid.NewGuid().ToString();
                // CreateSubKey opens the key, or creates it when it does not exist yet.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EntitlementConst.PriorityCodePath))
                    key.SetValue(EntitlementConst.GeneratedGuid, myMachineId);
            }
        }

        static string ReadRegistry(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EntitlementConst.PriorityCodePath))
            {
                // A missing key or a missing value gives an empty string.
                object value = key == null ? null : key.GetValue(name);
                return value == null ? string.Empty : value.ToString();
            }
        }

        #endregion

        #region Items

        /// <summary>
        /// The item's request entries, led by its product name.
        /// </summary>
        static Dictionary<string, string> Attributes(ICommerceItem item)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            // The name is set first, so an item entry also called "name" would replace it. Null
            // values become empty strings through Convert.ToString.
            attributes["name"] = item.GetProductType.ToString();
            IDictionaryEnumerator entries = item.GetDictionaryEnumerator;
            while (entries.MoveNext())
                attributes[entries.Key.ToString()] = Convert.ToString(entries.Value);
            return attributes;
        }

        static string Value(Dictionary<string, string> attributes, string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : string.Empty;
        }

        /// <summary>
        /// Product name, qualified by state or target sku where the item has one.
        /// </summary>
        static string Key(Dictionary<string, string> attributes)
        {
            string qualifier = Value(attributes, "state");
            if (qualifier.Length == 0)
                qualifier = Value(attributes, "target_sku");
            string name = Value(attributes, "name");
            // State takes precedence over target_sku. Example: "tt_state" with state "NY" gives
            // "tt_state/ny"; "tt_upgrade" with target_sku "Premier" gives "tt_upgrade/premier"; an
            // item with neither gives its name alone.
            return qualifier.Length == 0 ? name : name + "/" + qualifier.ToLower();
        }

        static void Merge(List<Dictionary<string, string>> list, Dictionary<string, string> attributes)
        {
            // Removes every entry with the same Key and then appends the new one, so the list
            // holds one entry per key with the newest last.
            list.RemoveAll(entry => Key(entry) == Key(attributes));
            list.Add(attributes);
        }

        static EntitlementItem ToItem(Dictionary<string, string> attributes)
        {
            EntitlementItem item = new EntitlementItem();
            foreach (KeyValuePair<string, string> entry in attributes)
                item.AddAttribute(entry.Key, entry.Value);
            return item;
        }

        static int PaidCount(IList<EntitlementItem> items)
        {
            int count = 0;
            foreach (EntitlementItem item in items)
            {
                // Counts the items whose payment method is anything other than Unpaid.
                if (item.PaymentMethod != PaymentMethod.Unpaid)
                    count++;
            }
            return count;
        }

        #endregion

        #region Callbacks

        public void RegisterPurchaseHandler(PurchaseDialogHandler callback)
        {
            // Each Register method replaces any callback registered before it.
            myPurchaseHandler = callback;
        }

        public void RegisterPriceHandler(PriceHandler callback)
        {
            myPriceHandler = callback;
        }

        public void RegisterAllPricesHandler(AllPricesHandler callback)
        {
            myAllPricesHandler = callback;
        }

        public void RegisterEntitlementHandler(EntitlementHandler callback)
        {
            myEntitlementHandler = callback;
        }

        public void RegisterSetEntitlementHandler(SetEntitlementHandler callback)
        {
            mySetEntitlementHandler = callback;
        }

        public void RegisterTrackFilingHandler(TrackFilingHandler callback)
        {
            myTrackFilingHandler = callback;
        }

        public void RegisterTaxReturnProjectCreatedHandler(TaxReturnProjectCreatedHandler callback)
        {
            myTaxReturnProjectCreatedHandler = callback;
        }

        public void RegisterInvokeSaveEntitlementsDialogHandler(InvokeSaveEntitlementsDialogHandler callback)
        {
            myInvokeSaveEntitlementsDialogHandler = callback;
        }

        public void RegisterPurchaseStatesHandler(PurchaseStatesHandler callback)
        {
            myPurchaseStatesHandler = callback;
        }

        public void RegisterGetAvailableFreeStatesHandler(GetAvailableFreeStatesHandler callback)
        {
            myGetAvailableFreeStatesHandler = callback;
        }

        public void RegisterIsStateEntitledHandler(IsStateEntitledHandler callback)
        {
            myIsStateEntitledHandler = callback;
        }

        #endregion
    }
}
