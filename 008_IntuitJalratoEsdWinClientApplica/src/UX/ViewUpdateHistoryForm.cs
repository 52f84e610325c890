/*
 * Shows a read-only list of the recorded downloads and installs of updates for the application
 * named by DialogData. On load it opens that application's persistent store and reads every
 * activity for the application's delivery targets. It keeps only download and install activities
 * and adds one row for each, with the package title, the action, the status text from
 * RecentUpdatesForm and the end time. The message line then says either that nothing is on record
 * or how to read the list.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Lists every download and install of the application's updates that is on record.
    /// </summary>
    public class ViewUpdateHistoryForm : BaseForm
    {
        private ListView mHistoryListView;

        public ViewUpdateHistoryForm()
        {
            Text = "Update History";
            mHeaderLabel.Text = "Update history";
            mHistoryListView = AddActivityList(new[] { "Update", "Action", "Status", "Date" }, new[] { 200, 70, 80, 110 });
            AcceptButton = AddButton("Close", DialogResult.OK);
            ClientSize = new System.Drawing.Size(520, 380);
        }

        protected override void OnLoad(EventArgs e)
        {
            string applicationId = DialogData.ApplicationId;
            // The store is located by the application id from DialogData.
            DeliveryPackageDataAccessor accessor = new DeliveryPackageDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId));
            foreach (ActivityBase activity in accessor.GetAllActivities(new UpdateManagerModel(applicationId).GetDeliveryTargets(), null, null, null))
            {
                // Checks, registrations and system events concern no update.
                if (activity is InstallUpdateActivity || activity is DownloadUpdateActivity)
                {
                    // Both kinds kept above are used as UpdateActivity here to reach the package
                    // title.
                    UpdateActivity updateActivity = (UpdateActivity)activity;
                    // The "g" format gives the short date and short time of the current culture.
                    ListViewItem item = new ListViewItem(new string[] {
                        updateActivity.UpdatePackage.DisplayTitle, activity is InstallUpdateActivity ? "Install" : "Download",
                        RecentUpdatesForm.GetStatusText(activity), activity.EndDateTime.ToString("g") });
                    // The tag keeps the whole activity with its row.
                    item.Tag = activity;
                    mHistoryListView.Items.Add(item);
                }
            }
            // The empty-history text is chosen only when no download or install activity was kept.
            mMessageLabel.Text = mHistoryListView.Items.Count == 0
                ? "No updates of " + DialogData.DisplayName + " have been downloaded or installed yet."
                : "The downloads and installs of " + DialogData.DisplayName + "'s updates. Select one to see its details.";
            base.OnLoad(e);
        }
    }
}
