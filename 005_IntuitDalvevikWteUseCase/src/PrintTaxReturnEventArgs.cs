using System;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contains the print tax return event argument types.
    /// </summary>
    public class PrintTaxReturnEventArgs : EventArgs
    {
     
        #region Enum
        /// <summary>
        /// Enumeration for the default print options.
        /// </summary>
        public enum DefaultPrintMode
        {
            /// <summary>
            /// Print option Everything.
            /// </summary>
            Everything = 0,
            /// <summary>
            /// Print option ForFile.
            /// </summary>
            ForFile = 1,
            /// <summary>
            /// Print option Form.
            /// </summary>
            Form = 2
        }
        #endregion
    }
}
