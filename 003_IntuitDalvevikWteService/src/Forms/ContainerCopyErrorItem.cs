using System;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Single Container Item for GroupCopy list of Containers with Errors
    /// </summary>
    public class ContainerCopyErrorItem
    {
        private string myContainerCopyName;

        /// <summary>
        /// Name of Container
        /// </summary>
        public string ContainerCopyName
        {
            get { return this.myContainerCopyName; }
            set { this.myContainerCopyName = value; }
        }

        private string myDescription;

        /// <summary>
        /// Description of Container Error
        /// </summary>
        public string Description
        {
            get { return this.myDescription; }
            set { this.myDescription = value; }
        }

        /// <summary>
        /// Identifies the group copy the error belongs to, so a handler can navigate to it.
        /// </summary>
        private ActiveGroupContext myContext;

        /// <summary>
        /// Active Container for Error
        /// </summary>
        public ActiveGroupContext Context
        {
            get { return this.myContext; }
            set { this.myContext = value; }
        }

        /// <summary>
        /// Numeric values are fixed at 0 and 1 and may be stored or compared as integers, so they
        /// must stay stable.
        /// </summary>
        private ErrorType myType;

        /// <summary>
        /// Error Type of Error
        /// </summary>
        public ErrorType Type
        {
            get { return this.myType; }
            set { this.myType = value; }
        }

        /// <summary>
        /// Error Type
        /// </summary>
        public enum ErrorType
        {
            /// <summary>
            /// Normal Error
            /// </summary>
            normal = 0,
            /// <summary>
            /// Electronic Filing Only Error
            /// </summary>
            efOnly = 1
        }
    }
}
