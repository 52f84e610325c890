/*
 * Turns a print request into a list of form addresses, passes that list to the engine resolved as
 * IFilingPrintInterop, and then prints, saves or opens the PDF bytes the engine returns. Every
 * request goes through FormsOf, which either takes the request's own lists or picks the active
 * return's form copies by bundle. It then goes through PrintList, which asks the engine for a
 * print list and gives null when there is nothing to print or no return is open. The printer list
 * is built once and shared through the single static instance, so a printer chosen with
 * FireOnPrinterSelectChange stays the default for later requests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// Prints the open return and saves it as PDF through the engine's print (registered by the
    /// engine side under IFilingPrintInterop). The final package registers the dialogs that ask
    /// how to print.
    /// </summary>
    public class PrintService : IPrint
    {
        /// <summary>
        /// The one instance all callers share; the printer list and the registered handlers live on
        /// it.
        /// </summary>
        private static readonly PrintService myInstance = new PrintService();
        private PrinterList myPrinters;
        private PrintHandler myPrintHandler;
        private SavePDFHandler mySavePDFHandler;
        private EFilePaperworkPDFHandler myEFilePaperworkPDFHandler;

        public static PrintService Instance
        {
            get { return myInstance; }
        }

        #region documents
        /// <summary>
        /// The printers of this machine; the first is the default until another is chosen.
        /// </summary>
        public PrinterList Printers
        {
            get
            {
                // Built on first use only; printers installed after that are not added to this
                // list.
                if (myPrinters == null)
                {
                    myPrinters = new PrinterList();
                    foreach (string name in PrinterSettings.InstalledPrinters)
                    {
                        myPrinters.AddPrinter(name);
                    }
                }
                return myPrinters;
            }
        }

        public List<FormSetNode> Formsets
        {
            get
            {
                // A new list on each read, so the active-form entry appears only while ActiveForm
                // finds a form at that moment.
                List<FormSetNode> sets = new List<FormSetNode>();
                sets.Add(new FormSetNode("All forms of the return", PrintBundle.AllOfficial));
                sets.Add(new FormSetNode("The tax return only", PrintBundle.TaxReturnOnly));
                if (ActiveForm != null)
                {
                    sets.Add(new FormSetNode("The form " + ActiveForm.ShortName, PrintBundle.ActiveForm));
                }
                return sets;
            }
        }

        public List<ContainerCopyList> FileableDocuments
        {
            get { return AllForms(); }
        }

        public List<ContainerCopyList> RecordsDocuments
        {
            get { return AllForms(); }
        }

        public List<ContainerCopyList> AllDocumentsForRecords
        {
            get { return AllForms(); }
        }

        public List<ContainerCopyList> AllDocumentNodesForRecords
        {
            get { return AllForms(); }
        }

        public List<ContainerCopyList> RecommendedDocumentsForRecords
        {
            get { return AllForms(); }
        }

        public List<ContainerCopyList> ActiveFormDocuments
        {
            get
            {
                ContainerTemplate active = ActiveForm;
                List<ContainerCopyList> lists = AllForms();
                foreach (ContainerCopyList list in lists)
                {
                    // Keeps in each list only the copies whose address equals the active form's
                    // id; with no active form every list ends up empty, which leaves FormsOf with
                    // nothing to print.
                    list.Containers = list.Containers.Where(c => active != null && c.Address == active.Id).ToList();
                }
                return lists;
            }
        }

        public List<ContainerCopyList> AllFormDocuments
        {
            get { return AllForms(); }
        }

        /// <summary>
        /// The form shown in forms mode; null when none is.
        /// </summary>
        public ContainerTemplate ActiveForm
        {
            get
            {
                ITaxDataModelService service = TaxDataModelService.Instance;
                TaxReturnContext context = service.ActiveTaxReturnContext;
                // Without an open return or context there is no form to report.
                if (context == null || service.ActiveTaxReturnProject == null)
                {
                    return null;
                }
                if (context.ActiveContainerTemplate != null)
                {
                    return context.ActiveContainerTemplate;
                }
                string address = context.ActiveFormFieldAddress == null ? null : context.ActiveFormFieldAddress.CopyAddress;
                // Otherwise the form is found by matching the copy address of the focused field
                // against every form copy of the return, and a template is built from that copy's
                // names.
                ContainerCopy copy = AllForms().SelectMany(l => l.Containers).FirstOrDefault(c => c.Address == address);
                if (copy == null)
                {
                    return null;
                }
                ContainerTemplate template = new ContainerTemplate(copy.RuntimeId, copy.Address);
                template.ShortName = copy.ShortName;
                template.LongName = copy.LongName;
                return template;
            }
        }
        #endregion

        #region requests
        public void FireOnHelpClick(string helpId)
        {
            new HelpService().DisplayHelp(HelpType.ProgramHelpType, helpId, false);
        }

        /// <summary>
        /// The setup with a printer of this machine (the default one for an unknown name) and at
        /// least one copy.
        /// </summary>
        public PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest)
        {
            PrintSetupContext setup = new PrintSetupContext();
            // Example: a request naming an unknown printer with CopyCount 0 gets the default
            // printer and 1 copy; when no default is set, the requested name is kept.
            setup.PrinterName = Printers.Names.Contains(setupRequest.PrinterName) ? setupRequest.PrinterName : Printers.DefaultPrinter ?? setupRequest.PrinterName;
            setup.CopyCount = Math.Max(1, setupRequest.CopyCount);
            setup.ParentDialog = setupRequest.ParentDialog;
            return setup;
        }

        /// <summary>
        /// Shows the PDF of the request.
        /// </summary>
        public void FireOnPreviewClick(PrintRequestContext requestContext)
        {
            // The ticks make the temporary name differ from call to call.
            string file = Path.Combine(Path.GetTempPath(), "Preview " + DateTime.Now.Ticks + ".pdf");
            if (WritePdf(FormsOf(requestContext), file))
            {
                Show(file);
            }
        }

        /// <summary>
        /// Writes the PDF of the request to its SavePDFFileName (and shows it when SavePDFFileView
        /// is set); false when there was nothing to write or it could not be written.
        /// </summary>
        public bool FireOnSavePDFClick(PrintRequestContext requestContext)
        {
            // WritePdf already returns false for an empty file name, so nothing is shown in that
            // case.
            if (!WritePdf(FormsOf(requestContext), requestContext.SavePDFFileName))
            {
                return false;
            }
            if (requestContext.SavePDFFileView)
            {
                Show(requestContext.SavePDFFileName);
            }
            return true;
        }

        /// <summary>
        /// Prints the request's forms on its printer (the default one when it names none).
        /// </summary>
        public bool FireOnPrintClick(PrintRequestContext request)
        {
            // Both checks come before the engine is resolved: no forms or no printer name at all
            // returns false without printing.
            string printList = PrintList(FormsOf(request));
            string printer = string.IsNullOrEmpty(request.PrinterName) ? Printers.DefaultPrinter : request.PrinterName;
            if (printList == null || string.IsNullOrEmpty(printer))
            {
                return false;
            }
            IFilingPrintInterop engine = Ioc.Resolve<IFilingPrintInterop>();
            // Success means the engine's Print returned a non-empty collection; NumCopies is
            // passed on as given, with no lower bound applied here.
            return engine.Print(engine.GetPdf(printList), printer, request.NumCopies).Count > 0;
        }

        public void FireOnPrinterSelectChange(string printerName)
        {
            Printers.DefaultPrinter = printerName;
        }

        /// <summary>
        /// The e-file paperwork (the forms of the return as filed): saved to the context's file
        /// and shown for View and SaveAndView; another action prints it on the default printer.
        /// </summary>
        public bool FireOnEFilePaperworkPDFClick(EFilePaperworkPDFContext context)
        {
            PrintRequestContext request = new PrintRequestContext();
            request.SelectedFormSet = PrintBundle.EFilePaperwork;
            // Any action other than Save, View and SaveAndView prints on the default printer,
            // since the new request names no printer.
            if (context.Action != PDFAction.Save && context.Action != PDFAction.View && context.Action != PDFAction.SaveAndView)
            {
                return FireOnPrintClick(request);
            }
            // Without a file name, the PDF goes to a temporary file named with the current ticks.
            string file = string.IsNullOrEmpty(context.FileName) ? Path.Combine(Path.GetTempPath(), "E-file paperwork " + DateTime.Now.Ticks + ".pdf") : context.FileName;
            if (!WritePdf(FormsOf(request), file))
            {
                return false;
            }
            // Save only writes the file; View and SaveAndView also open it.
            if (context.Action != PDFAction.Save)
            {
                Show(file);
            }
            return true;
        }

        /// <summary>
        /// One page for each form.
        /// </summary>
        public PrintPreviewContext GetPrintPreviewContext(PrintRequestContext request)
        {
            PrintPreviewContext preview = new PrintPreviewContext();
            IList<string> forms = FormsOf(request);
            // The estimate is the number of form addresses, or 0 when FormsOf finds none.
            preview.EstimatedPageCount = forms == null ? 0 : forms.Count;
            return preview;
        }

        /// <summary>
        /// Each Register call replaces the handler stored before; a null argument clears it.
        /// </summary>
        public void RegisterPrintHandler(PrintHandler callback)
        {
            myPrintHandler = callback;
        }

        public void RegisterSavePDFHandler(SavePDFHandler callback)
        {
            mySavePDFHandler = callback;
        }

        public void RegisterEFilePaperworkPDFHandler(EFilePaperworkPDFHandler callback)
        {
            myEFilePaperworkPDFHandler = callback;
        }

        /// <summary>
        /// The registered handler of the print dialog's e-file paperwork button; null when none is.
        /// </summary>
        public EFilePaperworkPDFHandler EFilePaperworkPDFHandler
        {
            get { return myEFilePaperworkPDFHandler; }
        }
        #endregion

        #region helpers
        private static List<ContainerCopyList> AllForms()
        {
            ITaxDataModelService service = TaxDataModelService.Instance;
            TaxReturnProject project = service.ActiveTaxReturnProject;
            // No open return gives an empty list, which every caller treats as nothing to print.
            return project == null ? new List<ContainerCopyList>() : service.EnumerateContainerCopies(new EnumerateContainerCopiesContext(project)).ToList();
        }

        /// <summary>
        /// The addresses of the forms a request prints; null when there is nothing to print. Unless
        /// blank forms are asked for, forms without data are left out.
        /// </summary>
        private IList<string> FormsOf(PrintRequestContext request)
        {
            List<ContainerCopyList> lists;
            // A filtered request prints exactly the lists it carries and ignores SelectedFormSet.
            if (request.FilterFormSet)
            {
                lists = request.PrintList;
            }
            else
            {
                switch (request.SelectedFormSet)
                {
                    case PrintBundle.None:
                        return null;
                    case PrintBundle.TaxReturnOnly:
                        lists = AllForms();
                        foreach (ContainerCopyList list in lists)
                        {
                            // The tax return bundle keeps only the first copy of each list.
                            list.Containers = list.Containers.Take(1).ToList();
                        }
                        break;
                    case PrintBundle.ActiveForm:
                    case PrintBundle.SpecificFormOnly:
                    case PrintBundle.SpecificFormAndSupporting:
                        lists = ActiveFormDocuments;
                        break;
                    default:
                        lists = AllForms();
                        break;
                }
            }
            // Example: with PrintBlankForms false and CheckForDataOnForm true, a copy is kept only
            // when Used is set; setting either flag the other way keeps every copy.
            List<string> forms = lists.SelectMany(l => l.Containers).Where(c => request.PrintBlankForms || !request.CheckForDataOnForm || c.Used).Select(c => c.Address).ToList();
            // Returns null rather than an empty list, so callers test one value for nothing to
            // print.
            return forms.Count == 0 ? null : forms;
        }

        private static string PrintList(IList<string> forms)
        {
            // Also null when no return is open, even if addresses were given.
            return forms == null || TaxDataModelService.Instance.ActiveTaxReturnProject == null ? null : Ioc.Resolve<IFilingPrintInterop>().GetPrintList(forms);
        }

        private static bool WritePdf(IList<string> forms, string fileName)
        {
            string printList = PrintList(forms);
            if (printList == null || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            IFilingPrintInterop engine = Ioc.Resolve<IFilingPrintInterop>();
            byte[] pdf = engine.GetPdf(printList);
            Logger.Instance().Info(engine.SavePdf(pdf, fileName));
            // The engine's SavePdf result is only logged; success is judged by the file existing
            // with exactly as many bytes as the PDF.
            return File.Exists(fileName) && new FileInfo(fileName).Length == pdf.Length;
        }

        private static void Show(string file)
        {
            try
            {
                // Process.Start opens the file with the program the system associates with it; a
                // Win32Exception is logged, not rethrown.
                Process.Start(file);
            }
            catch (Win32Exception e)
            {
                Logger.Instance().Error(e);
            }
        }
        #endregion
    }
}
