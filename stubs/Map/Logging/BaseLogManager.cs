// Stand-in for the outside framework's log context (…Dalvevik.Map.Logging.BaseLogManager): named
// values written in the first line of each log.
using System.Collections.Generic;
using System.Linq;

namespace Intuit.Dalvevik.Map.Logging
{
    public static class BaseLogManager
    {
        private static readonly Dictionary<string, string> ourContext = new Dictionary<string, string>();

        public static void PutContext(string key, string value)
        {
            lock (ourContext)
            {
                ourContext[key] = value;
            }
        }

        internal static string ContextText()
        {
            lock (ourContext)
            {
                return string.Join(" ", ourContext.Select(p => p.Key + "=" + p.Value).ToArray());
            }
        }
    }
}
