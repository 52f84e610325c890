using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Class for live community status event arguments.
    /// </summary>
    public class LiveCommunityStatusEventArgs : EventArgs
    {
        #region Private Variables
        /// <summary>
        /// Contains true if the live community can be opened.
        /// </summary>
        private bool allowOpen;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether allow open.
        /// </summary>
        /// <value>true if the live community can be opened; otherwise, false.</value>
        public bool AllowOpen
        {
            get { return allowOpen; }
            // No check is made, so a handler can change the answer after the args are created.
            set { allowOpen = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LiveCommunityStatusEventArgs class.
        /// </summary>
        public LiveCommunityStatusEventArgs(bool canOpen)
        {
            // The flag is set only here and through the AllowOpen setter. The value passed in is
            // what a handler reads back as AllowOpen.
            this.allowOpen = canOpen;
        }
        #endregion
    }
}
