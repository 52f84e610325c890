namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// ImpotableInstanceRefs
    /// </summary>
    public class ImportableInstanceRefs : ImportData 
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportableInstanceRefs"/> class.
		/// </summary>
		public ImportableInstanceRefs()
		{
		}

        /// <summary>
        /// Stores Category
        /// </summary>
        private string myCategory;

        /// <summary>
        /// Stores ParentSourceAccount
        /// </summary>
        private ImportSourceAccounts myParentSourceAccount;

        /// <summary>
        /// Gets or sets Category
        /// </summary>
        public string Category
        {
            get { return myCategory; }
            set { myCategory = value; }
        }

        /// <summary>
        /// Gets or sets ParentSourceAccount
        /// </summary>
        public ImportSourceAccounts ParentSourceAccount
        {
            // The back-reference to the owning account is not set automatically when this item is
            // added to ImportableInstanceRefList; callers must keep the two sides consistent.
            get { return myParentSourceAccount; }
            set { myParentSourceAccount = value; }
        }
    }
}
