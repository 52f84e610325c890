/*
 * Request context for listing the group copies of one tax return project, with a Hierarchal flag
 * that defaults to false.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class EnumerateGroupCopiesContext : TaxReturnProjectContext
    {
        #region constructors
        /// <summary>
        /// Runtime and project ids come from the project here, or are passed directly in the second
        /// form.
        /// </summary>
        public EnumerateGroupCopiesContext(TaxReturnProject taxReturnProject) : base(taxReturnProject)
        {
        }
        public EnumerateGroupCopiesContext(string runtimeId, string taxReturnProjectId) : base(runtimeId, taxReturnProjectId)
        {
        }
        #endregion

        #region public properties
        private bool myHierarchal = false;
        public bool Hierarchal
        {
            get { return myHierarchal; }
            set { myHierarchal = value; }
        }
        #endregion
    }
}
