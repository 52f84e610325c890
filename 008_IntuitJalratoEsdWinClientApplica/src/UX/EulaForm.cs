/*
 * Reads the licence text from a local file that the package names and shows it in a read-only rich
 * text box. When the form closes, the answer is recorded on that same package. UpdatePackage must
 * be set before the form loads, because OnLoad and OnFormClosed both use it. OnFormClosed looks
 * only at DialogResult, so any close that leaves a result other than OK is recorded as a decline.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Shows the licence agreement of an update. Accept closes with OK, Decline or closing the
    /// window with Cancel; the answer is recorded on the package.
    /// </summary>
    public class EulaForm : BaseForm
    {
        private RichTextBox mEulaTextBox;
        private Button mAcceptButton;

        public EulaForm()
        {
            Text = "License Agreement";
            mHeaderLabel.Text = "License agreement";
            mEulaTextBox = new RichTextBox();
            mEulaTextBox.ReadOnly = true;
            mEulaTextBox.Dock = DockStyle.Fill;
            mBodyPanel.Controls.Add(mEulaTextBox);
            CancelButton = AddButton("Decline", DialogResult.Cancel);
            mAcceptButton = AddButton("Accept", DialogResult.OK);
            ClientSize = new System.Drawing.Size(520, 420);
        }

        /// <summary>The update whose licence agreement is shown.</summary>
        public UpdatePackage UpdatePackage { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            mMessageLabel.Text = "Read the license agreement of \"" + UpdatePackage.DisplayTitle +
                "\". The update is installed only if you accept it.";
            Uri eula = UpdatePackage.EndUserLicenseAgreement;
            // The text is read only when the URI is a file URI and the file exists. A web address,
            // a null URI or a missing file leads to the not-found text and a disabled Accept
            // button.
            if (eula != null && eula.IsFile && File.Exists(eula.LocalPath))
            {
                string text = File.ReadAllText(eula.LocalPath);
                // A text that starts with the RTF header is loaded as formatted text. Anything
                // else is shown as plain text, because the Rtf property rejects text that is not
                // valid RTF.
                if (text.StartsWith(@"{\rtf", StringComparison.Ordinal))
                {
                    mEulaTextBox.Rtf = text;
                }
                else
                {
                    mEulaTextBox.Text = text;
                }
            }
            else
            {
                // Nothing can be accepted that the user could not read.
                mEulaTextBox.Text = "The license agreement of this update could not be found.";
                mAcceptButton.Enabled = false;
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                UpdatePackage.AcceptEndUserLicenseAgreement();
            }
            else
            {
                UpdatePackage.DeclineEndUserLicenseAgreement();
            }
            base.OnFormClosed(e);
        }
    }
}
