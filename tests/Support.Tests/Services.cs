using System;
using System.IO;
using System.Linq;
using System.Threading;
using SupportServices;
using Xunit;

namespace Support.Tests
{
    /// <summary>
    /// The support services stand-in on the port the shipped Url.Config names, with a fresh outbox.
    /// </summary>
    public sealed class Services : IDisposable
    {
        public const string Prefix = "http://127.0.0.1:8712/";
        private SupportServer myServer;

        public Services()
        {
            Outbox = Path.Combine(Path.GetTempPath(), "support-tests-" + Guid.NewGuid().ToString("N"));
            Start();
        }

        public string Outbox { get; private set; }

        public void Start()
        {
            myServer = new SupportServer(Prefix, Outbox);
            myServer.Start();
        }

        public void Stop()
        {
            myServer.Dispose();
        }

        /// <summary>
        /// Waits (up to tenths / 10 s) for a posted document of the kind whose text contains the fragment.
        /// </summary>
        public string WaitFor(string kind, string fragment, int tenths = 100)
        {
            string folder = Path.Combine(Outbox, kind);
            for (int i = 0; i < tenths; i++)
            {
                if (Directory.Exists(folder))
                {
                    string found = Directory.GetFiles(folder).Select(File.ReadAllText).FirstOrDefault(t => t.Contains(fragment));
                    if (found != null)
                    {
                        return found;
                    }
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            Stop();
        }
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<Services>
    {
    }
}
