using System.Collections.Generic;
using TaxEngine;

namespace SoldaRix
{
    public partial class FABTestInfoProcessor
    {
        /// <summary>
        /// Hands the test assignments to the engine; persist also keeps them in the open return.
        /// </summary>
        public virtual void SetABTestInfo(Dictionary<string, string> abInfo, bool persist)
        {
            EngineApp engine = EngineApp.Current;
            foreach (KeyValuePair<string, string> test in abInfo)
            {
                engine.ABTestInfo[test.Key] = test.Value;
                if (persist && engine.ActiveReturn != null)
                {
                    engine.ActiveReturn.Properties["ABTest." + test.Key] = test.Value;
                }
            }
        }
    }
}
