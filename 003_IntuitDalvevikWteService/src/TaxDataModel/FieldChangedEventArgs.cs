using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Event arguments for field changed from tax data
    /// </summary>
    public class FieldChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for FieldChangedEventArgs
        /// </summary>
        /// <param name="formAddress">Address of form where field is located</param>
        /// <param name="fieldIndex">TaxData index of the field of the field that changed</param>
        /// <param name="elementIndex">If field is an array, the array index of the element that changed</param>
        public FieldChangedEventArgs(string formAddress, int fieldIndex, int elementIndex )
        {
            // All three values are stored as passed with no range check; ElementIndex is only
            // meaningful when the field is an array, and nothing here marks the non-array case.
            FormAddress = formAddress;
            FieldIndex = fieldIndex;
            ElementIndex = elementIndex;
        }

        /// <summary>
        /// Address of form where field is located
        /// </summary>
        public string FormAddress { get; set; }

        /// <summary>
        /// TaxData index of the field of the field that changed
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// If field is an array, the array index of the element that changed
        /// </summary>
        public int ElementIndex { get; set; }
    }
}
