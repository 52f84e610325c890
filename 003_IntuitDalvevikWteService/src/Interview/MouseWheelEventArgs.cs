using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// event arguments for the model changed message
    /// </summary>
    public class MouseWheelEventArgs : EventArgs
    {
        /// <summary>
        /// wheel information
        /// </summary>
        public int WheelDirection
        {
            get;
            set;
        }
    }
}
