/*
 * Offers Try Again and Cancel for a missing Internet connection, closing with OK only when a retry
 * finds a connection.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Asks the user to connect to the Internet; it closes with OK once a connection is there.
    /// </summary>
    public class ConnectToInternetForm : BaseForm
    {
        public ConnectToInternetForm()
        {
            Text = "Connect to the Internet";
            mHeaderLabel.Text = "No Internet connection";
            mMessageLabel.Text = "Connect to the Internet, then click Try Again.";
            Button tryAgainButton = new Button();
            tryAgainButton.Text = "Try Again";
            tryAgainButton.AutoSize = true;
            tryAgainButton.Click += delegate
            {
                // A failed check keeps the form open and only changes the message, so the user can
                // retry as often as needed.
                if (OSUtilities.IsConnectedToInternet)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    mMessageLabel.Text = "There is still no Internet connection. Connect to the Internet, then click Try Again.";
                }
            };
            // Cancel is added through AddButton before Try Again, so in the right-to-left button
            // row Cancel sits rightmost and Try Again to its left.
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            mButtonPanel.Controls.Add(tryAgainButton);
            AcceptButton = tryAgainButton;
            ClientSize = new System.Drawing.Size(420, 170);
        }
    }
}
