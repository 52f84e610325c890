// Stand-in for the commerce (billing) web service: starts CommerceServer on the address given as
// the first argument (default: a loopback address) until Enter is pressed.
using System;

namespace CommerceStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8711/commerce/";
            using (CommerceServer server = new CommerceServer(prefix))
            {
                server.Start();
                Console.WriteLine("Commerce stand-in listening on " + prefix + " (Enter stops it)");
                Console.ReadLine();
            }
        }
    }
}
