/*
 * A modal password prompt for one return file. Each OK gives the typed text to the presenter,
 * which checks it against the file through AuthenticationService. The dialog closes with OK only
 * when that check returns OK; any other result, including CredentialsRequired for an empty box,
 * keeps it open for another try. Cancel or Escape close it with Cancel.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Password dialog for a protected return: OK closes it only with the right password; a wrong
    /// one asks again.
    /// </summary>
    public class PromptForCredentialsView : Form
    {
        private readonly PromptForCredentialsPresenter myPresenter;
        private readonly Label promptLabel = new Label();
        private readonly TextBox passwordText = new TextBox();
        private readonly Label statusLabel = new Label();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public PromptForCredentialsView(PromptForCredentialsPresenter presenter)
        {
            myPresenter = presenter;
            Text = "Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 150);

            promptLabel.SetBounds(12, 12, 336, 36);
            // Path.GetFileName shows only the file's name, not its folder.
            promptLabel.Text = "Enter the password of " + Path.GetFileName(presenter.FileName) + ":";
            passwordText.SetBounds(12, 52, 336, 22);
            passwordText.UseSystemPasswordChar = true;
            statusLabel.SetBounds(12, 80, 336, 20);

            okButton.Text = "OK";
            okButton.SetBounds(176, 112, 80, 26);
            // OK has no DialogResult of its own, so the form stays open unless Submit sets one.
            okButton.Click += delegate { Submit(); };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(268, 112, 80, 26);
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { promptLabel, passwordText, statusLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void Submit()
        {
            // The presenter keeps the credentials tried last, so after OK the caller can read the
            // password that worked from it.
            if (myPresenter.Submit(passwordText.Text) == AuthenticationResultCode.OK)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            statusLabel.Text = "The password is not correct. Try again.";
            // After a failed try the box is emptied and focused for the next attempt.
            passwordText.Clear();
            passwordText.Focus();
        }
    }
}
