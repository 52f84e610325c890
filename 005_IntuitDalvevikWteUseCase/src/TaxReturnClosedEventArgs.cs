using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all TaxReturnClosed event argument properties.
    /// </summary>
    public class TaxReturnClosedEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains the TaxReturnProject being closed.
        /// </summary>
        private TaxReturnProject myTaxReturn;

        /// <summary>
        /// Flag to indicate if the application is exiting.
        /// </summary>
        private bool exitingApplication;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the tax return being closed.
        /// </summary>
        /// <value>The TaxReturnPropject instance being closed.</value>
        public TaxReturnProject TaxReturn
        {
            get { return myTaxReturn; }
            set { myTaxReturn = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we are exiting the application.
        /// </summary>
        /// <value>True if we are exiting the application.</value>
        public bool IsExitingApplication
        {
            get { return exitingApplication; }
            // This is false unless set by a constructor or by this setter.
            set { exitingApplication = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TaxReturnClosedEventArgs class.
        /// </summary>
        public TaxReturnClosedEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TaxReturnClosedEventArgs class.
        /// </summary>
        /// <param name="taxReturn">Taxreturn project being closed.</param>
        public TaxReturnClosedEventArgs(TaxReturnProject taxReturn)
        {
            // IsExitingApplication stays false here, so a close raised with only a project is not
            // treated as an exit.
            this.myTaxReturn = taxReturn;
        }

        /// <summary>
        /// Initializes a new instance of the TaxReturnClosedEventArgs class.
        /// </summary>
        /// <param name="isExiting">True if we are exiting the application.</param>
        public TaxReturnClosedEventArgs(bool isExiting)
        {
            // TaxReturn stays null here, so handlers must allow for an exit notice that carries no
            // project.
            this.exitingApplication = isExiting;
        }

        /// <summary>
        /// Initializes a new instance of the TaxReturnClosedEventArgs class.
        /// </summary>
        /// <param name="taxReturn">Taxreturn project being closed.</param>
        /// <param name="isExiting">True if we are exiting the application.</param>
        public TaxReturnClosedEventArgs(TaxReturnProject taxReturn, bool isExiting)
        {
            // This sets both fields directly, bypassing the property setters, with the same effect
            // as assigning each one.
            this.myTaxReturn = taxReturn;
            this.exitingApplication = isExiting;
        }
        #endregion
    }
}
