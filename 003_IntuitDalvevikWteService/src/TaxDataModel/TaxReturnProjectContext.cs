/*
 * Builds request contexts that identify one tax return project within a runtime.
 * TaxReturnProjectContext copies the runtime and project ids from a project or takes them
 * directly. The transfer context adds a file name, a year-over-year flag and a helper. The persist
 * context adds a persistence name.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class TaxReturnProjectContext : TaxDataModelContext
    {
        #region constructors
        /// <summary>
        /// Uses the protected base constructor, which sets nothing, so both ids must be copied
        /// here.
        /// </summary>
        public TaxReturnProjectContext(TaxReturnProject taxReturnProject)
        {
            // A null project is rejected before either id is read.
            if (taxReturnProject == null)
            {
                throw new ArgumentNullException("taxReturnProject");
            }
            RuntimeId = taxReturnProject.RuntimeId;
            TaxReturnProjectId = taxReturnProject.Id;
        }

        /// <summary>
        /// Reads runtime.Id, so a null runtime throws NullReferenceException rather than
        /// ArgumentNullException.
        /// </summary>
        public TaxReturnProjectContext(TdmRuntime runtime, string taxReturnProjectId) : this(runtime.Id, taxReturnProjectId)
        {
        }

        public TaxReturnProjectContext(string runtimeId, string taxReturnProjectId) : base(runtimeId)
        {
            TaxReturnProjectId = taxReturnProjectId;
        }
        #endregion

        #region public properties
        private string myTaxReturnProjectId;
        public string TaxReturnProjectId
        {
            get { return myTaxReturnProjectId; }
            set { myTaxReturnProjectId = value; }
        }
        #endregion
    }

    public class TransferTaxReturnProjectContext : TaxReturnProjectContext
    {
        #region constructors
        public TransferTaxReturnProjectContext(TaxReturnProject project) : base(project)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Null until set; the constructor does not fill it.
        /// </summary>
        private string myFileNameToTransfer;
        public string FileNameToTransfer
        {
            get { return myFileNameToTransfer; }
            set { myFileNameToTransfer = value; }
        }

        private bool myTransferYearOverYear;
        public bool TransferYearOverYear
        {
            get { return myTransferYearOverYear; }
            set { myTransferYearOverYear = value; }
        }

        /// <summary>
        /// Reads the file to transfer; the transfer service hands the context to it.
        /// </summary>
        public ITransferHelper TransferHelper { get; set; }
        #endregion
    }

    public class PersistTaxReturnProjectContext : TaxReturnProjectContext
    {
        #region constructors
        /// <summary>
        /// The base constructor runs first, rejecting a null project and copying both ids; the name
        /// is stored after that.
        /// </summary>
        public PersistTaxReturnProjectContext(TaxReturnProject taxReturnProject, string name) : base(taxReturnProject)
        {
            if (taxReturnProject == null)
            {
                throw new ArgumentNullException("taxReturnProject");
            }
            RuntimeId = taxReturnProject.RuntimeId;
            TaxReturnProjectId = taxReturnProject.Id;
            PersistenceName = name;
        }

        public PersistTaxReturnProjectContext(TdmRuntime runtime, string taxReturnProjectId, string name) : this(runtime.Id, taxReturnProjectId, name)
        {
        }

        /// <summary>
        /// Both ids go straight through to the base, and no null check is made on either id or on
        /// the name.
        /// </summary>
        public PersistTaxReturnProjectContext(string runtimeId, string taxReturnProjectId, string name) : base(runtimeId, taxReturnProjectId)
        {
            TaxReturnProjectId = taxReturnProjectId;
            PersistenceName = name;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Stored exactly as passed to the constructor, including null.
        /// </summary>
        private string myPersistenceName;
        public string PersistenceName
        {
            get { return myPersistenceName; }
            set { myPersistenceName = value; }
        }
        #endregion
    }
}
