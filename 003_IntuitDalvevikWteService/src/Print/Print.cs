using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// User-specified and resultant bundles of forms and documents to print
    /// </summary>
    public enum PrintBundle
    {
        /// <summary>The user wants all the official forms</summary>
        AllOfficial,
        /// <summary>The user wants just the main tax return form</summary>
        TaxReturnOnly,
        /// <summary>The user wants the main tax return form and the tax return worksheets</summary>
        TaxReturnKeyWorksheets,
        /// <summary>The user wants the main tax return form and all worksheets</summary>
        TaxReturnAllWorksheets,
        /// <summary>The user wants just one particular form</summary>
        SpecificFormOnly,
        /// <summary>The user wants just one particular form and its supporting worksheets</summary>
        SpecificFormAndSupporting,
        /// <summary>The resultant bundle involved only the displayed form</summary>
        ActiveForm,
        /// <summary>The user wants the EFile Paperwork document to be printed</summary>
        EFilePaperwork,
        /// <summary>The resultant bundle printed no forms at all</summary>
        None
    }

    /// <summary>
    /// How the user wants to deal with the printed document
    /// </summary>
    public enum PDFAction
    {
        /// <summary>The user wants to view the PDF in Adobe Reader</summary>
        View,
        /// <summary>The user wants to save the PDF to a specified file name</summary>
        Save,
        /// <summary>The user wants to both save the PDF to disk and view the resultant document in Adobe Reader after saving</summary>
        SaveAndView,
        /// <summary>The user wants the document printed</summary>
        Print
    }

    /// <summary>
    /// Chooses which e-filed formsets go into the e-file paperwork.
    /// </summary>
    public enum EFilePaperworkFormsetSelection
    {
        /// <summary>
        /// The values are implicit, from 0 to 2, so reordering the members changes their integers.
        /// </summary>
        AllEFiled,
        EFiledThisSessionOnly,
        List
    }

    /// <summary>
    /// Because we want the fiinal package to be able to say how to print (rather than us saying
    /// how to print), we will allow the final package to register print methods and make the
    /// specified callback functions used, taking into consideration user's Setup choices.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public delegate bool PrintHandler(PrintRequestContext context);
    /// <summary>
    /// Ability to override SavePDF behavior with custom solution. This is to support
    /// Service that want to store PDFs off box or something weird like that.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public delegate bool SavePDFHandler(PrintRequestContext context);
    /// <summary>
    /// Registered through RegisterEFilePaperworkPDFHandler. It returns a bool in the same way as
    /// the print and Save PDF handlers.
    /// </summary>
    public delegate bool EFilePaperworkPDFHandler(EFilePaperworkPDFContext context);

    /// <summary>
    /// Print and PDF operations exposed to the print UI. The Fire methods relay UI clicks to the
    /// back end.
    /// </summary>
    public interface IPrint
	{
        PrinterList Printers { get; }
		
        /// <summary>
		/// Provides a list of FormSetNodes representing the forms and worksheets in the return.
		/// While the order of the formsets in the return is hard-coded, this list is excuted in
		/// the same order they are declared in the TaxReturn form. This enables the forms flow
		/// control component of the rules engine to manage the order of the formsets in the return.
		/// </summary>
		List<FormSetNode> Formsets { get; }

        /// <summary>
        /// Provides list of documents in the return that can be filed.
        /// This includes all printable forms and worksheets.
        /// </summary>
        List<ContainerCopyList> FileableDocuments { get; }

        /// <summary>
        /// Provides list of printable documents in the return that must be retained for taxpayer
        /// records. This list excludes forms and worksheets submitted with return, but includes
        /// things such as entry worksheets and checklists.
        /// </summary>
        List<ContainerCopyList> RecordsDocuments { get; }

        /// <summary>
        /// Provides all of the documents required for a return.  Returns all containers that are elgible for
        /// printable = Mandatory, FormInstance > 0, and (formCopyProperty = Recommended or State)
        /// </summary>
        List<ContainerCopyList> AllDocumentsForRecords { get; }

        /// <summary>
        /// Shares its element type with AllDocumentsForRecords.
        /// </summary>
        List<ContainerCopyList> AllDocumentNodesForRecords { get; }

        /// <summary>
        /// Provides the list of recommended print containers for state and federal.
        /// </summary>
        List<ContainerCopyList> RecommendedDocumentsForRecords { get; }
        /// <summary>
        /// Return list of active forms
        /// </summary>
        List<ContainerCopyList> ActiveFormDocuments { get; }
        /// <summary>
        /// Return the list of all forms.
        /// </summary>
        List<ContainerCopyList> AllFormDocuments { get; }


        void FireOnHelpClick(string helpId);

        /// <summary>
        /// Returns a setup context rather than changing the one passed in.
        /// </summary>
        PrintSetupContext FireOnSetupClick(PrintSetupContext setupRequest);
        void FireOnPreviewClick(PrintRequestContext requestContext);

        /// <summary>
        /// Returns a bool result, like FireOnPrintClick.
        /// </summary>
        bool FireOnSavePDFClick(PrintRequestContext requestContext);

        bool FireOnPrintClick(PrintRequestContext request);
        void FireOnPrinterSelectChange(string printerName);

        bool FireOnEFilePaperworkPDFClick(EFilePaperworkPDFContext context);
            

        PrintPreviewContext GetPrintPreviewContext(PrintRequestContext request);

        ContainerTemplate ActiveForm { get; }

        /// <summary>
        /// Lets the final package supply the print, Save PDF and e-file paperwork PDF behaviour.
        /// </summary>
        void RegisterPrintHandler(PrintHandler callback);
        void RegisterSavePDFHandler(SavePDFHandler callback);
        void RegisterEFilePaperworkPDFHandler(EFilePaperworkPDFHandler callback);
	}
}
