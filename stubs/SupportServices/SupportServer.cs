// Stand-in for the web services behind help pages, the live community site, registration,
// feedback, metrics and problem reports. A loopback HTTP listener: GET pages are plain HTML naming
// what was asked for (…/community/pulse answers "OK" while running); every POST body is saved as
// <outbox>/<first path segment>/<time>-<n>.xml and answered <Result status="OK"/>.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace SupportServices
{
    public class SupportServer : IDisposable
    {
        private readonly HttpListener myListener = new HttpListener();
        private readonly string myOutbox;
        private int myCount;

        /// <param name="prefix">e.g. http://127.0.0.1:8712/</param>
        public SupportServer(string prefix, string outbox)
        {
            myListener.Prefixes.Add(prefix);
            myOutbox = outbox;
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

        private void Serve()
        {
            while (myListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = myListener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            string kind = path.Split('/')[0];
            string reply;
            if (context.Request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string folder = Path.Combine(myOutbox, kind.Length == 0 ? "root" : kind);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref myCount) + ".xml"), body);
                Console.WriteLine("POST /" + path + " saved");
                reply = "<Result status=\"OK\"/>";
                context.Response.ContentType = "text/xml";
            }
            else if (path == "community/pulse")
            {
                reply = "OK";
            }
            else
            {
                reply = "<html><body><h1>" + WebUtility.HtmlEncode(path) + "</h1><p>" + WebUtility.HtmlEncode(context.Request.Url.Query) + "</p></body></html>";
                context.Response.ContentType = "text/html";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
