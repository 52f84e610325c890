namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System.ComponentModel;
    /// <summary>
    /// The external content control.
    /// </summary>
    public partial class ExternalContentControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Overloaded dispose function for the control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The initialize component
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ExternalContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Salmon;
            this.Name = "ExternalContentControl";
            this.Size = new System.Drawing.Size(490, 373);
            this.Load += new System.EventHandler(this.ExternalContentControl_Load);
            this.ResumeLayout(false);

        }
    }
}
