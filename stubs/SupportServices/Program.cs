// Stand-in for the support web services: starts SupportServer until Enter is pressed.
using System;

namespace SupportServices
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [prefix (default http://127.0.0.1:8712/)] [outbox folder (default ./outbox)].
        /// </summary>
        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8712/";
            string outbox = args.Length > 1 ? args[1] : "outbox";
            using (SupportServer server = new SupportServer(prefix, outbox))
            {
                server.Start();
                Console.WriteLine("Support services stand-in listening on " + prefix + ", outbox " + System.IO.Path.GetFullPath(outbox) + " (Enter stops it)");
                if (Console.ReadLine() == null)
                {
                    // No console to read (started in the background): run until the process is stopped.
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
