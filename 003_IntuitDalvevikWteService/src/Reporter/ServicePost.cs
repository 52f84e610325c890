/*
 * Posts XML to a web service whose address is looked up by key in the product URL configuration.
 * Send posts synchronously and returns the reply body. A missing address, a network error or an
 * error status all surface as exceptions for the caller to catch. SendLater runs Send on a thread
 * pool thread and only logs failures, so its callers learn nothing of the outcome.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Posts an XML document to the web service whose address the url configuration holds under
    /// the given key, and returns the reply's text.
    /// </summary>
    internal static class ServicePost
    {
        internal static string Send(string urlKey, string xml)
        {
            string url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, urlKey, null);
            if (string.IsNullOrEmpty(url))
            {
                // Throwing instead of returning lets the callers' existing catch blocks treat a
                // missing address like any other failed send.
                throw new InvalidOperationException("No address is configured for " + urlKey);
            }
            // The text is encoded before ContentLength is set, so the length counts bytes, not
            // characters. For example, "é" is one character but two UTF-8 bytes.
            byte[] body = Encoding.UTF8.GetBytes(xml);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // The 15000 ms limit applies to getting the request stream and to getting the
            // response.
            request.Timeout = 15000;
            request.ContentLength = body.Length;
            // The request stream is written and closed before GetResponse is called, because the
            // body must be complete before the reply is requested.
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // GetResponse throws WebException for error status codes, so a rejected post reaches
            // the caller as an exception rather than as reply text.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Sends without waiting; a failure is only logged.
        /// </summary>
        internal static void SendLater(string urlKey, string xml)
        {
            // Exceptions are caught inside the work item because an unhandled exception on a
            // thread pool thread ends the process.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Send(urlKey, xml);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Sending to " + urlKey + " failed: " + ex.Message);
                }
            });
        }
    }
}
