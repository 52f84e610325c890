namespace Intuit.Dalvevik.Wte.InterviewControlLibrary
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The FiSearchBox control
    /// </summary>
    public partial class FiSearchBox : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private TextBox mySearchBox;
        private System.Windows.Forms.AutoCompleteStringCollection myKeywordCollection;
        private System.Collections.Generic.SortedList<string, string> myFiList;
        private System.Windows.Forms.Label myNotFoundLabel;
        private string myNotFoundFIString;
        private LinkLabel myFiNameLink;
        private PictureBox pictureBox1;

        /// <summary>
        /// Disposes of the components in this user control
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mySearchBox = new System.Windows.Forms.TextBox();
            this.myNotFoundLabel = new System.Windows.Forms.Label();
            this.myFiNameLink = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // mySearchBox
            // 
            this.mySearchBox.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
            this.mySearchBox.Location = new System.Drawing.Point(3, 38);
            this.mySearchBox.Name = "mySearchBox";
            this.mySearchBox.Size = new System.Drawing.Size(242, 22);
            this.mySearchBox.TabIndex = 0;
            // 
            // myNotFoundLabel
            // 
            this.myNotFoundLabel.AutoSize = true;
            this.myNotFoundLabel.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, (byte)(0));
            this.myNotFoundLabel.ForeColor = System.Drawing.Color.Red;
            this.myNotFoundLabel.Location = new System.Drawing.Point(3, 85);
            this.myNotFoundLabel.Name = "myNotFoundLabel";
            this.myNotFoundLabel.Size = new System.Drawing.Size(0, 16);
            this.myNotFoundLabel.TabIndex = 2;
            // 
            // myFiNameLink
            // 
            this.myFiNameLink.AutoSize = true;
            this.myFiNameLink.Location = new System.Drawing.Point(281, 38);
            this.myFiNameLink.Name = "myFiNameLink";
            this.myFiNameLink.Size = new System.Drawing.Size(205, 13);
            this.myFiNameLink.TabIndex = 3;
            this.myFiNameLink.TabStop = true;
            this.myFiNameLink.Text = "Can't find your financial institution's name?";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Intuit.Dalvevik.Wte.InterviewControlLibrary.InterviewControl.Search_Image;
            this.pictureBox1.Location = new System.Drawing.Point(248, 38);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 22);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // FiSearchBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.myFiNameLink);
            this.Controls.Add(this.myNotFoundLabel);
            this.Controls.Add(this.mySearchBox);
            this.Name = "FiSearchBox";
            this.Size = new System.Drawing.Size(518, 137);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
