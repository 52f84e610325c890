using System;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// UpdateValuesEventArgs
    /// </summary>
    public class UpdateValuesEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets ChangedForm
        /// </summary>
        public string ChangedForm { get; set; }
    }
}
