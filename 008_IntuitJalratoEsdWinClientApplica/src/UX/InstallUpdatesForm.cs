/*
 * Runs one install pass over UpdatesToInstall, starting when the form is first shown. It drops
 * updates whose licence was declined and lets a subscriber veto the run. It then starts an
 * asynchronous download and install on an UpdateManagerModel and mirrors that model's progress in
 * the bar and the message label. The completion handler stores the restart that is needed, the
 * retryable updates and one failed activity for each failing package, then closes the form. While
 * mBusy is set, a close by the user is turned into a cancel request, and the form stays open until
 * the model reports completion.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Downloads and installs the updates whose licence agreement was not declined, showing
    /// progress. It closes with OK when the install ended (<see cref="InstallFailed"/> tells
    /// whether all went well) and with Cancel when the user or the caller canceled it.
    /// </summary>
    public class InstallUpdatesForm : BaseForm
    {
        /// <summary>
        /// Starts as a copy of the given activities, so appending failures never changes the
        /// caller's collection.
        /// </summary>
        private readonly List<UpdateActivity> mTransientActivities;
        private ProgressBar mProgressBar;
        private Button mCancelButton;
        private UpdateManagerModel mModel;
        private Collection<UpdatePackage> mInstalling;
        private bool mBusy;

        /// <param name="transientActivities">The activities of this run so far (declined and deferred updates).</param>
        public InstallUpdatesForm(ReadOnlyCollection<UpdateActivity> transientActivities)
        {
            mTransientActivities = new List<UpdateActivity>(transientActivities);
            Text = "Install Updates";
            mHeaderLabel.Text = "Installing updates";
            mProgressBar = new ProgressBar();
            mProgressBar.Dock = DockStyle.Top;
            mProgressBar.Height = 22;
            mBodyPanel.Controls.Add(mProgressBar);
            mCancelButton = new Button();
            mCancelButton.Text = "Cancel";
            mCancelButton.AutoSize = true;
            mCancelButton.Click += delegate { Cancel(); };
            mButtonPanel.Controls.Add(mCancelButton);
            ClientSize = new System.Drawing.Size(420, 170);
            // Created here so that callers get an empty collection rather than null when nothing
            // fails or nothing runs.
            RetryableUpdates = new Collection<UpdatePackage>();
        }

        public Collection<UpdatePackage> UpdatesToInstall { get; set; }

        /// <summary>Raised when the install itself starts.</summary>
        public event EventHandler InstallInitiated;

        /// <summary>Raised before the install starts; the caller may cancel it.</summary>
        public event EventHandler<CancelEventArgs> UpdateInitiating;

        /// <summary>The restart that the installed updates need.</summary>
        public RestartType RequiredRestartType { get; private set; }

        public bool InstallFailed { get; private set; }

        /// <summary>The failed updates that may be tried again.</summary>
        public Collection<UpdatePackage> RetryableUpdates { get; private set; }

        /// <summary>The activities of this run that are not stored: those given, plus the updates that failed.</summary>
        public ReadOnlyCollection<UpdateActivity> TransientActivities
        {
            // Each read wraps the same list, so a wrapper handed out earlier also shows failures
            // added after it was taken.
            get { return new ReadOnlyCollection<UpdateActivity>(mTransientActivities); }
        }

        /// <summary>Keeps the stronger of the two restarts in <paramref name="requiredRestartType"/>.</summary>
        public static void SetRequiredRestartType(RestartType restartType, ref RestartType requiredRestartType)
        {
            // Relies on the enum's numeric order, where a larger value counts as a stronger
            // restart. A higher value replaces the stored one; an equal or lower value leaves it
            // unchanged.
            if (restartType > requiredRestartType)
            {
                requiredRestartType = restartType;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            mInstalling = new Collection<UpdatePackage>();
            // An update is skipped only when it has a licence and that licence was declined. An
            // update with no licence, or with a licence that was not declined, is installed.
            foreach (UpdatePackage update in UpdatesToInstall)
            {
                if (!(update.HasEndUserLicenseAgreement && update.IsEndUserLicenseAgreementDeclined))
                {
                    mInstalling.Add(update);
                }
            }
            // With nothing to install, the form closes with OK before either event is raised, and
            // InstallFailed stays false.
            if (mInstalling.Count == 0)
            {
                Finish(DialogResult.OK);
                return;
            }
            CancelEventArgs initiating = new CancelEventArgs();
            EventHandler<CancelEventArgs> initiatingHandler = UpdateInitiating;
            if (initiatingHandler != null)
            {
                initiatingHandler(this, initiating);
            }
            // A veto closes the form with Cancel before mBusy is set and before any model exists.
            if (initiating.Cancel)
            {
                Finish(DialogResult.Cancel);
                return;
            }
            EventHandler initiatedHandler = InstallInitiated;
            if (initiatedHandler != null)
            {
                initiatedHandler(this, EventArgs.Empty);
            }
            mMessageLabel.Text = "Downloading and installing " + mInstalling.Count + " update(s)...";
            // Set before the asynchronous call, so that a close request from this point on becomes
            // a cancel instead of a close.
            mBusy = true;
            mModel = new UpdateManagerModel(DialogData.ApplicationId);
            mModel.DownloadUpdatesProgressChanged += delegate(object sender, DownloadUpdatesProgressChangedEventArgs args)
            {
                ShowProgress("Downloading updates...", args.ProgressPercentage);
            };
            mModel.InstallUpdatesProgressChanged += delegate(object sender, InstallUpdatesProgressChangedEventArgs args)
            {
                ShowProgress(args.WaitingForInstallerService ? "Waiting for the installer..." : "Installing updates...", args.ProgressPercentage);
            };
            mModel.InstallUpdatesCompleted += Model_InstallUpdatesCompleted;
            // The results come back through the progress events and through
            // Model_InstallUpdatesCompleted, which ends the form.
            mModel.InstallUpdatesAsync(mInstalling, new Win32Window(Handle));
        }

        private void ShowProgress(string text, int percentage)
        {
            // Once Cancel has disabled the button, the "Canceling..." text stays in place and only
            // the bar moves.
            if (mCancelButton.Enabled)
            {
                mMessageLabel.Text = text;
            }
            // Clamped to the bar's default range of 0 to 100, because setting Value outside
            // Minimum and Maximum throws. For example, 105 shows as 100 and -3 shows as 0.
            mProgressBar.Value = Math.Max(0, Math.Min(100, percentage));
        }

        private void Model_InstallUpdatesCompleted(object sender, InstallUpdatesCompletedEventArgs e)
        {
            // Cleared first so that the Close in Finish is not held back by OnFormClosing.
            mBusy = false;
            // Stored before the cancel check, so a canceled run also reports its restart type.
            RequiredRestartType = e.RequiredRestartType;
            if (e.Cancelled)
            {
                Finish(DialogResult.Cancel);
                return;
            }
            // An error still ends with OK, not Cancel. Callers detect a failure through
            // InstallFailed, RetryableUpdates and TransientActivities.
            if (e.Error != null)
            {
                InstallFailed = true;
                foreach (UpdatePackage update in mModel.RetryableUpdates)
                {
                    RetryableUpdates.Add(update);
                }
                AddFailedActivities(e.Error);
            }
            Finish(DialogResult.OK);
        }

        /// <summary>One failed activity for each update the error names.</summary>
        private void AddFailedActivities(Exception error)
        {
            UpdatePackageErrorSummaryException summary = error as UpdatePackageErrorSummaryException;
            // Only a summary exception names single packages. Any other error gives an empty
            // array, so no activity is added for it, although InstallFailed is still set.
            UpdatePackageError[] packageErrors = summary != null ? summary.PackageErrors : new UpdatePackageError[0];
            foreach (UpdatePackageError packageError in packageErrors)
            {
                // Each error is matched to this run's updates by unique id. Two errors naming the
                // same update give that update two activities.
                foreach (UpdatePackage update in mInstalling)
                {
                    if (update.GetUniqueId() == packageError.UpdatePackageUniqueId)
                    {
                        InstallUpdateActivity activity = new InstallUpdateActivity();
                        activity.SetUpdatePackage(update);
                        activity.SetError(packageError.Error);
                        activity.SetErrorMessage(packageError.Error.Message);
                        activity.SetEndDateTime(DateTime.Now);
                        mTransientActivities.Add(activity);
                    }
                }
            }
        }

        private void Cancel()
        {
            // The button is disabled first, so OnFormClosing sends no second cancel request. The
            // form closes only when the model reports completion.
            mCancelButton.Enabled = false;
            mMessageLabel.Text = "Canceling...";
            mModel.CancelAsync();
        }

        private void Finish(DialogResult result)
        {
            DialogResult = result;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window while the install runs cancels it; the form closes when it stops.
            if (mBusy && e.CloseReason == CloseReason.UserClosing)
            {
                // Only a close by the user is blocked. Closes for other reasons, and any close
                // once mBusy is cleared, go ahead.
                e.Cancel = true;
                if (mCancelButton.Enabled)
                {
                    Cancel();
                }
            }
            base.OnFormClosing(e);
        }
    }
}
