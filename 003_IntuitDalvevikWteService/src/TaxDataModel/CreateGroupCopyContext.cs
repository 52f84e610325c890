/*
 * Request context naming a group template by id, with runtime and project ids copied from the
 * project given to the constructor.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class CreateGroupCopyContext : TaxReturnProjectContext
    {
        #region constructors
        public CreateGroupCopyContext(TaxReturnProject taxReturn) : base(taxReturn)
        {
        }
        #endregion

        #region public properties
        private string myTemplateId;
        public string TemplateId
        {
            get { return myTemplateId; }
            set { myTemplateId = value; }
        }
        #endregion
    }
}
