using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Tells the user that the computer must restart to finish the install; OK means restart now.
    /// </summary>
    public class RestartRequiredForm : BaseForm
    {
        public RestartRequiredForm()
        {
            Text = "Restart Required";
            mHeaderLabel.Text = "Restart your computer";
            mMessageLabel.Text = "Your computer must be restarted to finish installing the updates.";
            CancelButton = AddButton("Restart Later", DialogResult.Cancel);
            AcceptButton = AddButton("Restart Now", DialogResult.OK);
            ClientSize = new System.Drawing.Size(420, 170);
        }
    }
}
