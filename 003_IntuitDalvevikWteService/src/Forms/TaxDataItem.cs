using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Tax Data Items
    /// </summary>
    public class TaxDataItem
    {
        /// <summary>
        /// Gets or sets Form Name
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// Gets or sets Field Name
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets Value Name
        /// </summary>
        public string ValueName { get; set; }

        /// <summary>
        /// Gets or sets Status Name
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// Gets or sets Full Name
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets Form Field Name
        /// </summary>
        public string FormFieldName { get; set; }
        
        /// <summary>
        /// Gets or sets Tax Data Field Index
        /// </summary>
        public int FieldIndex { get; set; }

        /// <summary>
        /// Gets or sets Tax Data Element Index
        /// </summary>
        public int ElementIndex { get; set; }

        /// <summary>
        /// Gets or sets ValueAttribs
        /// </summary>
        public int ValueAttribs { get; set; }

        /// <summary>
        /// Gets or sets Tax Data Container Copy
        /// </summary>
        public ContainerCopy TaxDataContainerCopy { get; set; }

        /// <summary>
        /// Gets or sets Form Address
        /// </summary>
        public string FormAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Has Associated Interview
        /// </summary>
        public bool HasAssociatedInterview { get; set; }
    }
}
