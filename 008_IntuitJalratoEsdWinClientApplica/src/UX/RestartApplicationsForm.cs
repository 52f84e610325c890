/*
 * Lists the titles of InstalledUpdates. When the form closes with OK, it calls RestartApplications
 * on each of those updates in list order; any other close leaves them alone. InstalledUpdates must
 * be set before the form loads, because both steps enumerate it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Offers to start again the applications that the install closed; OK starts them.
    /// </summary>
    public class RestartApplicationsForm : BaseForm
    {
        private ListBox mUpdatesListBox;

        public RestartApplicationsForm()
        {
            Text = "Restart Applications";
            mHeaderLabel.Text = "The updates are installed";
            mMessageLabel.Text = "Applications were closed to install these updates. Start them again now?";
            mUpdatesListBox = new ListBox();
            mUpdatesListBox.Dock = DockStyle.Fill;
            mBodyPanel.Controls.Add(mUpdatesListBox);
            CancelButton = AddButton("Close", DialogResult.Cancel);
            AcceptButton = AddButton("Restart Applications", DialogResult.OK);
            ClientSize = new System.Drawing.Size(440, 260);
        }

        public Collection<UpdatePackage> InstalledUpdates { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            foreach (UpdatePackage update in InstalledUpdates)
            {
                mUpdatesListBox.Items.Add(update.DisplayTitle);
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // The same collection that filled the list is enumerated here, so the updates
                // restarted match the titles shown unless the caller changed the collection in the
                // meantime.
                foreach (UpdatePackage update in InstalledUpdates)
                {
                    update.RestartApplications();
                }
            }
            base.OnFormClosed(e);
        }
    }
}
