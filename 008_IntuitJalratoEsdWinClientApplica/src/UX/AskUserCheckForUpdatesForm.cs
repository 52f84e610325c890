/*
 * Asks whether to check for updates now, naming the application and its last server check.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Asks the user whether to check for updates now; OK means yes.
    /// </summary>
    public class AskUserCheckForUpdatesForm : BaseForm
    {
        public AskUserCheckForUpdatesForm()
        {
            Text = "Check for Updates";
            mHeaderLabel.Text = "Check for updates now?";
            // Buttons fill the panel right to left, so Not Now, added first, sits rightmost.
            CancelButton = AddButton("Not Now", DialogResult.Cancel);
            AcceptButton = AddButton("Check Now", DialogResult.OK);
            ClientSize = new System.Drawing.Size(420, 170);
        }

        protected override void OnLoad(EventArgs e)
        {
            // DialogData is set only by ApplySkin, so that must be called before the form loads; a
            // missing last check reads never, otherwise the g format gives short date and time in
            // the current culture.
            DateTime? lastCheck = ConfigurationManager.GetSettings(DialogData.ApplicationId).LastServerCheck;
            mMessageLabel.Text = DialogData.DisplayName + " can look for updates on the update server now. Last check: " +
                (lastCheck.HasValue ? lastCheck.Value.ToString("g") : "never") + ".";
            base.OnLoad(e);
        }
    }
}
