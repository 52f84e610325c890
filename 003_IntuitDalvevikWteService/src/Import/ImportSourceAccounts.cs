using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Imporatble Source Accounts
    /// </summary>
    public class ImportSourceAccounts : ImportData
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportSourceAccounts"/> class.
		/// </summary>
		public ImportSourceAccounts()
		{
		}

        /// <summary>
        /// Stores FileType
        /// </summary>
        private string myFileType;

        /// <summary>
        /// Stores FileName
        /// </summary>
        private string myFileName;

        /// <summary>
        /// Stores ImportableInstanceRefList
        /// </summary>
        private ICollection<ImportableInstanceRefs> myImportableInstanceRefList;

        /// <summary>
        /// Stores ImportableFiSourceList
        /// </summary>
        private ICollection<ImportableFiSource> myImportableFiSourceList;

        /// <summary>
        /// Gets or sets FileType
        /// </summary>
        public string FileType
        {
            // FileType and FileName are plain strings; nothing here ties FileName to FileType or
            // checks that the file exists.
            get { return myFileType; }
            set { myFileType = value; }
        }

        /// <summary>
        /// Gets or sets FileName
        /// </summary>
        public string FileName
        {
            get { return myFileName; }
            set { myFileName = value; }
        }

        /// <summary>
        /// Gets or sets ImportableInstanceRefList
        /// </summary>
        public ICollection<ImportableInstanceRefs> ImportableInstanceRefList
        {
            // Both lists start null, because the constructor does not create them, so callers must
            // assign a collection before adding to it or enumerating it.
            get { return myImportableInstanceRefList; }
            set { myImportableInstanceRefList = value; }
        }

        /// <summary>
        /// Gets or sets ImportableFiSourceList
        /// </summary>
        public ICollection<ImportableFiSource> ImportableFiSourceList
        {
            // The setter keeps the caller's collection reference, so later changes the caller
            // makes to that collection show up through this property.
            get { return myImportableFiSourceList; }
            set { myImportableFiSourceList = value; }
        }
    }
}
