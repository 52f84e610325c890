// Stand-in for the commerce (billing) web service that the entitlement service posts its price,
// purchase and history requests to. It listens on a loopback address and computes each reply from
// the request: prices come from a small price list, and every item answers unpaid. Only a caller
// in the same process (a test) can mark an item paid through SetPaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace CommerceStandIn
{
    public class CommerceServer : IDisposable
    {
        const string Ttin = "urn:commerce:ttin";

        /// <summary>Price list: product name, or name/target sku, to price.</summary>
        static readonly Dictionary<string, string> PriceList = new Dictionary<string, string>
        {
            { "tt_trial", "29.95" },
            { "tt_upgrade", "19.95" },
            { "tt_upgrade/deluxe", "29.95" },
            { "tt_upgrade/premier", "49.95" },
            { "tt_state", "39.95" },
            { "tt_state_efile", "19.95" },
            { "tt_fed_efile", "0.00" },
            { "tt_fed_prep", "19.95" },
            { "tt_audit_defense", "29.99" },
            { "tt_pro_review", "39.99" },
            { "tt_refund_transfer", "29.95" },
        };

        readonly HttpListener myListener = new HttpListener();
        readonly HashSet<string> myPaid = new HashSet<string>();
        int myOrder;

        public CommerceServer(string prefix)
        {
            myListener.Prefixes.Add(prefix);
        }

        /// <summary>Marks an item paid from now on; qualifier is the state or target sku.</summary>
        public void SetPaid(string name, string qualifier = "")
        {
            lock (myPaid) myPaid.Add(Key(name, qualifier));
        }

        public void Start()
        {
            myListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            myListener.Close();
        }

        void Serve()
        {
            while (myListener.IsListening)
            {
                HttpListenerContext http;
                try { http = myListener.GetContext(); }
                catch (Exception) { return; }
                byte[] reply;
                try
                {
                    XmlDocument request = new XmlDocument();
                    request.Load(http.Request.InputStream);
                    reply = Encoding.UTF8.GetBytes(Answer(request.DocumentElement));
                    http.Response.ContentType = "text/xml; charset=utf-8";
                }
                catch (XmlException ex)
                {
                    http.Response.StatusCode = 400;
                    reply = Encoding.UTF8.GetBytes(ex.Message);
                }
                http.Response.OutputStream.Write(reply, 0, reply.Length);
                http.Response.Close();
            }
        }

        static string Key(string name, string qualifier)
        {
            return string.IsNullOrEmpty(qualifier) ? name : name + "/" + qualifier.ToLower();
        }

        static string Field(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? string.Empty : child.InnerText;
        }

        string Answer(XmlElement request)
        {
            string type = Field(request, "request");
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
            foreach (XmlNode node in request.SelectNodes("Item"))
            {
                Dictionary<string, string> item = new Dictionary<string, string>();
                foreach (XmlNode field in node.ChildNodes)
                    item[field.Name] = field.InnerText;
                items.Add(item);
            }
            if (type == "price" && Field(request, "request_subtype") == "all")
            {
                items.Clear();
                foreach (string key in PriceList.Keys)
                {
                    string[] parts = key.Split('/');
                    Dictionary<string, string> item = new Dictionary<string, string> { { "name", parts[0] } };
                    if (parts.Length > 1)
                        item["target_sku"] = parts[1];
                    items.Add(item);
                }
            }
            else if (type == "history")
            {
                items.Clear();
                lock (myPaid)
                {
                    foreach (string key in myPaid)
                    {
                        string[] parts = key.Split('/');
                        Dictionary<string, string> item = new Dictionary<string, string> { { "name", parts[0] } };
                        if (parts.Length > 1)
                            item[parts[0].StartsWith("tt_state") ? "state" : "target_sku"] = parts[1];
                        items.Add(item);
                    }
                }
            }

            StringBuilder text = new StringBuilder();
            XmlWriter w = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true });
            w.WriteStartElement("ttin", "Response", Ttin);
            w.WriteStartElement("ttin", "ControlArea", Ttin);
            w.WriteElementString("ttin", "TransactionId", Ttin, Field(request, "transaction_id"));
            w.WriteElementString("ttin", "Type", Ttin, type);
            w.WriteEndElement();

            bool entitled = type != "price" && items.Count > 0;
            w.WriteStartElement("ttin", "Items", Ttin);
            foreach (Dictionary<string, string> item in items)
            {
                string name = item.ContainsKey("name") ? item["name"] : string.Empty;
                string qualifier = item.ContainsKey("state") ? item["state"]
                    : item.ContainsKey("target_sku") ? item["target_sku"] : string.Empty;
                string price;
                if (!PriceList.TryGetValue(Key(name, qualifier), out price) && !PriceList.TryGetValue(name, out price))
                    price = string.Empty;
                bool paid;
                lock (myPaid) paid = type != "price" && myPaid.Contains(Key(name, qualifier));
                entitled &= paid;

                w.WriteStartElement("Item");
                foreach (KeyValuePair<string, string> field in item)
                    w.WriteElementString(field.Key, field.Value);
                w.WriteElementString("price", price);
                w.WriteElementString("price_paid", paid ? price : "0.00");
                w.WriteElementString("payment_method", paid ? "CreditCard" : "Unpaid");
                if (paid)
                    w.WriteElementString("orderid", "SO" + Interlocked.Increment(ref myOrder));
                w.WriteEndElement();
            }
            w.WriteEndElement();

            w.WriteStartElement("ttin", "Header", Ttin);
            w.WriteElementString("ttin", "Entitled", Ttin, entitled ? "true" : "false");
            w.WriteElementString("ttin", "FedFormsetId", Ttin, Field(request, "primary_formset_id"));
            w.WriteElementString("ttin", "FreeStates", Ttin, "0");
            w.WriteEndElement();
            w.WriteEndElement();
            w.Flush();
            w.Close();
            return text.ToString();
        }
    }
}
