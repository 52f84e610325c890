using System.Collections.Generic;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
    /// <summary>
    /// A list of templates of the same type that share a common parent GroupTemplate.
    /// </summary>
    public class ContainerTemplateList {
        #region Members
        /// <summary>
        /// A fresh list has an empty parent template, not null.
        /// </summary>
        private GroupTemplate myParent = new GroupTemplate();
        private IList<ContainerTemplate> myTemplates = new List<ContainerTemplate>();
        #endregion

        #region Properties
        /// <summary>
        /// The parent of all templates in the list.
        /// </summary>
        public GroupTemplate Parent {
            get { return myParent; }
            set { myParent = value; }
        }

        /// <summary>
        /// The templates of the list.
        /// </summary>
        public IList<ContainerTemplate> Templates {
            // The setter replaces the whole list. A null value is accepted and would break callers
            // that enumerate it.
            get { return myTemplates; }
            set { myTemplates = value; }
        }
        #endregion

    }
}
