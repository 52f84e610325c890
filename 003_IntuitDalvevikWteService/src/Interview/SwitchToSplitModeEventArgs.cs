using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// event arguments for the switching to split mode message
    /// </summary>
    public class SwitchToSplitModeEventArgs : EventArgs
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SwitchToSplitModeEventArgs(bool automaticMode)
        {
            AutomaticMode = automaticMode;
        }

        /// <summary>
        /// true if automatic mode
        /// </summary>
        public bool AutomaticMode
        {
            get;
            set;
        }
    }
}
