/*
 * A small fixed-size dialog, centred on its parent, shows two formatted link labels whose text is
 * loaded from the form's resources, a text box for a name, and a Submit button that only closes
 * the form. Callers read what was typed through FiName once the form has closed.
 */
namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Infragistics.Win.FormattedLinkLabel;

    /// <summary>
    /// FiNotFound control
    /// </summary>
    public class FiNotFound : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox myFiName;
        private System.Windows.Forms.Button mySubmitButton;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabel1;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabel2;

        /// <summary>
        /// Exposes the text box itself, not its text, so assigning a new box only swaps the field;
        /// the box added to Controls in InitializeComponent stays on the form.
        /// </summary>
        public System.Windows.Forms.TextBox FiName
        {
            get { return myFiName; }
            set { myFiName = value; }
        }

        public FiNotFound()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close sets no DialogResult here, so a ShowDialog caller gets Cancel and must read FiName
        /// to learn what was entered.
        /// </summary>
        private void submitButton_Click(System.Object sender, System.EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FiNotFound)); 

            myFiName = new System.Windows.Forms.TextBox();
            mySubmitButton = new System.Windows.Forms.Button();
            ultraFormattedLinkLabel1 = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            ultraFormattedLinkLabel2 = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.SuspendLayout();
            // 
            // myFiName
            // 
            myFiName.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            myFiName.Location = new System.Drawing.Point(12, 134);
            myFiName.Name = "myFiName";
            myFiName.Size = new System.Drawing.Size(201, 22);
            myFiName.TabIndex = 1;
            // 
            // mySubmitButton
            // 
            mySubmitButton.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            mySubmitButton.Location = new System.Drawing.Point(236, 133);
            mySubmitButton.Name = "mySubmitButton";
            mySubmitButton.Size = new System.Drawing.Size(57, 23);
            mySubmitButton.TabIndex = 2;
            mySubmitButton.Text = "Submit";
            mySubmitButton.UseVisualStyleBackColor = true;
            mySubmitButton.Click += new System.EventHandler(submitButton_Click);
            
            // 
            // ultraFormattedLinkLabel1
            // 
            ultraFormattedLinkLabel1.Location = new System.Drawing.Point(13, 13);
            ultraFormattedLinkLabel1.Name = "ultraFormattedLinkLabel1";
            ultraFormattedLinkLabel1.Size = new System.Drawing.Size(282, 52);
            ultraFormattedLinkLabel1.TabIndex = 3;
            ultraFormattedLinkLabel1.TabStop = true;

            //
            // ultraFormattedLinkLabel2
            // 
            ultraFormattedLinkLabel2.Location = new System.Drawing.Point(12, 71);
            ultraFormattedLinkLabel2.Name = "ultraFormattedLinkLabel2";
            ultraFormattedLinkLabel2.Size = new System.Drawing.Size(283, 44);
            ultraFormattedLinkLabel2.TabIndex = 4;
            ultraFormattedLinkLabel2.TabStop = true;

            this.ultraFormattedLinkLabel1.Value = resources.GetString("ultraFormattedLinkLabel1.Value");

            this.ultraFormattedLinkLabel2.Value = resources.GetString("ultraFormattedLinkLabel2.Value");

            // 
            // FiNotFound
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 173);
            this.Controls.Add(this.ultraFormattedLinkLabel2);
            this.Controls.Add(this.ultraFormattedLinkLabel1);
            this.Controls.Add(this.mySubmitButton);
            this.Controls.Add(this.myFiName);
            
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FiNotFound";
            this.ShowIcon = false;
            this.StartPosition= FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
