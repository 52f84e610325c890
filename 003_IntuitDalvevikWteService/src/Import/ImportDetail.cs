using System.Collections.ObjectModel;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// ImportDetail
    /// </summary>
    public class ImportDetail
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDetail"/> class.
        /// </summary>
        public ImportDetail()
        {
            // Created empty so bindings can observe adds and removes at once; replacing the list
            // through the setter breaks any binding held to the old instance.
            ImportDetailsList = new ObservableCollection<ImportData>();
        }

        /// <summary>
        /// Gets or sets ImportDetailsList
        /// </summary>
        public ObservableCollection<ImportData> ImportDetailsList { get; set; } 

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public string Value { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether there is an importable next to this one
        /// </summary>
        public bool HasNextImportable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there is an importable previous to this one
        /// </summary>
        public bool HasPreviousImportable { get; set; }
    }
}
