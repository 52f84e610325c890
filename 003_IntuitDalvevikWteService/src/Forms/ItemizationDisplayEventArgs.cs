using System;


namespace Intuit.Dalvevik.Wte.Service.Forms
{
	/// <summary>
	/// Argument class to display itemization views
    /// This class is being used for formtemplate, formcopy and popup itemization re-architecture (2005+)
	/// </summary>
	public class ItemizationDisplayEventArgs:System.EventArgs
    {
        /// <summary>
        /// Form Copy Copy address
        /// </summary>
        private string myFormAddress;

        /// <summary>
        /// Field Index
        /// </summary>
        private int myFieldIndex;

        /// <summary>
        /// Element index
        /// </summary>
        private int myElementIndex;

        /// <summary>
        /// Gets or sets the formcopy address.
        /// </summary>
        public string FormAddress
        {
            // The address is not validated and may be null.
            get { return myFormAddress; }
            set { myFormAddress = value; }
        }

        /// <summary>
        /// Gets or sets the field index.
        /// </summary>
        public int FieldIndex
        {
            // Both indexes default to 0, which is indistinguishable from an explicit first field
            // or element.
            get { return myFieldIndex; }
            set { myFieldIndex = value; }
        }

        /// <summary>
        /// Gets or sets the element index
        /// </summary>
        public int ElementIndex
        {
            get { return myElementIndex; }
            set { myElementIndex = value; }
        }
    }
}
