namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    partial class TransferNoFilesBizUserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferNoFilesBizUserControl));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.lineLabel = new System.Windows.Forms.Label();
            this.backButton = new Infragistics.Win.Misc.UltraButton();
            this.buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.bodyTextBiz = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.browseButton = new Infragistics.Win.Misc.UltraButton();
            this.continueButton = new Infragistics.Win.Misc.UltraButton();
            this.bodyTextW21099 = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lineLabel
            // 
            this.lineLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lineLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.buttonLayoutPanel.SetColumnSpan(this.lineLabel, 3);
            this.lineLabel.Location = new System.Drawing.Point(3, 457);
            this.lineLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.lineLabel.Name = "lineLabel";
            this.lineLabel.Size = new System.Drawing.Size(609, 1);
            this.lineLabel.TabIndex = 21;
            this.lineLabel.Text = "label3";
            // 
            // backButton
            // 
            this.backButton.AutoSize = true;
            this.backButton.Location = new System.Drawing.Point(3, 469);
            this.backButton.Name = "backButton";
            this.backButton.Padding = new System.Drawing.Size(10, 3);
            this.backButton.ShowOutline = false;
            this.backButton.Size = new System.Drawing.Size(57, 28);
            this.backButton.StyleSetName = "InterviewContent";
            this.backButton.TabIndex = 8;
            this.backButton.Text = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // buttonLayoutPanel
            // 
            this.buttonLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLayoutPanel.AutoSize = true;
            this.buttonLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonLayoutPanel.ColumnCount = 3;
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.buttonLayoutPanel.Controls.Add(this.lineLabel, 0, 3);
            this.buttonLayoutPanel.Controls.Add(this.bodyTextBiz, 0, 2);
            this.buttonLayoutPanel.Controls.Add(this.titleLabel, 0, 0);
            this.buttonLayoutPanel.Controls.Add(this.browseButton, 2, 4);
            this.buttonLayoutPanel.Controls.Add(this.continueButton, 1, 4);
            this.buttonLayoutPanel.Controls.Add(this.backButton, 0, 4);
            this.buttonLayoutPanel.Controls.Add(this.bodyTextW21099, 0, 2);
            this.buttonLayoutPanel.Location = new System.Drawing.Point(-2, 0);
            this.buttonLayoutPanel.Name = "buttonLayoutPanel";
            this.buttonLayoutPanel.RowCount = 5;
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.Size = new System.Drawing.Size(615, 500);
            this.buttonLayoutPanel.TabIndex = 22;
            // 
            // bodyTextBiz
            // 
            this.bodyTextBiz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.FontData.SizeInPoints = 10F;
            this.bodyTextBiz.Appearance = appearance1;
            this.buttonLayoutPanel.SetColumnSpan(this.bodyTextBiz, 3);
            this.bodyTextBiz.Location = new System.Drawing.Point(22, 232);
            this.bodyTextBiz.Name = "bodyTextBiz";
            this.bodyTextBiz.Size = new System.Drawing.Size(590, 214);
            this.bodyTextBiz.TabIndex = 23;
            this.bodyTextBiz.TabStop = true;
            this.bodyTextBiz.Value = resources.GetString("bodyTextBiz.Value");
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.buttonLayoutPanel.SetColumnSpan(this.titleLabel, 3);
            this.titleLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.titleLabel.Location = new System.Drawing.Point(3, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(385, 26);
            this.titleLabel.TabIndex = 19;
            this.titleLabel.Text = "Save Time By Transferring Your Info";
            // 
            // browseButton
            // 
            this.browseButton.AutoSize = true;
            this.browseButton.Location = new System.Drawing.Point(538, 469);
            this.browseButton.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.browseButton.Name = "browseButton";
            this.browseButton.Padding = new System.Drawing.Size(10, 3);
            this.browseButton.ShowOutline = false;
            this.browseButton.Size = new System.Drawing.Size(74, 28);
            this.browseButton.StyleSetName = "InterviewContent";
            this.browseButton.TabIndex = 11;
            this.browseButton.Text = "Transfer";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.AutoSize = true;
            this.continueButton.Location = new System.Drawing.Point(344, 469);
            this.continueButton.Margin = new System.Windows.Forms.Padding(18, 3, 3, 3);
            this.continueButton.Name = "continueButton";
            this.continueButton.Padding = new System.Drawing.Size(10, 3);
            this.continueButton.ShowOutline = false;
            this.continueButton.Size = new System.Drawing.Size(183, 28);
            this.continueButton.StyleSetName = "InterviewContent";
            this.continueButton.TabIndex = 10;
            this.continueButton.Text = "Continue Without Transferring";
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // bodyTextW21099
            // 
            this.bodyTextW21099.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.FontData.SizeInPoints = 10F;
            this.bodyTextW21099.Appearance = appearance2;
            this.buttonLayoutPanel.SetColumnSpan(this.bodyTextW21099, 3);
            this.bodyTextW21099.Location = new System.Drawing.Point(22, 29);
            this.bodyTextW21099.Name = "bodyTextW21099";
            this.bodyTextW21099.Size = new System.Drawing.Size(590, 197);
            this.bodyTextW21099.TabIndex = 23;
            this.bodyTextW21099.TabStop = true;
            this.bodyTextW21099.Value = resources.GetString("bodyTextW21099.Value");
            this.bodyTextW21099.Visible = false;
            // 
            // TransferNoFilesBizUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonLayoutPanel);
            this.Name = "TransferNoFilesBizUserControl";
            this.Size = new System.Drawing.Size(614, 503);
            this.buttonLayoutPanel.ResumeLayout(false);
            this.buttonLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lineLabel;
        private Infragistics.Win.Misc.UltraButton backButton;
        private System.Windows.Forms.TableLayoutPanel buttonLayoutPanel;
        private Infragistics.Win.Misc.UltraButton continueButton;
        private System.Windows.Forms.Label titleLabel;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel bodyTextBiz;
        private Infragistics.Win.Misc.UltraButton browseButton;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel bodyTextW21099;
    }
}
