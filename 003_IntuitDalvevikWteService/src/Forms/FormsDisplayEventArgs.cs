using System;


namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Argument class to display forms views
    /// </summary>
    public class FormsDisplayEventArgs : System.EventArgs
    {

        #region Members

        /// <summary>
        /// Gets or sets FormTemplateAddress
        /// </summary>
        public string FormTemplateAddress
        {
            // Every member here is an unchecked auto-property. Strings default to null, ints to 0,
            // and the flag to false.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets FormCopyAddress
        /// </summary>
        public string FormCopyAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets FieldIndex
        /// </summary>
        public int FieldIndex
        {
            // A FieldIndex and ElementIndex of 0 cannot be told apart from unset values.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ElementIndex
        /// </summary>
        public int ElementIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets DynamicLinkFormTemplateAddress
        /// </summary>
        public string DynamicLinkFormTemplateAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets DisplayName
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ShowAsPopup
        /// </summary>
        public bool ShowAsPopup
        {
            // This defaults to false, so the form is not shown as a popup unless it is set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets QuickZoomObject
        /// </summary>
        public QuickZoomAttributes QuickZoomObject
        {
            // This may be null when no QuickZoom context applies.
            get;
            set;
        }
        #endregion
    }
}
