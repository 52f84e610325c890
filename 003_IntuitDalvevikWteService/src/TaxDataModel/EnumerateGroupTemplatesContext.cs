/*
 * Request context for listing group templates in a runtime, optionally tied to a project id that
 * defaults to an empty string.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class EnumerateGroupTemplatesContext : TaxDataModelContext
    {
        #region constructors
        /// <summary>
        /// Reads runtime.Id, so a null runtime throws NullReferenceException.
        /// </summary>
        public EnumerateGroupTemplatesContext(TdmRuntime runtime) : base(runtime.Id)
        {
        }

        public EnumerateGroupTemplatesContext(string runtimeId) : base(runtimeId)
        {
        }
        #endregion

        #region public properties
        private string myTaxReturnProjectId = string.Empty;
        public string TaxReturnProjectId
        {
            get { return myTaxReturnProjectId; }
            set { myTaxReturnProjectId = value; }
        }
        #endregion
    }
}
