/*
 * Builds the reminder text from the time since the last server check. Each time the form loads, it
 * stores the current time as the last reminder in the application's settings, whatever button the
 * user then picks.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Reminds the user that no check was made for a while and records the reminder; OK means
    /// check now.
    /// </summary>
    public class RemindUserCheckForUpdatesForm : BaseForm
    {
        public RemindUserCheckForUpdatesForm()
        {
            Text = "Check for Updates";
            mHeaderLabel.Text = "It is time to check for updates";
            CancelButton = AddButton("Remind Me Later", DialogResult.Cancel);
            AcceptButton = AddButton("Check Now", DialogResult.OK);
            ClientSize = new System.Drawing.Size(420, 170);
        }

        protected override void OnLoad(EventArgs e)
        {
            ApplicationSettings settings = ConfigurationManager.GetSettings(DialogData.ApplicationId);
            TimeSpan? sinceLastCheck = settings.TimeSinceLastServerCheck;
            mMessageLabel.Text = sinceLastCheck.HasValue
                ? DialogData.DisplayName + " last checked for updates " + (int)sinceLastCheck.Value.TotalDays + " days ago."
                : DialogData.DisplayName + " has never checked for updates.";
            settings.LastCheckForUpdatesReminder = DateTime.Now;
            base.OnLoad(e);
        }
    }
}
