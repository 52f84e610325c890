using System;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// event args for the FormFieldValueRequest and formFieldValueChange
    /// </summary>
    public class FormFieldValueEventArgs : EventArgs
    {
        /// <summary>
        /// address of form
        /// </summary>
        public string FormAddress { get; set; }

        /// <summary>
        /// index of the field
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// element index if field is array field
        /// </summary>
        public int ElementIndex { get; set; }

        /// <summary>
        /// value of the field
        /// </summary>
        public object FieldValue { get; set; }

        /// <summary>
        /// cursor insertion point
        /// readonly in FormFieldValueChange event handler
        /// </summary>
        public int InsertionPoint { get; set; }

        /// <summary>
        /// readonly in FormFieldValueChange event handler
        /// </summary>
        public bool FieldCanBeEdited { get; set; }
    }
}
