using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Class to stream the Heading changed event
    /// Added for Rapid Test and Plug / Play
    /// </summary>
    public class HeadingChangedEventArgs:EventArgs
    {
        

        #region Private Field
        /// <summary>
        /// Title and visibility are independent; a null title with Visible true is not rejected
        /// here.
        /// </summary>
        private string myTitle;
        private bool myVisible;
        #endregion

        public string Title
        {
            get
            {
                return myTitle;
            }
            set
            {
                myTitle = value;
            }
        }

        public bool Visible
        {
            get
            {
                return myVisible;
            }
            set
            {
                myVisible = value;
            }
        }
    }
}
