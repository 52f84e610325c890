using System.Linq;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Field information need to do correct UI dispance in the actula convention editing field
    /// </summary>
    public class FieldContext
    {
        /// <summary>
        /// true if the field value can be edited
        /// </summary>
        public bool CanEdit
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value can be overriden
        /// </summary>
        public bool CanOverride
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value can be itemized
        /// </summary>
        public bool CanItemize
        {
            get;
            set;
        }

        /// <summary>
        /// true if the fild value can be estimated
        /// </summary>
        public bool CanEstimate
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value is the approximated value
        /// </summary>
        public bool IsApproximated
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field is in error
        /// </summary>
        public bool IsInError
        {
            get;
            set;
        }

        /// <summary>
        /// overriden field
        /// </summary>
        public bool IsOverriden
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value is the result of itemization
        /// </summary>
        public bool IsItemized
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value is the result of a computation
        /// </summary>
        public bool IsComputed
        {
            get;
            set;
        }

        /// <summary>
        /// true if the field value is converterd using USIM manager
        /// </summary>
        public bool IsConverted
        {
            get;
            set;
        }

        /// <summary>
        /// true if field has a value thats irected from the imports
        /// </summary>
        public bool IsImported
        {
            get;
            set;
        }

        /// <summary>
        /// true if the group field is tied to a linked form
        /// </summary>
        public bool IsTiedToField
        {
            get;
            set;
        }

        /// <summary>
        /// informatino about the individual field that this context is related to
        /// </summary>
        public Intuit.Dalvevik.Wte.Service.Forms.FieldDescriptor FieldInfo
        {
            get;
            set;
        }

        /// <summary>
        /// FormId
        /// </summary>
        public string FormId
        {
            get;
            set;
        }

        /// <summary>
        /// FieldId
        /// </summary>
        public string FieldId
        {
            get;
            set;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public FieldContext()
        {
            IsTiedToField = false;
            // Creates a fresh descriptor per context so contexts never share one instance.
            FieldInfo = new Intuit.Dalvevik.Wte.Service.Forms.FieldDescriptor();
            FormId = "";
            FieldId = "";
        }
    }
}
