// Stand-in for the outside framework's setting evaluator (…Dalvevik.Map.Config): values such as
// URLKey that the program sets for the configuration to read.
using System;

namespace Intuit.Dalvevik.Map.Config
{
    public static class EvaluatingStrategy
    {
        /// <summary>
        /// Sets the variable in this process's environment; configuration values name it as
        /// %URLKey% and the like.
        /// </summary>
        public static void SetEnvVariable(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
        }
    }
}
