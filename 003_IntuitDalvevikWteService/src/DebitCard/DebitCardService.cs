using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace Intuit.Dalvevik.Wte.Service.DebitCard
{
    /// <summary>
    /// The prepaid debit card service: each call is a request to the debit card web service (the
    /// Url.Config entry "DebitCardURL"); Results holds the reply, or why there was none.
    /// </summary>
    public class DebitCardService : IDebitCardService
    {
        private const string UrlKey = "DebitCardURL";
        private static readonly DebitCardService myInstance = new DebitCardService();

        private DebitCardService()
        {
            Results = string.Empty;
            TransactionID = string.Empty;
        }

        public static DebitCardService Instance
        {
            get { return myInstance; }
        }

        public string Results { get; private set; }

        public string TransactionID { get; private set; }

        public bool Started { get; private set; }

        public void Start()
        {
            Started = true;
        }

        public void PingCheck()
        {
            Send("Ping", null, null, new List<string>());
        }

        /// <summary>True when the service approved the new card.</summary>
        public bool PrepaidCardNewCardSetup(IList<string> keyValueList)
        {
            return Send("NewCardSetup", null, null, keyValueList);
        }

        public void PrepaidCardNewCardSetup_Test(string transactionId, IList<string> keyValueList)
        {
            Send("NewCardSetup", transactionId, null, keyValueList);
        }

        public void PrepaidCardVoidSalesTransaction_Test(string OriginalTransactionID, IList<string> keyValueList)
        {
            Send("VoidSale", null, OriginalTransactionID, keyValueList);
        }

        /// <summary>
        /// Posts the request (its entries are the "key=value" strings given) and keeps the reply's
        /// transaction id; true when the reply's Result is Approved.
        /// </summary>
        private bool Send(string type, string transactionId, string originalTransactionId, IList<string> keyValueList)
        {
            XElement request = new XElement("DebitCardRequest", new XAttribute("Type", type),
                new XAttribute("TransactionId", transactionId ?? Guid.NewGuid().ToString()),
                keyValueList.Select(entry => new XElement("Entry", entry)));
            if (originalTransactionId != null)
            {
                request.Add(new XAttribute("OriginalTransactionId", originalTransactionId));
            }
            try
            {
                Results = ServicePost.Send(UrlKey, request.ToString());
                XElement reply = XElement.Parse(Results);
                TransactionID = (string)reply.Attribute("TransactionId") ?? string.Empty;
                return (string)reply.Attribute("Result") == "Approved";
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Debit card " + type + " failed: " + e.Message);
                Results = e.Message;
                TransactionID = string.Empty;
                return false;
            }
        }
    }
}
