namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Stores the address of a value.
    /// </summary>
    public class ValueAddress
    {
        /// <summary>
        /// No validation is done. The indexes default to 0.
        /// </summary>
        public string CopyAddress { get; set; }
        public int FieldIndex { get; set; }
        public int ElementIndex { get; set; }
    }
}
