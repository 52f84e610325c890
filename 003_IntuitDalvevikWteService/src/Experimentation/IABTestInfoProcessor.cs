using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    /// <summary>
    /// Takes the A/B test assignments (test name to variant) for the engine.
    /// </summary>
    public interface IABTestInfoProcessor
    {
        void SetABTestInfo(Dictionary<string, string> abInfo);
    }
}
