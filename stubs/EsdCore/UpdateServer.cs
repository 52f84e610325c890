// Stand-in for the update server and the metrics server: an HTTP listener on loopback (a free port)
// that serves the files of a folder (the catalog, catalog.xml, and the package files) and keeps each
// body posted to it (metrics events) as a file in its received folder (default: the folder's
// "Received" subfolder).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    public sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private int mReceived;

        public UpdateServer(string folder)
        {
            Folder = folder;
            ReceivedFolder = Path.Combine(folder, "Received");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            mListener.Prefixes.Add(Address);
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Folder { get; private set; }
        public string Address { get; private set; }

        public string ReceivedFolder { get; set; }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                {
                    if (context.Request.HttpMethod == "POST")
                    {
                        Directory.CreateDirectory(ReceivedFolder);
                        string name = Interlocked.Increment(ref mReceived).ToString("D4", CultureInfo.InvariantCulture) + ".xml";
                        using (Stream file = File.Create(Path.Combine(ReceivedFolder, name))) context.Request.InputStream.CopyTo(file);
                        continue;
                    }
                    string path = Path.Combine(Folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                    if (!File.Exists(path))
                    {
                        response.StatusCode = (int)HttpStatusCode.NotFound;
                        continue;
                    }
                    byte[] content = File.ReadAllBytes(path);
                    response.ContentLength64 = content.Length;
                    response.OutputStream.Write(content, 0, content.Length);
                }
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
