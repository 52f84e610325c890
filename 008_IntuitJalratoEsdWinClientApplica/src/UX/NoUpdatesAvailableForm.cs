using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Tells the user that the check found no updates.
    /// </summary>
    public class NoUpdatesAvailableForm : BaseForm
    {
        public NoUpdatesAvailableForm()
        {
            Text = "Check for Updates";
            AcceptButton = AddButton("OK", DialogResult.OK);
            ClientSize = new System.Drawing.Size(420, 170);
        }

        /// <summary>Whether only critical updates were looked for.</summary>
        public bool CriticalOnly { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            mHeaderLabel.Text = CriticalOnly ? "No critical updates are available" : "No updates are available";
            mMessageLabel.Text = DialogData.DisplayName + " is up to date.";
            base.OnLoad(e);
        }
    }
}
