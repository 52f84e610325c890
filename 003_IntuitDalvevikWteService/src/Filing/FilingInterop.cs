using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
    public interface IElectronicFilingInterop
    {
    }

    /// <summary>
    /// The engine's printing of the open return: print lists, PDF jobs and printer jobs.
    /// </summary>
    public interface IFilingPrintInterop
    {
        /// <summary>
        /// The print list (markup) of the open return's forms; formAddresses (when not null)
        /// keeps those forms.
        /// </summary>
        string GetPrintList(IList<string> formAddresses);

        /// <summary>
        /// The PDF of the forms of a print list, one page per form.
        /// </summary>
        byte[] GetPdf(string printList);

        /// <summary>
        /// Writes a PDF to a file; returns the engine's message about it.
        /// </summary>
        string SavePdf(byte[] pdf, string fileName);

        /// <summary>
        /// Sends a PDF to a printer; returns the files of the printer's job.
        /// </summary>
        IList<string> Print(byte[] pdf, string printerName, int copies);
    }
}
