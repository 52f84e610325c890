using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Serializable; every referenced template and address type must stay serializable too.
    /// </summary>
    [Serializable()]
    public class TaxReturnContext
    {
        /// <summary>
        /// Group template of the active tax return
        /// </summary>
        public GroupTemplate ActiveGroupTemplate { get; set; }

        /// <summary>
        /// Application Level Group Template 
        /// </summary>
        public GroupTemplate AppGroupTemplate { get; set; }

        /// <summary>
        /// active container for splitscreen mode
        /// </summary>
        public ContainerTemplate ActiveContainerTemplate { get; set; }

        /// <summary>
        /// active TaxLine for auto liner
        /// </summary>
        public string ActiveFormLine { get; set; }

        /// <summary>
        /// full field address of form field that has focus
        /// </summary>
        public ValueAddress ActiveFormFieldAddress { get; set; }
    }
}
