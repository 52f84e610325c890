/*
 * Sets a fixed title and detail text in the constructor, then on Load starts a 20 ms timer that
 * adds 2 to the progress bar on each tick. With the bar's default 0–100 range that is 50 ticks,
 * about a second. On the tick after the bar is full, the timer stops, the title changes to
 * "Transfer Complete." and TransferStateProgressComplete is raised. The bar moves with time alone;
 * nothing here reads the transfer's real progress.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    /// <summary>
    /// Progress pane of the state (or city) transfer step: tells which return the information comes
    /// from and fills a bar; when the bar is full it says so and raises TransferStateProgressComplete.
    /// </summary>
    public class TransferStateProgressUserControl : UserControl
    {
        private Label titleLabel;
        private Label detailLabel;
        private ProgressBar transferProgressBar;
        private Timer myAnimationTimer;
        private System.ComponentModel.IContainer components;

        public event EventHandler TransferStateProgressComplete;

        /// <param name="sourceAgency">Return the information comes from ("Federal" or "State")</param>
        /// <param name="agency">Return it goes to ("State" or "City")</param>
        /// <param name="agencyName">Name of that state or city</param>
        /// <param name="priorYearStatus">Whether the return already holds transferred prior-year data</param>
        public TransferStateProgressUserControl(string sourceAgency, string agency, string agencyName, bool priorYearStatus)
        {
            InitializeComponent();

            // agencyName comes before agency: "Federal", "State" and "Ohio" give "Transferring
            // Your Federal Info to Your Ohio State Return".
            this.titleLabel.Text = string.Format("Transferring Your {0} Info to Your {1} {2} Return", sourceAgency, agencyName, agency);
            this.detailLabel.Text = priorYearStatus
                ? "Your prior-year information is included."
                : string.Format("Your {0} return information is copied.", sourceAgency);
        }

        /// <summary>
        /// The timer was created inside components, so disposing the container disposes the timer
        /// too.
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
            this.components = new System.ComponentModel.Container();
            this.titleLabel = new Label();
            this.detailLabel = new Label();
            this.transferProgressBar = new ProgressBar();
            this.myAnimationTimer = new Timer(this.components);
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Location = new System.Drawing.Point(20, 20);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(580, 48);
            // 
            // detailLabel
            // 
            this.detailLabel.Location = new System.Drawing.Point(20, 76);
            this.detailLabel.Name = "detailLabel";
            this.detailLabel.Size = new System.Drawing.Size(580, 20);
            // 
            // transferProgressBar
            // 
            this.transferProgressBar.Location = new System.Drawing.Point(20, 108);
            this.transferProgressBar.Name = "transferProgressBar";
            this.transferProgressBar.Size = new System.Drawing.Size(580, 20);
            // 
            // myAnimationTimer
            // 
            this.myAnimationTimer.Interval = 20;
            this.myAnimationTimer.Tick += new EventHandler(this.animationTimer_Tick);
            // 
            // TransferStateProgressUserControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.detailLabel);
            this.Controls.Add(this.transferProgressBar);
            this.Name = "TransferStateProgressUserControl";
            this.Size = new System.Drawing.Size(620, 325);
            this.Load += new EventHandler(this.TransferStateProgressUserControl_Load);
            this.ResumeLayout(false);
        }

        private void TransferStateProgressUserControl_Load(object sender, EventArgs e)
        {
            myAnimationTimer.Start();
        }

        private void animationTimer_Tick(object sender, EventArgs e)
        {
            if (transferProgressBar.Value < transferProgressBar.Maximum)
            {
                // Math.Min keeps the value within Maximum when the step would pass it. Returning
                // means the full bar stays visible for one interval before the title changes.
                transferProgressBar.Value = Math.Min(transferProgressBar.Maximum, transferProgressBar.Value + 2);
                return;
            }

            myAnimationTimer.Stop();
            this.titleLabel.Text = "Transfer Complete.";

            // The delegate is copied first so a handler removed after the check cannot cause a
            // null call.
            EventHandler handler = TransferStateProgressComplete;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
