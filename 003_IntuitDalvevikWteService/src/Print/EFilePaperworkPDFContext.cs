/*
 * Settings for producing an e-file paperwork PDF: no file name and the Save action by default,
 * with the formset selection left unset.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    public class EFilePaperworkPDFContext
    {
        public EFilePaperworkPDFContext()
        {
            FileName = null;
            Action = PDFAction.Save;
        }

        public string FileName { get; set; }

        public EFilePaperworkFormsetSelection Selection { get; set; }

        public PDFAction Action { get; set; }
    }
}
