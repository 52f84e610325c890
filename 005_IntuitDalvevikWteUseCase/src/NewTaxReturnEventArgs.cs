using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all new tax return event argument properties.
    /// </summary>
    public class NewTaxReturnEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// This determines the loading mode of the taxreturn project. Normal, Amend or Extend.
        /// </summary>
        private TaxReturnMode myMode;

        /// <summary>
        /// Contains the template ID of the tax return.
        /// </summary>
        private string myTaxReturnTemplate = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the NewTaxReturnEventArgs class.
        /// </summary>
        public NewTaxReturnEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the NewTaxReturnEventArgs class.
        /// </summary>
        /// <param name="taxReturnTemplate">This is the template ID of the new tax return.</param>
        public NewTaxReturnEventArgs(string taxReturnTemplate)
        {
            // This goes through the property setter, so a null argument replaces the empty-string
            // default and TaxReturnTemplate then returns null.
            this.TaxReturnTemplate = taxReturnTemplate;
        }

        /// <summary>
        /// Initializes a new instance of the NewTaxReturnEventArgs class.
        /// </summary>
        /// <param name="taxReturnTemplate">This is the template ID of the new tax return.</param>
        /// <param name="mode">This specifies the loading mode of the new tax return.</param>
        public NewTaxReturnEventArgs(string taxReturnTemplate, TaxReturnMode mode)
        {
            // Both values are kept exactly as passed. An undefined TaxReturnMode number such as 7
            // is stored without any check.
            this.TaxReturnTemplate = taxReturnTemplate;
            this.myMode = mode;
        }

        /// <summary>
        /// Initializes a new instance of the NewTaxReturnEventArgs class.
        /// </summary>
        /// <param name="mode">This specifies the loading mode of the new tax return.</param>
        public NewTaxReturnEventArgs(TaxReturnMode mode)
        {
            // The template stays at its empty-string default, so a handler cannot tell "no
            // template given" apart from a caller who passed an empty string.
            this.myMode = mode;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the template ID of the new tax return.
        /// </summary>
        /// <value>The template ID of the new tax return. The default value is an empty string.</value>
        public string TaxReturnTemplate
        {
            get { return myTaxReturnTemplate; }
            // Nothing is validated here, and null is accepted.
            set { myTaxReturnTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the mode, 0-Normal, 1-Amend or 2-Extend.
        /// </summary>
        /// <value>The mode of the new tax return.</value>
        public TaxReturnMode Mode
        {
            get { return myMode; }
            // If no constructor or setter supplies a mode, this returns TaxReturnMode.Normal,
            // because that is the first enum member and has the value 0.
            set { myMode = value; }
        }

        #endregion

    }
}
