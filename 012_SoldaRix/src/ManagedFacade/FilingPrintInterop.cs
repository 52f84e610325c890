/*
 * Prints the open return through the engine's native print functions. GetPrintList and GetPdf both
 * serialize the active return to FormML and copy it and the caller's input into NativeHeap blocks.
 * Each then initializes the print proxy, lets the native call fill an output block and reads the
 * result back. All blocks are freed in finally, even when the native call throws. SavePdf and
 * Print pass finished PDF bytes to Module1 and PrintEngine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TaxEngine;

namespace SoldaRix
{
    /// <summary>
    /// The open return printed through the engine's PDF print (Module1's print thunks).
    /// </summary>
    public partial class FilingPrintInterop
    {
        public virtual unsafe string GetPrintList(IList<string> formAddresses)
        {
            // Worked example: addresses ["F1"] become <PrintList><Form address="F1"
            // /></PrintList>; a null list sends an empty string.
            string appList = formAddresses == null ? string.Empty
                : new XElement("PrintList", formAddresses.Select(a => new XElement("Form", new XAttribute("address", a)))).ToString(SaveOptions.DisableFormatting);
            // ActiveReturn is read first, so with no open return the exception comes before any
            // block is allocated.
            IntPtr formML = NativeHeap.New(ActiveReturn.ToFormML(), 32), appPrintList = NativeHeap.New(appList, 32), printList = NativeHeap.Alloc(32);
            try
            {
                // The print proxy is initialized again before every native print call.
                Module1.InitializePrintProxy(null);
                Module1.GetPdfPrintList2(null, (std.ae*)printList, (std.ae*)formML, (std.ae*)appPrintList, null);
                return NativeHeap.Get<string>(printList);
            }
            finally
            {
                NativeHeap.Free(formML);
                NativeHeap.Free(appPrintList);
                NativeHeap.Free(printList);
            }
        }

        public virtual unsafe byte[] GetPdf(string printList)
        {
            IntPtr formML = NativeHeap.New(ActiveReturn.ToFormML(), 32), list = NativeHeap.New(printList, 32), pdf = NativeHeap.Alloc(8);
            try
            {
                Module1.InitializePrintProxy(null);
                Module1.GetPdfPrintJobSimple(null, (Intuit.Dalvevik.Pta.bm*)pdf, (std.ae*)formML, (std.ae*)list, null);
                // The native call fills this block with the PDF, which is then read back as a byte
                // array.
                return NativeHeap.Get<byte[]>(pdf);
            }
            finally
            {
                NativeHeap.Free(formML);
                NativeHeap.Free(list);
                NativeHeap.Free(pdf);
            }
        }

        public virtual string SavePdf(byte[] pdf, string fileName)
        {
            return Module1.LogPdfFile(pdf, fileName);
        }

        public virtual IList<string> Print(byte[] pdf, string printerName, int copies)
        {
            // Printer data is taken from the "Printers" folder under the engine's data folder.
            return PrintEngine.Print(Path.Combine(EngineApp.Current.DataFolder, "Printers"), printerName, copies, pdf);
        }

        private static TaxReturn ActiveReturn
        {
            get
            {
                TaxReturn r = EngineApp.Current.ActiveReturn;
                if (r == null)
                {
                    throw new InvalidOperationException("No return is open.");
                }
                return r;
            }
        }
    }
}
