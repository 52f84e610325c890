/*
 * Request context for listing the container copies of one tax return project, carrying two flags
 * and a list of parent group copies.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class EnumerateContainerCopiesContext : TaxReturnProjectContext
    {
        public bool SortForHierarchicalDisplay
        { get; set; }

        public bool Primary
        { get; set; }

        #region constructors
        public EnumerateContainerCopiesContext(TaxReturnProject taxReturnProject) : base(taxReturnProject)
        {
        }
        
        public EnumerateContainerCopiesContext(string runtimeId, string taxReturnProjectId) : base(runtimeId, taxReturnProjectId)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Starts as an empty list, so callers can add parents without creating one; both flags
        /// start false.
        /// </summary>
        private IList<GroupCopy> myParentCopies = new List<GroupCopy>();
        public IList<GroupCopy> ParentCopies
        {
            get { return myParentCopies; }
            set { myParentCopies = value; }
        }
        #endregion
    }
}
