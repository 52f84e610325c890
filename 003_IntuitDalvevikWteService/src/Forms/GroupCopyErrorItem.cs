using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Single GroupCopy Item for a dictionary list of GroupCopy Errors
    /// </summary>
    public class GroupCopyErrorItem
    {
        private string myGroupCopyName;

        /// <summary>
        /// Name of GroupCopy
        /// </summary>
        public string GroupCopyName
        {
            get { return this.myGroupCopyName; }
            set { this.myGroupCopyName = value; }
        }

        /// <summary>
        /// Can be null until a collection is assigned; nothing here creates one.
        /// </summary>
        private ICollection<ContainerCopyErrorItem> myContainerCopyErrors;

        /// <summary>
        /// List of Containers with errors
        /// </summary>
        public ICollection<ContainerCopyErrorItem> ContainerCopyErrors
        {
            get { return this.myContainerCopyErrors; }
            set { this.myContainerCopyErrors = value; }
        }
    }
}
