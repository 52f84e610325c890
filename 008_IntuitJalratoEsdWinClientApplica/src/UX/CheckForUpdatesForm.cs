using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Checks the update server for updates while showing progress. It closes with OK when the
    /// check ended, successfully or with <see cref="ConnectionFailed"/>, and with Cancel when the
    /// user canceled; a canceled check finishes in the background and is ignored.
    /// </summary>
    public class CheckForUpdatesForm : BaseForm
    {
        /// <summary>How long a form that starts hidden waits before it shows itself.</summary>
        private const int SHOW_DELAY_MILLISECONDS = 2000;

        private ProgressBar mProgressBar;
        private Timer mShowTimer;
        private UpdateManagerModel mModel;
        private bool mCanceled;

        public CheckForUpdatesForm()
        {
            Text = "Check for Updates";
            mHeaderLabel.Text = "Checking for updates";
            mMessageLabel.Text = "Looking for updates on the update server...";
            mProgressBar = new ProgressBar();
            mProgressBar.Dock = DockStyle.Top;
            mProgressBar.Height = 22;
            // Moves until the engine reports how far the check is.
            mProgressBar.Style = ProgressBarStyle.Marquee;
            mBodyPanel.Controls.Add(mProgressBar);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.AutoSize = true;
            cancelButton.Click += delegate
            {
                Cancel();
                Close();
            };
            mButtonPanel.Controls.Add(cancelButton);
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(420, 170);
        }

        /// <summary>Shows the form only when the check takes longer than a moment.</summary>
        public bool InitiallyHidden { get; set; }

        /// <summary>Raised when the user cancels, before the form closes.</summary>
        public event EventHandler CheckForUpdatesCanceling;

        public bool ConnectionFailed { get; private set; }

        public NetworkCommunicationException ConnectionFailedException { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            UXUpdateDialogData updateDialogData = DialogData as UXUpdateDialogData;
            if (updateDialogData != null && !string.IsNullOrEmpty(updateDialogData.CustomCheckingForUpdatesText))
            {
                mMessageLabel.Text = updateDialogData.CustomCheckingForUpdatesText;
            }
            if (InitiallyHidden)
            {
                Opacity = 0;
                mShowTimer = new Timer();
                mShowTimer.Interval = SHOW_DELAY_MILLISECONDS;
                mShowTimer.Tick += delegate
                {
                    mShowTimer.Stop();
                    Opacity = 1;
                };
                mShowTimer.Start();
            }
            base.OnLoad(e);
            mModel = new UpdateManagerModel(DialogData.ApplicationId);
            mModel.CheckForUpdatesProgressChanged += Model_CheckForUpdatesProgressChanged;
            mModel.CheckForUpdatesCompleted += Model_CheckForUpdatesCompleted;
            mModel.CheckForUpdatesAsync();
        }

        private void Model_CheckForUpdatesProgressChanged(object sender, CheckForUpdatesProgressChangedEventArgs e)
        {
            if (!mCanceled && e.ProgressPercentage > 0)
            {
                mProgressBar.Style = ProgressBarStyle.Continuous;
                mProgressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            }
        }

        private void Model_CheckForUpdatesCompleted(object sender, CheckForUpdatesCompletedEventArgs e)
        {
            if (mCanceled)
            {
                return;
            }
            if (e.Error != null)
            {
                // Any failed check is shown as a failed connection, so the user may try again.
                ConnectionFailed = true;
                ConnectionFailedException = e.Error as NetworkCommunicationException ??
                    new NetworkCommunicationException(e.Error.Message, e.Error);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel()
        {
            mCanceled = true;
            EventHandler handler = CheckForUpdatesCanceling;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            DialogResult = DialogResult.Cancel;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window while the check runs is a cancel.
            if (DialogResult == DialogResult.None)
            {
                Cancel();
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (mShowTimer != null)
            {
                mShowTimer.Dispose();
            }
            base.OnFormClosed(e);
        }
    }
}
