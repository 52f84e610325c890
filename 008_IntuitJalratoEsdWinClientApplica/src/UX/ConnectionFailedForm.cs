/*
 * Reports that the update server was unreachable, showing the error message in a read-only box;
 * Try Again closes with OK and Cancel with Cancel.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Tells the user that the update server could not be reached; OK means try again.
    /// </summary>
    public class ConnectionFailedForm : BaseForm
    {
        private TextBox mErrorTextBox;

        public ConnectionFailedForm()
        {
            Text = "Check for Updates";
            mHeaderLabel.Text = "Could not connect to the update server";
            mMessageLabel.Text = "Check your Internet connection, then click Try Again.";
            mErrorTextBox = new TextBox();
            mErrorTextBox.Multiline = true;
            mErrorTextBox.ReadOnly = true;
            mErrorTextBox.Dock = DockStyle.Fill;
            mBodyPanel.Controls.Add(mErrorTextBox);
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("Try Again", DialogResult.OK);
            ClientSize = new System.Drawing.Size(440, 230);
        }

        /// <summary>
        /// Must be set before the form loads to be shown; when left null the box stays empty.
        /// </summary>
        public NetworkCommunicationException Error { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            if (Error != null)
            {
                mErrorTextBox.Text = Error.Message;
            }
            // Base OnLoad runs last, after the text is filled, and is where BaseForm adds the form
            // to its open-form list.
            base.OnLoad(e);
        }
    }
}
