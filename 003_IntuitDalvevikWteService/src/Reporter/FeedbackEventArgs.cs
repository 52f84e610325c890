/*
 * Event data for a feedback request: the place it started from, which is fixed at construction,
 * and optional help details held in a nested HelpContextInfo.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    public class FeedbackEventArgs : EventArgs
    {
        #region constructors
        /// <summary>
        /// This is the only constructor, so StartContext always equals the value passed here, and
        /// the Help initializer is always overwritten.
        /// </summary>
        public FeedbackEventArgs(FeedbackStartContext context)
        {
            myStartContext = context;
        }
        #endregion

        #region public properties
        public enum FeedbackStartContext
        {
            Help,
            NavBar,
            GuideMe,
            SearchResults
        }
        private FeedbackStartContext myStartContext = FeedbackStartContext.Help;
        public FeedbackStartContext StartContext
        {
            get { return myStartContext; }
        }

        /// <summary>
        /// Null unless a caller attaches help details.
        /// </summary>
        private HelpContextInfo myHelpContext = null;
        public HelpContextInfo HelpContext
        {
            get { return myHelpContext; }
            set { myHelpContext = value; }
        }

        public class HelpContextInfo
        {
            #region public properties
            /// <summary>
            /// All three strings start empty rather than null, so readers need not check for null
            /// unless null is assigned.
            /// </summary>
            private string myHelpScreenId = string.Empty;
            public string HelpScreenId
            {
                get { return myHelpScreenId; }
                set { myHelpScreenId = value; }
            }

            private string myScreenType = string.Empty;
            public string ScreenType
            {
                get { return myScreenType; }
                set { myScreenType = value; }
            }

            private string myHelpSearchString = string.Empty;
            public string HelpSearchString
            {
                get { return myHelpSearchString; }
                set { myHelpSearchString = value; }
            }
            #endregion
        }
        #endregion
    }
}
