using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains the switch active mode event argument properties.
    /// </summary>
    public class SwitchActiveModeEventArgs : EventArgs
    {
        #region Public

        /// <summary>
        /// This method initializes the SwitchActiveModeEventArgs class.
        /// </summary>
        /// <param name="newMode">new InterviewMode to be switched to.</param>
        public SwitchActiveModeEventArgs(Mode newMode)
        {
            this.myNewMode = newMode;

            // Defaulting to Normal gives the same value as leaving the auto-property unset,
            // because Normal is 0. Setting it here makes the default explicit.
            this.InterviewTaxReturnMode = TaxReturnMode.Normal;
        }

        /// <summary>
        /// This method initializes the SwitchActiveModeEventArgs class.
        /// </summary>
        /// <param name="newMode">new InterviewMode to be switched to.</param>
        /// <param name="startupInterviewMode">tax return mode the interview starts in.</param>
        public SwitchActiveModeEventArgs(Mode newMode,TaxReturnMode startupInterviewMode)
        {
            // Both the view mode and the starting tax return mode are taken as given, with no
            // range check.
            this.myNewMode = newMode;
            this.InterviewTaxReturnMode = startupInterviewMode;
        }

        #endregion

        #region Properties
        /// <summary>
        /// This is a property to get New InterviewMode.
        /// Returns the new interview mode.
        /// </summary>
        public Mode NewMode
        {
            // NewMode is read-only and fixed at construction. InterviewTaxReturnMode, by contrast,
            // can still be changed by a handler.
            get { return this.myNewMode; }
        }

        /// <summary>
        /// Gets or sets the tax return mode of the interview.
        /// </summary>
        public TaxReturnMode InterviewTaxReturnMode
        {
            // This is an auto-property. Whatever a handler assigns is seen by every later handler
            // that receives the same args instance.
            get;
            set;
        }
        #endregion

        #region Enumuration
        /// <summary>
        /// This is an Enum holds the interview mode.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// This contain the value for Form View.
            /// </summary>
            Forms = 0,
            /// <summary>
            /// This contain the value for Interview View.
            /// </summary>
            Interview = 1,
            /// <summary>
            /// This contain the value for Split View.
            /// </summary>
            Split = 2,
            /// <summary>
            /// This Contain the value for Tax Return Management View
            /// </summary>
            TRM = 3,
            /// <summary>
            /// The return was closed; no view is active
            /// </summary>
            Closed = 4
        }
        #endregion

        #region Private
        
        /// <summary>
        /// This contain a new interview mode.
        /// </summary>
        private Mode myNewMode;
        #endregion
    }
}
