using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains all open tax return event argument properties.
    /// </summary>
    public class OpenTaxReturnEventArgs : EventArgs
    {
        #region Private Variables
        
        /// <summary>
        /// This determines the loading mode of the taxreturn project. Normal, Amend or Extend.
        /// </summary>
        private TaxReturnMode myMode;										
        
        /// <summary>
        /// Contains the filename of the tax return to be opened. 
        /// </summary>
        private string myFileName = string.Empty;

        /// <summary>
        /// Contains the tax return project recovery context.
        /// </summary>
        private RecoveredTaxReturnProjectContext myRecoveryContext;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the OpenTaxReturnEventArgs class.
        /// </summary>
        public OpenTaxReturnEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OpenTaxReturnEventArgs class.
        /// </summary>
        /// <param name="fileName">The fully quilified path to the file.</param>
        public OpenTaxReturnEventArgs(string fileName)
        {
            // This goes through the FileName setter, so null is stored as null. Mode stays Normal
            // and RecoverContext stays null.
            this.FileName = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the OpenTaxReturnEventArgs class.
        /// </summary>
        /// <param name="fileName">The fully quilified path to the file.</param>
        /// <param name="mode">Is the loading mode normal(0), amend(1) or extend(2)</param>
        public OpenTaxReturnEventArgs(string fileName, TaxReturnMode mode)
        {
            // Mode is assigned through its property. Any TaxReturnMode value, including one
            // outside the named members, is stored as given.
            this.FileName = fileName;
            this.Mode = mode;
        }

        /// <summary>
        /// Initializes a new instance of the OpenTaxReturnEventArgs class.
        /// </summary>
        /// <param name="recoverContext">Contains tax project recovery context.</param>
        public OpenTaxReturnEventArgs(RecoveredTaxReturnProjectContext recoverContext)
        {
            // FileName stays at its empty-string default and Mode stays Normal. A handler can
            // treat a non-null RecoverContext as the sign that these args came from this
            // constructor.
            this.myRecoveryContext = recoverContext;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        /// <value>The file name. The default value is an empty string.</value>
        public string FileName
        {
            get { return myFileName; }
            // An empty string is the default and means no file was given. Null is also accepted.
            set { myFileName = value; }
        }

        /// <summary>
        /// Gets or sets the open mode
        /// </summary>
        /// <value>The TaxReturnMode.</value>
        public TaxReturnMode Mode
        {
            get { return myMode; }
            set { myMode = value; }
        }

        /// <summary>
        /// Gets or sets a tax project recovery context.
        /// </summary>
        /// <value>
        /// Contains a <see cref="RecoveredTaxReturnProjectContext"/> object if we have a
        /// recovered tax project that needs to be loaded.
        /// </value>
        public RecoveredTaxReturnProjectContext RecoverContext
        {
            // This is null unless the recovery constructor or this setter supplied a context.
            get { return myRecoveryContext; }
            set { myRecoveryContext = value; }
        }

        #endregion
    }
}
