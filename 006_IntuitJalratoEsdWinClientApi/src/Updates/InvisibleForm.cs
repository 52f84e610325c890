/*
 * A borderless, fully transparent 32-by-32 form kept off screen and out of the taskbar so it can
 * receive window messages. InitializeComponent wires up the Load and FormClosing handlers. Load
 * moves the form above the screen's top edge, and FormClosing sets DialogResult from the close
 * reason. WndProc answers the query-end-session message itself, and logs end-session details
 * before passing that message and all others to the default handling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// An invisible Form that is only used to hook the Windows message
    /// queue for updates.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class InvisibleForm : Form
    {
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private const int WM_QUERYENDSESSION = 0x11;
        private const int WM_ENDSESSION = 0x16;
        private const int ENDSESSION_CLOSEAPP = 0x1;

        private IContainer components;

        /// <summary>
        /// Create an <see cref="InvisibleForm"/> instance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public InvisibleForm()
        {
            InitializeComponent();
        }

        private void InvisibleForm_Load(object sender, EventArgs e)
        {
            // Places the form at y equal to minus its height, for example y = -32 for the 32-pixel
            // borderless size, so the whole form sits above the visible desktop.
            DesktopLocation = new Point(0, -Size.Height);
        }

        private void InvisibleForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user reports OK; a close for any other reason, such as a session
            // ending, reports Abort to whoever reads DialogResult.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Abort;
            }
        }

        /// <summary>
        /// Indicates that this is tracking a native application when being
        /// shut down and saying "sure" so the system can shut down without
        /// weird UI popups.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_QUERYENDSESSION)
            {
                mLog.Debug("Received: WM_QUERYENDSESSION (0x0011) window message");
                // A nonzero result tells the system this window agrees to the session ending, and
                // the message is not passed on to base handling.
                m.Result = new IntPtr(1);
            }
            else if (m.Msg == WM_ENDSESSION)
            {
                mLog.Debug("Received: WM_ENDSESSION (0x0016) window message");
                IntPtr lParam = m.LParam;
                // The flag is only logged; the message is handled the same way whether or not it
                // is set.
                if ((lParam.ToInt32() & ENDSESSION_CLOSEAPP) == ENDSESSION_CLOSEAPP)
                {
                    mLog.Debug("with 'LParam' containing 'ENDSESSION_CLOSEAPP' flag");
                }

                if (m.WParam.ToInt32() == 0x1)
                {
                    mLog.Debug("Session is ending");
                }

                // go on to do the rest of the windows default handling
                base.WndProc(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InvisibleForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(32, 32);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InvisibleForm";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "InvisibleForm";
            this.TransparencyKey = System.Drawing.Color.White;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InvisibleForm_FormClosing);
            this.Load += new System.EventHandler(this.InvisibleForm_Load);
            this.ResumeLayout(false);
        }
    }
}
