namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    #region recover tax return project context

    /// <summary>
    /// Describes an optional recovery source for a new project.
    /// </summary>
    public class RecoveredTaxReturnProjectContext
    {
        #region constructors

        public RecoveredTaxReturnProjectContext()
        {
        }

        #endregion

        /// <summary>
        /// False for both a null and an empty RecoveryFileName, so an empty string means no
        /// recovery.
        /// </summary>
        public bool HasRecovery
        {
            get { return !string.IsNullOrEmpty(RecoveryFileName); }
        }

        private string myRecoverFileName;
        /// <summary>
        /// Returns or sets the full name of the file to recover from.
        /// </summary>
        public string RecoveryFileName
        {
            get { return myRecoverFileName; }
            set { myRecoverFileName = value; }
        }

        private string myOriginalFileName;
        /// <summary>
        /// Returns or sets the full name of the original persisted file, used to restore the original 
        /// dirty status and for re-persisting to the file in case the user asks to save the 
        /// recovered project.
        /// </summary>
        public string OriginalFileName
        {
            get { return myOriginalFileName; }
            set { myOriginalFileName = value; }
        }
    }

    #endregion

    /// <summary>
    /// Context for creating a new project from a group template within a runtime.
    /// </summary>
    public class CreateTaxReturnProjectContext : TaxDataModelContext
    {
        #region constructors

        /// <summary>
        /// A null runtime throws when its Id is read.
        /// </summary>
        public CreateTaxReturnProjectContext(TdmRuntime runtime) : this(runtime.Id)
        {
        }

        public CreateTaxReturnProjectContext(string runtimeId) : base(runtimeId)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Null until set; the value is not checked here.
        /// </summary>
        private string myGroupTemplate;
        public string GroupTemplateId
        {
            get { return myGroupTemplate; }
            set { myGroupTemplate = value; }
        }

        private string myPersistenceName;
        public string PersistenceName
        {
            get { return myPersistenceName; }
            set { myPersistenceName = value; }
        }

        /// <summary>
        /// Null until set, so callers must check for null before reading HasRecovery through it.
        /// </summary>
        private RecoveredTaxReturnProjectContext myRecoveryContext;
        /// <summary>
        /// Returns or sets the context associated with recovering a tax return data project
        /// from persisted recovery information.
        /// </summary>
        public RecoveredTaxReturnProjectContext RecoverContext
        {
            get { return myRecoveryContext; }
            set { myRecoveryContext = value; }
        }
        #endregion
    }
}
