/*
 * Fills a three-column list with one row per update activity and tags each row with its activity.
 * The header changes depending on whether the list shows the current run. When RecentUpdates is
 * not set before loading, the form reads the application's recent activities through
 * UpdateManagerModel and sorts them. With skipConfirmation the list is still filled, but the form
 * closes with OK as soon as it is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Shows the outcome of recent updates: those of the current run when given, else the
    /// installs the user has not seen yet (reading them marks them seen).
    /// </summary>
    public class RecentUpdatesForm : BaseForm
    {
        private readonly bool mSkipConfirmation;
        private ListView mUpdatesListView;

        /// <param name="skipConfirmation">Close at once instead of showing the results.</param>
        public RecentUpdatesForm(bool skipConfirmation)
        {
            mSkipConfirmation = skipConfirmation;
            Text = "Recent Updates";
            mUpdatesListView = AddActivityList(new[] { "Update", "Status", "Date" }, new[] { 230, 90, 120 });
            AcceptButton = AddButton("Close", DialogResult.OK);
            ClientSize = new System.Drawing.Size(484, 360);
        }

        /// <summary>Whether the updates shown are those of the current run.</summary>
        public bool IsCurrent { get; set; }

        public ReadOnlyCollection<UpdateActivity> RecentUpdates { get; set; }

        /// <summary>Failures first, then the newest.</summary>
        public static ReadOnlyCollection<UpdateActivity> SortRecentUpdates(ReadOnlyCollection<UpdateActivity> recentUpdates)
        {
            List<UpdateActivity> sorted = new List<UpdateActivity>(recentUpdates);
            sorted.Sort(delegate(UpdateActivity a, UpdateActivity b)
            {
                // Comparing b to a puts failures before successes, and ties are ordered newest end
                // time first. For example, a failure from Monday comes before a success from
                // Tuesday.
                int byFailure = b.IsFailure.CompareTo(a.IsFailure);
                return byFailure != 0 ? byFailure : b.EndDateTime.CompareTo(a.EndDateTime);
            });
            return new ReadOnlyCollection<UpdateActivity>(sorted);
        }

        /// <summary>What the user reads for an activity's outcome.</summary>
        public static string GetStatusText(ActivityBase activity)
        {
            // The checks run in this order, so an activity flagged both successful and canceled
            // reads "Succeeded". Any unmatched case reads "Failed".
            if (activity.IsSuccessful) return "Succeeded";
            if (activity.IsCancel) return "Canceled";
            if (activity.ResultCode == ActivityStatus.Postponed) return "Postponed";
            return "Failed";
        }

        protected override void OnLoad(EventArgs e)
        {
            // A list set by the caller is shown in the caller's order; only a list loaded here is
            // sorted.
            if (RecentUpdates == null)
            {
                RecentUpdates = SortRecentUpdates(new UpdateManagerModel(DialogData.ApplicationId).RecentUpdateActivities);
            }
            mHeaderLabel.Text = IsCurrent ? "Update results" : "Recent updates";
            mMessageLabel.Text = RecentUpdates.Count == 0
                ? "No updates were installed recently."
                : "These updates of " + DialogData.DisplayName + " were processed. Select one to see its details.";
            foreach (UpdateActivity activity in RecentUpdates)
            {
                ListViewItem item = new ListViewItem(new string[] {
                    activity.UpdatePackage.DisplayTitle, GetStatusText(activity),
                    activity.EndDateTime == DateTime.MinValue ? "" : activity.EndDateTime.ToString("g") });
                item.Tag = activity;
                mUpdatesListView.Items.Add(item);
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (mSkipConfirmation)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
