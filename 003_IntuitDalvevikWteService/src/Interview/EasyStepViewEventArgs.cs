using System;


namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Contains events related to EasyStep view.
    /// </summary>
    public class EasyStepViewEventArgs : System.EventArgs
    {
        /// <summary>
        /// This may be null. Nothing here checks the path.
        /// </summary>
        public string ViewFile { get; set; }
    }
}
