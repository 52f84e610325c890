// Stand-in for the outside framework's configuration error (…Dalvevik.Map.Base.Config): a
// configuration file or value that cannot be read.
using System;

namespace Intuit.Dalvevik.Map.Base.Config
{
    public class ConfigInvalidException : Exception
    {
        public ConfigInvalidException(string message) : base(message) { }
        public ConfigInvalidException(string message, Exception inner) : base(message, inner) { }
    }
}
