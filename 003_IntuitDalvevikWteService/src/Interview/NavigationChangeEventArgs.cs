using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Event args when running in Interview mode
    /// </summary>
    public class NavigationChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to true, but the only constructor always overwrites it, so the default shows
        /// only if the field is read before the constructor body runs.
        /// </summary>
        private bool isInterview = true;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isInterview">True if running in Interview mode</param>
        public NavigationChangeEventArgs(bool isInterview)
        {
            // EZStepChangeEventArgs passes false here, which is how the EZ-mode subclass marks
            // itself as not Interview mode.
            IsInterview = isInterview;
        }

        /// <summary>
        /// True if running in Interview mode
        /// </summary>
        public bool IsInterview
        {
            get { return isInterview; }
            set { isInterview = value; }
        }

        /// <summary>
        /// The title of the current dialog/help window  
        /// </summary>
        public string Title { get; set;}

        /// <summary>
        /// The list of DialogIds/HelpIds in pipe delimited format for Live Community to determine article menu
        /// </summary>
        public string LiveCommunityTags { get; set;}
    }
}
