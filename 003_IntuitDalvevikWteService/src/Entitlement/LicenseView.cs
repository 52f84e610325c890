/*
 * Builds the licence dialog around its own LicensePresenter: the read-only box shows the
 * presenter's text, read once when the dialog is built, and each button goes through the
 * presenter. The presenter stores the choice in its static flag and returns the value that becomes
 * the form's DialogResult, which closes a modal dialog. Because the flag is static, the choice
 * made here is what LicensePresenter.IsShowLicense reports afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Licence agreement dialog: closes with OK when the user accepts and Cancel when the user
    /// declines.
    /// </summary>
    public class LicenseView : Form
    {
        private readonly LicensePresenter myPresenter = new LicensePresenter();
        private readonly TextBox licenseText = new TextBox();
        private readonly Button acceptButton = new Button();
        private readonly Button declineButton = new Button();

        public LicenseView()
        {
            Text = "License Agreement";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            // With no control box the title bar gives no way to close, so the dialog ends only
            // through the two buttons or the keys mapped to them below.
            ControlBox = false;
            ClientSize = new Size(560, 420);

            licenseText.Multiline = true;
            licenseText.ReadOnly = true;
            licenseText.ScrollBars = ScrollBars.Vertical;
            licenseText.SetBounds(12, 12, 536, 358);
            licenseText.Text = myPresenter.LicenseText;

            acceptButton.Text = "I Accept";
            acceptButton.SetBounds(356, 382, 92, 26);
            acceptButton.Click += delegate { DialogResult = myPresenter.Accept(); };
            declineButton.Text = "I Decline";
            declineButton.SetBounds(456, 382, 92, 26);
            declineButton.Click += delegate { DialogResult = myPresenter.Decline(); };

            Controls.AddRange(new Control[] { licenseText, acceptButton, declineButton });
            // Enter clicks Accept and Escape clicks Decline, so closing by keyboard still goes
            // through the presenter and updates its flag.
            AcceptButton = acceptButton;
            CancelButton = declineButton;
        }
    }
}
