using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all save tax return event argument properties.
    /// </summary>
    public class SaveTaxReturnEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains True if saving is being done on a save as request.
        /// </summary>
        private bool mySaveAs;

        /// <summary>
        /// Contains the TaxReturnProject being saved.
        /// </summary>
        private TaxReturnProject myTaxReturn;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether saving if being requested from a save as opetion.
        /// </summary>
        /// <value>Contains True if saving is being done on a save as request.</value>
        public bool SaveAs
        {
            // This is false unless set. These args have no constructor, so every value comes from
            // the setters or the defaults.
            get { return mySaveAs; }
            set { mySaveAs = value; }
        }

        /// <summary>
        /// Gets or sets the tax return being saved.
        /// </summary>
        /// <value>The TaxReturnPropject instance being saved.</value>
        public TaxReturnProject TaxReturn
        {
            // This is null until it is assigned. Handlers get whatever project instance the sender
            // put here.
            get { return myTaxReturn; }
            set { myTaxReturn = value; }
        }
        #endregion

    }
}
