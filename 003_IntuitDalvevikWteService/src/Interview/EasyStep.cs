using System;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Class to stream the Instances changed event
    /// Added for Rapid Test and Plug / Play
    /// </summary>
    public class InterviewControlsEventArgs : EventArgs
    {
        ///<summary>
        ///Gets and sets Interview Screens. 
        ///</summary>
        public Screens.Screens InterviewScreens { get; set; }
    }
}

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// user control with the easy step results.
    /// </summary>
    public class EasyStepUserControl : UserControl
    {
        /// <summary>
        /// Gets and Sets Easy Step Results
        /// </summary>
        public IEasyStepResults EasyStepResults { get; set; }
    }
}
