using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Text value events args
    /// </summary>
    public class TextValueEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets ControlId
        /// </summary>
        public int ControlId { get; set; }

        /// <summary>
        /// Gets or sets edit value
        /// </summary>
        public string EditValue { get; set; }

        /// <summary>
        /// Gets or sets insertion point
        /// </summary>
        public int InsertionPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether update value.
        /// </summary>
        public bool UpdateValue { get; set; }
    }
}
