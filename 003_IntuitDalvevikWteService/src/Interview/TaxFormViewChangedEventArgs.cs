using System;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Class to describe tax form view state changes
    /// </summary>
    public class TaxFormViewChangedEventArgs : EventArgs
    {
        #region Enum

        /// <summary>
        /// Tax form view state constants
        /// </summary>
        public enum TaxFormViewState
        {
            /// <summary>
            /// Display form button
            /// </summary>
            DisplayFormButton,

            /// <summary>
            /// Display form
            /// </summary>
            DisplayForm,

            /// <summary>
            /// Form prohibited
            /// </summary>
            FormProhibited,

            /// <summary>
            /// Create form
            /// </summary>
            CreateForm,

            /// <summary>
            /// Destroy form
            /// </summary>
            DestroyForm,

            /// <summary>
            /// Form Split view mode
            /// </summary>
            FormSplitViewMode,

            /// <summary>
            /// Close split view mode
            /// </summary>
            EndFormSplitViewMode
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Defaults to DisplayFormButton, the first enum member, until a caller sets a state.
        /// </summary>
        private TaxFormViewState myViewState;

        #endregion

        #region Properties

        /// <summary>
        /// Tax form view state
        /// </summary>
        public TaxFormViewState ViewState
        {
            get
            {
                return myViewState;
            }
            set
            {
                myViewState = value;
            }
        }
        #endregion
    }
}
