/*
 * Holds the settings for one print or save-to-PDF request. The constructor gives every option a
 * default, such as one copy, an empty printer name, no selected bundle and data checks on, so
 * callers change only what differs.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    public class PrintRequestContext
    {
        public PrintRequestContext()
        {
            PrinterName = "";
            PrintList = new List<ContainerCopyList>();
            NumCopies = 1;
            HasMiniWorksheets = false;
            CheckForDataOnForm = true;
            CheckForDataOnMini = true;
            PrintBlankForms = false;
            SsnOnFileingOnly = false;
            PrintForward = true;
            IsFileableOnly = false;

            SelectedFormSet = PrintBundle.None;
            FilterFormSet = false;
            SavePDFFileName = "";
            SavePDFFileView = false;
        }

        public bool IsFileableOnly { get; set; }

        public string PrinterName { get; set; }

        public string SavePDFFileName { get; set; }

        public bool SavePDFFileView { get; set; }

        /// <summary>
        /// The setter takes any list, including null; only NumCopies validates its input.
        /// </summary>
        public List<ContainerCopyList> PrintList { get; set; }

        private const int MINIMUM_COPY_COUNT = 1;
        private int myNumCopies;

        public int NumCopies
        {
            get { return myNumCopies; }
            set
            {
                // Rejects zero or negative counts with ArgumentException before storing, so 0
                // throws and 3 is kept; the constructor's value of 1 passes this check.
                if (value >= MINIMUM_COPY_COUNT) myNumCopies = value;
                else throw new System.ArgumentException(string.Format("Must be at least {0}.", MINIMUM_COPY_COUNT), "value");
            }
        }

        public bool HasMiniWorksheets { get; set; }

        public PrintBundle SelectedFormSet { get; set; }

        public bool PrintForward { get; set; }

        public bool CheckForDataOnForm { get; set; }

        public bool CheckForDataOnMini { get; set; }

        public bool PrintBlankForms { get; set; }

        public bool SsnOnFileingOnly { get; set; }

        public bool FilterFormSet { get; set; }
    }
}
