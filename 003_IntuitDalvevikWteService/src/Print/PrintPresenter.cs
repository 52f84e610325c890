using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// What the print and Save PDF dialogs offer and do: the form sets, the printers, and the
    /// requests they send to the print service.
    /// </summary>
    public class PrintPresenter
    {
        public PrintPresenter()
        {
            PrintFormSetFromCore = new List<ContainerCopyList>();
        }

        /// <summary>
        /// The help topic of the dialog.
        /// </summary>
        public string HelpId { get; set; }

        /// <summary>
        /// Only the forms of PrintFormSetFromCore are printed (the engine asked for them).
        /// </summary>
        public bool FilterFormSet { get; set; }

        public List<ContainerCopyList> PrintFormSetFromCore { get; set; }

        /// <summary>
        /// Only the documents that can be filed.
        /// </summary>
        public bool IsFileableOnly { get; set; }

        public List<FormSetNode> Formsets
        {
            get { return PrintService.Instance.Formsets; }
        }

        public PrinterList Printers
        {
            get { return PrintService.Instance.Printers; }
        }

        public bool CanPrintEFilePaperwork
        {
            get { return PrintService.Instance.EFilePaperworkPDFHandler != null; }
        }

        public PrintRequestContext Request(PrintBundle bundle)
        {
            PrintRequestContext request = new PrintRequestContext();
            request.SelectedFormSet = bundle;
            request.IsFileableOnly = IsFileableOnly;
            request.FilterFormSet = FilterFormSet;
            if (FilterFormSet)
            {
                request.PrintList = PrintFormSetFromCore;
            }
            return request;
        }

        public bool Print(PrintBundle bundle, string printerName, int copies)
        {
            PrintRequestContext request = Request(bundle);
            request.PrinterName = printerName;
            request.NumCopies = copies;
            return PrintService.Instance.FireOnPrintClick(request);
        }

        public bool SavePdf(PrintBundle bundle, string fileName)
        {
            PrintRequestContext request = Request(bundle);
            request.SavePDFFileName = fileName;
            return PrintService.Instance.FireOnSavePDFClick(request);
        }

        /// <summary>
        /// Asks the registered handler for the e-file paperwork.
        /// </summary>
        public bool PrintEFilePaperwork()
        {
            return CanPrintEFilePaperwork && PrintService.Instance.EFilePaperworkPDFHandler(new EFilePaperworkPDFContext());
        }

        public void ShowHelp()
        {
            PrintService.Instance.FireOnHelpClick(HelpId);
        }

        /// <summary>
        /// The suggested PDF name: the return's file with the .pdf extension, or the return's name
        /// (an unsaved one: its form set's) in the documents folder.
        /// </summary>
        public string DefaultPdfFileName
        {
            get
            {
                TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
                if (project == null)
                {
                    return string.Empty;
                }
                if (!string.IsNullOrEmpty(project.PersistenceName))
                {
                    return System.IO.Path.ChangeExtension(project.PersistenceName, ".pdf");
                }
                string name = project.Name;
                if (string.IsNullOrEmpty(name))
                {
                    // A return not saved yet is called after its form set.
                    name = TaxDataModelService.Instance.EnumerateGroupTemplates(new EnumerateGroupTemplatesContext(project.RuntimeId) { TaxReturnProjectId = project.Id })[0].LongName;
                }
                return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), name + ".pdf");
            }
        }
    }
}
