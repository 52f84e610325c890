using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    #region dependencies

    /// <summary>
    /// Describes one extra container copy that is created alongside the requested copy.
    /// </summary>
    public class CreateContainerCopyDependency
    {
        /// <summary>
        /// the container template id
        /// </summary>
        public string ContainerTemplateId { get; set; }

        /// <summary>
        /// The container copy that has been created.
        /// </summary>
        public ContainerCopy Copy { get; set; }

        /// <summary>
        /// A list of the containers that exist along with the new container.
        /// </summary>
        public IList<ContainerCopy> PossibleCopies { get; set; }

        /// <summary>
        /// The name of the copy (system name).  Clients should use the MaxCopiesReached flag along with this context to determine
        /// if the copy name is valid.
        /// </summary>
        public string CopyName { get; set; }

        /// <summary>
        /// This flag indicates whether it is valid to create the copy, for example you have three first house copies, it is not allowed
        /// to have more than three first house copies.  This flag will cause the TDM, Wilson, or runtime (depending the creation path) to add
        /// the container copy, but to skip mapping past it until the client has rectified the issue.  In the process of recity the issue a remove
        /// context should be used to rollback the container copy in the project, and possibly a runtime set.
        /// </summary>
        public bool MaxCopiesReached { get; set; }
    }
    #endregion

    /// <summary>
    /// Context for adding a container copy to a project, together with any dependent copies.
    /// </summary>
    public class CreateContainerCopyContext : TaxReturnProjectContext
    {
        #region constructors
        public CreateContainerCopyContext(TaxReturnProject taxReturn) : base(taxReturn)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string myContainerTemplateId = string.Empty;
        public string ContainerTemplateId
        {
            get { return myContainerTemplateId; }
            set { myContainerTemplateId = value; }
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        private ContainerCopy myContainer;
        public ContainerCopy Copy
        {
            get { return myContainer; }
            set { myContainer = value; }
        }

        /// <summary>
        /// Null unless a caller assigns an address.
        /// </summary>
        public ValueAddress DynamicLinkAddress
        { get; set; }

        /// <summary>
        /// referredContainerCopies
        /// </summary>
        private IList<CreateContainerCopyDependency> myDependencies = new List<CreateContainerCopyDependency>();
        public IList<CreateContainerCopyDependency> Dependencies
        {
            get { return myDependencies; }
            set { myDependencies = value; }
        }
        #endregion
    }
}
