using System;


namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Contains events related to displaying the interview view.
    /// </summary>
    public class ScrollViewEventArgs : System.EventArgs
    {
        /// <summary>
        /// These are plain settable values with no range checks. Negative or zero sizes are passed
        /// on as given.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// When this is true, the request asks for the scroll position to be reset rather than only
        /// moved.
        /// </summary>
        public bool ResetScrollPosition { get; set; }
    }
}
