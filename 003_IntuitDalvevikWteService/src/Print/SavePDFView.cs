/*
 * A fixed-size dialog for saving forms as a PDF: the user picks forms in a FormSetList built on
 * the shared presenter and types or browses for a target path. The presenter gets the
 * fileable-only flag before the list is built. Save hands the list's Bundle and the text box path
 * to the presenter's SavePdf. On true the dialog closes with OK; on false it stays open and shows
 * a message, so the user can change the path and try again. Browse fills a save-file dialog from
 * the current path and copies the chosen name back.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// Saves forms of the return as a PDF file: which forms and the file name.
    /// </summary>
    public class SavePDFView : Form
    {
        private readonly PrintPresenter myPresenter;
        private readonly FormSetList formsetList;
        private readonly TextBox fileText = new TextBox();
        private readonly Button browseButton = new Button();
        private readonly Label statusLabel = new Label();
        private readonly Button saveButton = new Button();
        private readonly Button cancelButton = new Button();

        /// <summary>
        /// Creates its own PrintPresenter, for callers that do not share one.
        /// </summary>
        public SavePDFView(bool isFileableOnly, PrintBundle selectedFormSet)
            : this(new PrintPresenter(), isFileableOnly, selectedFormSet)
        {
        }

        public SavePDFView(PrintPresenter presenter, bool isFileableOnly, PrintBundle selectedFormSet)
        {
            myPresenter = presenter;
            // Set before the FormSetList is created at the next step, so the list, built from the
            // same presenter, is made with the flag already in place.
            myPresenter.IsFileableOnly = isFileableOnly;
            Text = "Save as PDF";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 220);

            formsetList = new FormSetList(presenter, selectedFormSet);
            formsetList.SetBounds(12, 12, 416, 100);
            fileText.SetBounds(12, 122, 330, 22);
            // The path starts as the presenter's default and can then be edited freely; Save sends
            // whatever text is in the box.
            fileText.Text = presenter.DefaultPdfFileName;
            browseButton.Text = "Browse...";
            browseButton.SetBounds(348, 121, 80, 24);
            browseButton.Click += delegate { Browse(); };
            statusLabel.SetBounds(12, 152, 416, 30);

            saveButton.Text = "Save";
            saveButton.SetBounds(268, 184, 76, 26);
            saveButton.Click += delegate
            {
                // Assigning DialogResult closes a modal form, so only a true result ends the
                // dialog.
                if (myPresenter.SavePdf(formsetList.Bundle, fileText.Text))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    statusLabel.Text = "The PDF was not saved: there were no forms to save, or the file could not be written.";
                }
            };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(352, 184, 76, 26);
            // Cancel closes the dialog through its DialogResult alone and needs no click handler.
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { formsetList, fileText, browseButton, statusLabel, saveButton, cancelButton });
            // Enter triggers Save and Escape triggers Cancel.
            AcceptButton = saveButton;
            CancelButton = cancelButton;
        }

        private void Browse()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "PDF files (*.pdf)|*.pdf";
                // Only the name part goes into the dialog, e.g. "C:\Returns\return.pdf" gives the
                // name "return.pdf" and, below, the folder "C:\Returns".
                dialog.FileName = Path.GetFileName(fileText.Text);
                // An empty box is skipped first. A bare name such as "return.pdf" has no directory
                // part, which Directory.Exists rejects, so the dialog keeps its own default
                // folder.
                if (fileText.Text.Length > 0 && Directory.Exists(Path.GetDirectoryName(fileText.Text)))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(fileText.Text);
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Only OK copies the choice back; cancelling the browse leaves the typed path
                    // unchanged.
                    fileText.Text = dialog.FileName;
                }
            }
        }
    }
}
