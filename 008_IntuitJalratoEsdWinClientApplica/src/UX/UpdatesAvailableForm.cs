/*
 * Shows a checkable list of update packages and, when the dialog closes with OK, replaces
 * AvailableUpdates with the checked packages. The caller sets AvailableUpdates, and optionally
 * ShowRemindMeLaterOption and DialogData, before the form loads. OnLoad fills the list from them,
 * preselecting every non-optional package and the optional ones marked Selected. Selecting a row
 * shows its summary and, when the package allows it, a link that opens its release notes. Install
 * is enabled only while at least one row is checked. With skipConfirmation, Install is clicked
 * automatically once the form is shown, and OnFormClosed derives UpdateNow and
 * RequiresAdministratorToUpdate from the final result.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Lists the available updates for the user to choose from. OK with <see cref="UpdateNow"/>
    /// means install the checked ones, which <see cref="AvailableUpdates"/> then holds.
    /// </summary>
    public class UpdatesAvailableForm : BaseForm
    {
        /// <summary>
        /// Read only in OnShown, where it decides whether the preselected updates are installed
        /// without waiting for the user.
        /// </summary>
        private readonly bool mSkipConfirmation;
        private ListView mUpdatesListView;
        private TextBox mSummaryTextBox;
        private LinkLabel mReleaseNotesLinkLabel;
        private Button mInstallButton;
        private Button mLaterButton;

        /// <param name="skipConfirmation">Install the preselected updates without asking.</param>
        public UpdatesAvailableForm(bool skipConfirmation)
        {
            mSkipConfirmation = skipConfirmation;
            Text = "Updates Available";
            mHeaderLabel.Text = "Updates are available";
            mUpdatesListView = new ListView();
            mUpdatesListView.View = View.Details;
            mUpdatesListView.CheckBoxes = true;
            mUpdatesListView.FullRowSelect = true;
            mUpdatesListView.HideSelection = false;
            mUpdatesListView.Dock = DockStyle.Fill;
            mUpdatesListView.Columns.Add("Update", 250);
            mUpdatesListView.Columns.Add("Importance", 90);
            mUpdatesListView.Columns.Add("Size", 80);
            // Keeps Install enabled exactly while at least one row is checked, so OK can never
            // close the dialog with an empty choice.
            mUpdatesListView.ItemChecked += delegate { mInstallButton.Enabled = mUpdatesListView.CheckedItems.Count > 0; };
            // Selection, not checking, drives the summary box and the release-notes link.
            mUpdatesListView.SelectedIndexChanged += UpdatesListView_SelectedIndexChanged;
            mSummaryTextBox = new TextBox();
            mSummaryTextBox.Multiline = true;
            mSummaryTextBox.ReadOnly = true;
            mSummaryTextBox.Dock = DockStyle.Bottom;
            mSummaryTextBox.Height = 60;
            mReleaseNotesLinkLabel = new LinkLabel();
            mReleaseNotesLinkLabel.Text = "Release notes";
            mReleaseNotesLinkLabel.Dock = DockStyle.Bottom;
            // Stays hidden until the selected package has release notes to open.
            mReleaseNotesLinkLabel.Visible = false;
            mReleaseNotesLinkLabel.LinkClicked += ReleaseNotesLinkLabel_LinkClicked;
            mBodyPanel.Controls.Add(mUpdatesListView);
            mBodyPanel.Controls.Add(mSummaryTextBox);
            mBodyPanel.Controls.Add(mReleaseNotesLinkLabel);
            // Any close other than OK, this button included, leaves UpdateNow false and
            // AvailableUpdates as given.
            mLaterButton = AddButton("Cancel", DialogResult.Cancel);
            mInstallButton = AddButton("Install Now", DialogResult.OK);
            AcceptButton = mInstallButton;
            CancelButton = mLaterButton;
            ClientSize = new System.Drawing.Size(484, 380);
        }

        /// <summary>The updates offered; after OK, the ones the user checked.</summary>
        public Collection<UpdatePackage> AvailableUpdates { get; set; }

        /// <summary>Offers "Remind Me Later" in place of "Cancel".</summary>
        public bool ShowRemindMeLaterOption { get; set; }

        /// <summary>Whether the user chose to install now.</summary>
        public bool UpdateNow { get; private set; }

        /// <summary>Whether a chosen update needs an administrator the current user is not.</summary>
        public bool RequiresAdministratorToUpdate { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            // DialogData of another type, or none, gives the default header and message.
            UXUpdateDialogData updateDialogData = DialogData as UXUpdateDialogData;
            if (updateDialogData != null && !string.IsNullOrEmpty(updateDialogData.CustomHeaderText))
            {
                mHeaderLabel.Text = updateDialogData.CustomHeaderText;
            }
            // AvailableUpdates must be set before the form loads, because it is counted here and
            // enumerated below. For example, 3 updates for an application displayed as X give "3
            // update(s) for X can be installed. Choose the updates to install."
            mMessageLabel.Text = updateDialogData != null && !string.IsNullOrEmpty(updateDialogData.CustomSubHeaderText)
                ? updateDialogData.CustomSubHeaderText
                : AvailableUpdates.Count + " update(s) for " + DialogData.DisplayName + " can be installed. Choose the updates to install.";
            if (ShowRemindMeLaterOption)
            {
                mLaterButton.Text = "Remind Me Later";
            }
            foreach (UpdatePackage update in AvailableUpdates)
            {
                ListViewItem item = new ListViewItem(new string[] { update.DisplayTitle, update.Importance.ToString(), update.DisplayableContentSize });
                // The tag maps each row back to its package in the selection, link and close
                // handlers.
                item.Tag = update;
                // Optional updates come checked only when the package says so; the others always do.
                item.Checked = update.Importance != UpdateImportance.Optional ||
                    update.OptionalUpdateSelectionType == OptionalUpdateSelectionType.Selected;
                mUpdatesListView.Items.Add(item);
            }
            // When nothing is preselected, for example when every package is optional and
            // unselected, Install starts disabled and skipConfirmation then does nothing.
            mInstallButton.Enabled = mUpdatesListView.CheckedItems.Count > 0;
            if (mUpdatesListView.Items.Count > 0)
            {
                // Selecting the first row raises SelectedIndexChanged, so the summary and link
                // describe that package from the start.
                mUpdatesListView.Items[0].Selected = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // PerformClick closes the dialog through the button's OK result, so OnFormClosed
            // collects the preselected rows just as for a user click.
            if (mSkipConfirmation && mInstallButton.Enabled)
            {
                mInstallButton.PerformClick();
            }
        }

        private void UpdatesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared; that gives null, an
            // empty summary and a hidden link.
            UpdatePackage update = mUpdatesListView.SelectedItems.Count > 0 ? (UpdatePackage)mUpdatesListView.SelectedItems[0].Tag : null;
            mSummaryTextBox.Text = update != null ? update.Summary : "";
            mReleaseNotesLinkLabel.Visible = update != null && update.ReleaseNotesLinkVisible && update.HasReleaseNotes && update.ReleaseNotes != null;
        }

        private void ReleaseNotesLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link is visible only while a row is selected, so a selected item exists when it
            // is clicked.
            UpdatePackage update = (UpdatePackage)mUpdatesListView.SelectedItems[0].Tag;
            try
            {
                // The notes address is handed to the shell. If that fails, the message box shows
                // the address so the user can open it by hand.
                Process.Start(update.ReleaseNotes.ToString());
            }
            catch (Exception)
            {
                MessageBox.Show(this, "The release notes are at " + update.ReleaseNotes, Text);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only an OK result counts as choosing to install.
            UpdateNow = DialogResult == DialogResult.OK;
            if (UpdateNow)
            {
                Collection<UpdatePackage> chosen = new Collection<UpdatePackage>();
                foreach (ListViewItem item in mUpdatesListView.CheckedItems)
                {
                    UpdatePackage update = (UpdatePackage)item.Tag;
                    chosen.Add(update);
                    // Becomes true if any one of the chosen packages needs an administrator.
                    RequiresAdministratorToUpdate |= update.IsAdministratorRequiredToInstall;
                }
                // Cleared when the current user already is an administrator. For example, if one
                // of two chosen packages needs an administrator and the user is not one, the
                // result is true; if the user is an administrator, it is false.
                RequiresAdministratorToUpdate &= !WindowsUtilities.IsCurrentUserRunningAsAnAdmin();
                // Replaces the offered list with the checked subset, in list order.
                AvailableUpdates = chosen;
            }
            base.OnFormClosed(e);
        }
    }
}
