using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Reads a prior-year return file for a transfer.
    /// </summary>
    public interface ITransferHelper
    {
        string GetTaxMlData(string filename, byte[] documentIV, byte[] documentKey);
        bool TransferReturn(TransferTaxReturnProjectContext context);
        string GetFormsetIDFromFile(string filename, AuthenticationCredentialsData credentials);
    }

    public interface ITaxDocument
    {
    }
}
