using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace ManagedFacade
{
    public class BinaryTransferHelperImpl : ITransferHelper
    {
        private static ITransferHelper myInstance = null; // singleton

        /// <summary>
        /// Always returns an empty string, whatever file name, IV or key is passed.
        /// </summary>
        public virtual string GetTaxMlData(string filename, byte[] documentIV, byte[] documentKey)
        {
            return string.Empty;
        }



        public BinaryTransferHelperImpl()
        {

        }

        /// <summary>
        /// Copies the prior-year file's values into the open return; false when it had none.
        /// </summary>
        public virtual bool TransferReturn(TransferTaxReturnProjectContext context)
        {
            string password = context.Credentials == null || string.IsNullOrEmpty(context.Credentials.Password) ? null : context.Credentials.Password;
            return TaxEngine.EngineApp.Current.TransferFrom(context.FileNameToTransfer, password) > 0;
        }

        /// <summary>
        /// The form set (template) of a return file; a protected file needs the password of credentials.
        /// </summary>
        public virtual string GetFormsetIDFromFile(string filename, Intuit.Dalvevik.Wte.Service.Authentication.AuthenticationCredentialsData credentials)
        {
            TaxEngine.EngineApp engine = TaxEngine.EngineApp.Current;
            return TaxEngine.TaxReturn.Load(filename, engine.Data, credentials == null ? null : credentials.Password).Template.Id;
        }
    }
}
