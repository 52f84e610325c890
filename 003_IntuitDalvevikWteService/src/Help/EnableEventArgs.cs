using System;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// receiver of RequestEnableStateMessage will set Enabled to true or false
    /// </summary>
    public class EnableEventArgs : EventArgs
    {
        private bool myEnabled;

        public bool Enabled
        {
            get { return myEnabled; }
            set { myEnabled = value;}
        }
    }
}
