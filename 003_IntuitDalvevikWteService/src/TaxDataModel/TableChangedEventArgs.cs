using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Event args with copy of TaxData
    /// </summary>
    public class TableChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for event args
        /// </summary>
        /// <param name="copy">ContainerCopy of TaxData</param>
        /// <param name="tableIndex">TaxData index of the table that changed</param>
        public TableChangedEventArgs(ContainerCopy copy, int tableIndex)
        {
            // Both values are stored unchecked; TableIndex is taken as is and is not tested
            // against the copy.
            Copy = copy;
            TableIndex = tableIndex;
        }

        /// <summary>
        /// TaxData
        /// </summary>
        public ContainerCopy Copy { get; set; }

        /// <summary>
        /// TaxData index of the table that changed
        /// </summary>
        public int TableIndex { get; set; }
    }
}
