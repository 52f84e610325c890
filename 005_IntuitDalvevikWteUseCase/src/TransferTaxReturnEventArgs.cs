using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all transfer tax return event argument properties.
    /// </summary>
    public class TransferTaxReturnEventArgs : EventArgs
    {
        #region Private Variables

        /// <summary>
        /// Contains the filename of the tax return to be transferred. 
        /// </summary>
        private string myFileName = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the TransferTaxReturnEventArgs class.
        /// </summary>
        public TransferTaxReturnEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TransferTaxReturnEventArgs class.
        /// </summary>
        /// <param name="fileName">The fully qualified path to the file.</param>
        public TransferTaxReturnEventArgs(string fileName)
        {
            // This goes through the setter, so null replaces the empty-string default.
            this.FileNameToTransfer = fileName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        /// <value>The file name. The default value is an empty string.</value>
        public string FileNameToTransfer
        {
            // The property is named FileNameToTransfer but is backed by the same single field,
            // myFileName. There is no separate destination value.
            get { return myFileName; }
            set { myFileName = value; }
        }

        #endregion
    }
}
