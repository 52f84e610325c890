/*
 * Shows the accounts that data was imported from as a checked list and removes the checked ones
 * when Remove is pressed. The account list is copied once from the import service when the form is
 * built. The list's item positions match that copy, which is how a checked row finds its account.
 * With no service or no accounts, the form shows one disabled placeholder row and a disabled
 * Remove button.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Lists the accounts data was imported from (as the import service keeps them); Remove takes
    /// the checked ones and their data out of the return.
    /// </summary>
    public class RemoveImportView : Form
    {
        /// <summary>
        /// TryResolve may return null; the list then stays empty and the service is never called.
        /// </summary>
        private readonly IImportService myService = Ioc.TryResolve<IImportService>();
        private readonly List<ImportSourceAccounts> myAccounts = new List<ImportSourceAccounts>();
        private readonly CheckedListBox accountList = new CheckedListBox();
        private readonly Button removeButton = new Button();
        private readonly Button closeButton = new Button();

        public RemoveImportView()
        {
            Text = "Remove Imported Data";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(380, 240);

            accountList.SetBounds(12, 12, 356, 180);
            accountList.CheckOnClick = true;
            if (myService != null)
            {
                myAccounts.AddRange(myService.ImportSourceAccountList);
            }
            // Items are added in the same order as myAccounts, so item i is account i; the click
            // handler relies on this.
            foreach (ImportSourceAccounts account in myAccounts)
            {
                // An account with no description is shown by its file name.
                accountList.Items.Add(account.Description ?? account.FileName);
            }
            if (myAccounts.Count == 0)
            {
                // The placeholder has no matching account; disabling the list and the Remove
                // button keeps it from being checked and removed.
                accountList.Items.Add("No data was imported into this return.");
                accountList.Enabled = false;
            }

            removeButton.Text = "Remove";
            removeButton.SetBounds(196, 204, 80, 26);
            // Remove is enabled only when accounts were loaded, and accounts load only when the
            // service resolved, so the handler below never calls a null service.
            removeButton.Enabled = myAccounts.Count > 0;
            removeButton.Click += delegate
            {
                foreach (int index in accountList.CheckedIndices)
                {
                    myService.RemoveSourceAccount(myAccounts[index]);
                }
                // Setting DialogResult closes a modal form and reports OK to the caller, even when
                // nothing was checked.
                DialogResult = DialogResult.OK;
            };
            closeButton.Text = "Close";
            closeButton.SetBounds(288, 204, 80, 26);
            // Close returns Cancel; as the CancelButton it also answers the Esc key.
            closeButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { accountList, removeButton, closeButton });
            CancelButton = closeButton;
        }
    }
}
