/*
 * Request context for listing container templates within one runtime, with a sort flag, a list of
 * parent group templates and an optional project id.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class EnumerateContainerTemplatesContext : TaxDataModelContext
    {
        public bool SortForHierarchicalDisplay
        { get; set; }

        #region constructors
        /// <summary>
        /// Reads runtime.Id, so a null runtime throws NullReferenceException here.
        /// </summary>
        public EnumerateContainerTemplatesContext(TdmRuntime runtime) : base(runtime.Id)
        {
        }

        public EnumerateContainerTemplatesContext(string runtimeId) : base(runtimeId)
        {
        }
        #endregion

        #region public properties
        private IList<GroupTemplate> myParentTemplates = new List<GroupTemplate>();
        public IList<GroupTemplate> ParentTemplates
        {
            get { return myParentTemplates; }
            set { myParentTemplates = value; }
        }

        /// <summary>
        /// Holds an empty string, not null, when no project is given.
        /// </summary>
        private string myTaxReturnProjectId = string.Empty;
        public string TaxReturnProjectId
        {
            get { return myTaxReturnProjectId; }
            set { myTaxReturnProjectId = value; }
        }
        #endregion
    }
}
