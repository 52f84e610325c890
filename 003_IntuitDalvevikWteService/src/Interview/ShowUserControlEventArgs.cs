using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// EventArguments for the ShowUserControl Message
    /// </summary>
    public class ShowUserControlEventArgs : EventArgs
    {
        /// <summary>
        /// Control to be displayed(optional)
        /// </summary>
        public UserControl InterviewUserControl
        {
            get;
            set;
        }

        /// <summary>
        /// Control Name to be displayed
        /// </summary>
        public string AssemblyName
        {
            get;
            set;
        }

        public string ControlName
        {
            get;
            set;
        }
    }
}
