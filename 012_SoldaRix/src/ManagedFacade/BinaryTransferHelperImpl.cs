using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Instrumentation;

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
    }
}
