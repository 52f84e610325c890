/*
 * A small fixed dialog with a marquee bar and no control box, so Cancel is its only way out.
 * Escape, through CancelButton, also clicks that button.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.WinForm
{
    /// <summary>
    /// Shown while the registration is submitted on a worker thread. Cancel raises
    /// RegistrationCancelButton; the view model closes the dialog when the submission ends.
    /// </summary>
    public class RegistrationWaitDialog : Form
    {
        private Label messageLabel;
        private ProgressBar waitProgressBar;
        private Button cancelButton;

        /// <summary>
        /// Raised when the user clicks Cancel.
        /// </summary>
        public event EventHandler RegistrationCancelButton;

        public RegistrationWaitDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            this.waitProgressBar = new ProgressBar();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new System.Drawing.Point(12, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(296, 32);
            this.messageLabel.Text = "Please wait while your registration is sent...";
            // 
            // waitProgressBar
            // 
            this.waitProgressBar.Location = new System.Drawing.Point(12, 48);
            this.waitProgressBar.Name = "waitProgressBar";
            this.waitProgressBar.Size = new System.Drawing.Size(296, 16);
            this.waitProgressBar.Style = ProgressBarStyle.Marquee;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(233, 76);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // RegistrationWaitDialog
            // 
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(320, 110);
            this.ControlBox = false;
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.waitProgressBar);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "RegistrationWaitDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Registration";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null call.
            EventHandler handler = RegistrationCancelButton;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
