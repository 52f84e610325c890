using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Event args with copy of TaxData
    /// </summary>
    public class ContainerCopyEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for event args
        /// </summary>
        /// <param name="copy">ContainerCopy of TaxData</param>
        public ContainerCopyEventArgs(ContainerCopy copy)
        {
            // The copy is stored as passed, with no null check, so handlers should be ready for a
            // null Copy.
            Copy = copy;
        }

        /// <summary>
        /// TaxData
        /// </summary>
        public ContainerCopy Copy { get; set;}
    }
}
