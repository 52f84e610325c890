using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all tax return closing event argument properties.
    /// </summary>
    public class TaxReturnClosingEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains the TaxReturnProject being closed.
        /// </summary>
        private TaxReturnProject myTaxReturn;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the tax return being closed.
        /// </summary>
        /// <value>The TaxReturnPropject instance being closed.</value>
        public TaxReturnProject TaxReturn
        {
            // These args have only the default constructor, so this stays null until the sender
            // sets it.
            get { return myTaxReturn; }
            set { myTaxReturn = value; }
        }
        #endregion
    }
}
