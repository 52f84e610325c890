/*
 * Builds the print dialog's controls by hand and sends every action to one PrintPresenter, which
 * holds the options and forwards requests to PrintService. The FormSetList inside reads the same
 * presenter for its choices and gives back the chosen bundle, which the print and Save PDF buttons
 * pass on when clicked. A successful print or save sets DialogResult to OK, which closes the modal
 * dialog; a failed print leaves it open with a message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    /// <summary>
    /// Print dialog: which forms, which printer, how many copies; it can also save the forms as
    /// PDF and ask for the e-file paperwork.
    /// </summary>
    public class PrintView : Form
    {
        private readonly PrintPresenter myPresenter = new PrintPresenter();
        private readonly FormSetList formsetList;
        private readonly ComboBox printerBox = new ComboBox();
        private readonly NumericUpDown copiesBox = new NumericUpDown();
        private readonly Label statusLabel = new Label();
        private readonly Button printButton = new Button();
        private readonly Button pdfButton = new Button();
        private readonly Button paperworkButton = new Button();
        private readonly Button helpButton = new Button();
        private readonly Button cancelButton = new Button();

        public PrintView(bool isFileableOnly, PrintBundle selectedFormSet)
        {
            myPresenter.IsFileableOnly = isFileableOnly;
            Text = "Print";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 260);

            formsetList = new FormSetList(myPresenter, selectedFormSet);
            formsetList.SetBounds(12, 12, 416, 100);

            Label printerLabel = new Label();
            printerLabel.Text = "Printer:";
            printerLabel.SetBounds(12, 124, 70, 20);
            printerBox.DropDownStyle = ComboBoxStyle.DropDownList;
            printerBox.SetBounds(88, 120, 340, 22);
            foreach (string name in myPresenter.Printers.Names)
            {
                printerBox.Items.Add(name);
            }
            // If the default printer is not among the names, the box keeps no selection; the null
            // name that Print then sends makes the service use its default printer.
            printerBox.SelectedItem = myPresenter.Printers.DefaultPrinter;
            Label copiesLabel = new Label();
            copiesLabel.Text = "Copies:";
            copiesLabel.SetBounds(12, 156, 70, 20);
            copiesBox.SetBounds(88, 152, 60, 22);
            // Copies are limited to 1–99, so the cast at the print call never gives zero.
            copiesBox.Minimum = 1;
            copiesBox.Maximum = 99;
            statusLabel.SetBounds(12, 184, 416, 30);
            if (printerBox.Items.Count == 0)
            {
                statusLabel.Text = "No printer is installed.";
            }

            printButton.Text = "Print";
            printButton.SetBounds(12, 222, 76, 26);
            // Without any installed printer, the Print button stays disabled and the status line
            // says why.
            printButton.Enabled = printerBox.Items.Count > 0;
            printButton.Click += delegate
            {
                if (myPresenter.Print(formsetList.Bundle, (string)printerBox.SelectedItem, (int)copiesBox.Value))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    // The service returns false both when there is nothing to print and when the
                    // engine reports an empty print result, and this one message covers both.
                    statusLabel.Text = "There was nothing to print.";
                }
            };
            pdfButton.Text = "Save PDF...";
            pdfButton.SetBounds(96, 222, 84, 26);
            pdfButton.Click += delegate
            {
                // The Save PDF dialog shares this presenter, so options set on it carry over; an
                // OK there closes this dialog too.
                using (SavePDFView view = new SavePDFView(myPresenter, isFileableOnly, formsetList.Bundle))
                {
                    if (view.ShowDialog(this) == DialogResult.OK)
                    {
                        DialogResult = DialogResult.OK;
                    }
                }
            };
            paperworkButton.Text = "E-file paperwork";
            paperworkButton.SetBounds(188, 222, 110, 26);
            // Enabled only while a paperwork handler is registered; the handler's result is
            // ignored here.
            paperworkButton.Enabled = myPresenter.CanPrintEFilePaperwork;
            paperworkButton.Click += delegate { myPresenter.PrintEFilePaperwork(); };
            helpButton.Text = "Help";
            helpButton.SetBounds(306, 222, 56, 26);
            helpButton.Click += delegate { myPresenter.ShowHelp(); };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(368, 222, 60, 26);
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { formsetList, printerLabel, printerBox, copiesLabel, copiesBox, statusLabel, printButton, pdfButton, paperworkButton, helpButton, cancelButton });
            // Enter prints and Escape cancels.
            AcceptButton = printButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Lets the caller set the presenter's other options, such as HelpId and FilterFormSet,
        /// before showing the dialog.
        /// </summary>
        public PrintPresenter PrintViewPresenter
        {
            get { return myPresenter; }
        }
    }

    /// <summary>
    /// The form sets to choose from; when the engine gave the forms, they are printed instead.
    /// </summary>
    internal class FormSetList : ListBox
    {
        private readonly PrintPresenter myPresenter;

        public FormSetList(PrintPresenter presenter, PrintBundle selected)
        {
            myPresenter = presenter;
            DisplayMember = "Description";
            foreach (FormSetNode node in presenter.Formsets)
            {
                Items.Add(node);
                // The node whose bundle matches the requested one is selected; otherwise the first
                // node is.
                if (node.SetID == selected)
                {
                    SelectedItem = node;
                }
            }
            if (SelectedItem == null && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        public PrintBundle Bundle
        {
            // No selection gives PrintBundle.None, for which the service finds nothing to print.
            get { return SelectedItem == null ? PrintBundle.None : ((FormSetNode)SelectedItem).SetID; }
        }
    }
}
