/*
 * A fixed-size dialog that takes a new password twice and gives it to AuthenticationService as the
 * open return's credentials, or removes the protection through it. OK and Remove set
 * DialogResult.OK, which closes a modal dialog; Cancel and Escape close it with Cancel; a mismatch
 * keeps it open and shows a message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Sets or removes the password of the open return; it applies when the return is next saved.
    /// </summary>
    public class ModifyCredentialsView : Form
    {
        private readonly TextBox passwordText = new TextBox();
        private readonly TextBox confirmText = new TextBox();
        private readonly Label statusLabel = new Label();
        private readonly Button okButton = new Button();
        private readonly Button removeButton = new Button();
        private readonly Button cancelButton = new Button();

        public ModifyCredentialsView()
        {
            Text = "Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 170);

            Label passwordLabel = new Label();
            passwordLabel.Text = "New password:";
            passwordLabel.SetBounds(12, 16, 110, 20);
            passwordText.SetBounds(128, 12, 220, 22);
            passwordText.UseSystemPasswordChar = true;
            Label confirmLabel = new Label();
            confirmLabel.Text = "Confirm:";
            confirmLabel.SetBounds(12, 48, 110, 20);
            confirmText.SetBounds(128, 44, 220, 22);
            confirmText.UseSystemPasswordChar = true;
            statusLabel.SetBounds(12, 80, 336, 36);

            okButton.Text = "OK";
            okButton.SetBounds(84, 132, 80, 26);
            // OK checks the input first; DialogResult is set only inside SetPassword, so a failed
            // check leaves the dialog open.
            okButton.Click += delegate { SetPassword(); };
            removeButton.Text = "Remove";
            removeButton.SetBounds(176, 132, 80, 26);
            removeButton.Click += delegate
            {
                // Remove ignores both text boxes; AuthenticationService also resets its kept
                // credentials to empty ones after the file protection service drops the password.
                AuthenticationService.Instance.RemoveCredentials();
                DialogResult = DialogResult.OK;
            };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(268, 132, 80, 26);
            // The button's own DialogResult closes the modal dialog with Cancel without needing a
            // handler.
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { passwordLabel, passwordText, confirmLabel, confirmText, statusLabel, okButton, removeButton, cancelButton });
            // Enter clicks OK and Escape clicks Cancel.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void SetPassword()
        {
            // An empty password is refused here, so this path never clears protection; only Remove
            // does that. Example: 'abc' and 'abd' differ, so the message shows and nothing
            // changes.
            if (passwordText.Text.Length == 0 || passwordText.Text != confirmText.Text)
            {
                statusLabel.Text = "Enter the same password twice.";
                return;
            }
            // The setter throws when no return is open, and it passes the password to the return
            // only while AuthenticationSupported is true.
            AuthenticationService.Instance.Credentials = new AuthenticationCredentialsData(passwordText.Text, string.Empty, -1);
            DialogResult = DialogResult.OK;
        }
    }
}
