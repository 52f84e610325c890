using System.Collections.Generic;


namespace Intuit.Dalvevik.Wte.Service.TaxDataModel {
    /// <summary>
    /// A list of copies of the same type that share a common parent copy.
    /// </summary>
    public class ContainerCopyList {
        #region Members
        /// <summary>
        /// The default parent is an empty GroupCopy, not null.
        /// </summary>
        private GroupCopy myParent = new GroupCopy();
        private IList<ContainerCopy> myContainers = new List<ContainerCopy>();
        #endregion
        #region Properties
        /// <summary>
        /// The parent of all copies in the list.
        /// </summary>
        public GroupCopy Parent {
            get { return myParent; }
            set { myParent = value; }
        }

        /// <summary>
        /// The copies of the list.
        /// </summary>
        public IList<ContainerCopy> Containers {
            // The setter replaces the whole list and accepts null.
            get { return myContainers; }
            set { myContainers = value; }
        }
        #endregion

    }
}
