namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    partial class TransferNoFilesUserControl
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferNoFilesUserControl));
            this.titleLabel = new System.Windows.Forms.Label();
            this.skipTransferButton = new Infragistics.Win.Misc.UltraButton();
            this.backButton = new Infragistics.Win.Misc.UltraButton();
            this.lineLabel = new System.Windows.Forms.Label();
            this.buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.yesSelection = new System.Windows.Forms.RadioButton();
            this.yesText = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.noSelection = new System.Windows.Forms.RadioButton();
            this.noText = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.titleLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonLayoutPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.titleLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.titleLabel.Location = new System.Drawing.Point(30, 41);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(30, 0, 3, 15);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(469, 16);
            this.titleLabel.TabIndex = 11;
            this.titleLabel.Text = "Save time by letting TurboTax enter last year\'s info into this year\'s return.";
            // 
            // skipTransferButton
            // 
            this.skipTransferButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.skipTransferButton.Location = new System.Drawing.Point(482, 295);
            this.skipTransferButton.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.skipTransferButton.Name = "skipTransferButton";
            this.skipTransferButton.ShowOutline = false;
            this.skipTransferButton.Size = new System.Drawing.Size(86, 25);
            this.skipTransferButton.StyleSetName = "InterviewContent";
            this.skipTransferButton.TabIndex = 10;
            this.skipTransferButton.Text = "Continue";
            this.skipTransferButton.Click += new System.EventHandler(this.skipTransferButton_Click);
            // 
            // backButton
            // 
            this.backButton.Location = new System.Drawing.Point(3, 295);
            this.backButton.Name = "backButton";
            this.backButton.ShowOutline = false;
            this.backButton.Size = new System.Drawing.Size(60, 25);
            this.backButton.StyleSetName = "InterviewContent";
            this.backButton.TabIndex = 8;
            this.backButton.Text = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // lineLabel
            // 
            this.lineLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.buttonLayoutPanel.SetColumnSpan(this.lineLabel, 2);
            this.lineLabel.Location = new System.Drawing.Point(3, 281);
            this.lineLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.lineLabel.Name = "lineLabel";
            this.lineLabel.Size = new System.Drawing.Size(565, 1);
            this.lineLabel.TabIndex = 13;
            this.lineLabel.Text = "label3";
            // 
            // buttonLayoutPanel
            // 
            this.buttonLayoutPanel.ColumnCount = 2;
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.buttonLayoutPanel.Controls.Add(this.backButton, 0, 3);
            this.buttonLayoutPanel.Controls.Add(this.lineLabel, 0, 2);
            this.buttonLayoutPanel.Controls.Add(this.skipTransferButton, 1, 3);
            this.buttonLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.buttonLayoutPanel.Controls.Add(this.titleLayoutPanel, 0, 0);
            this.buttonLayoutPanel.Location = new System.Drawing.Point(19, 10);
            this.buttonLayoutPanel.Name = "buttonLayoutPanel";
            this.buttonLayoutPanel.RowCount = 4;
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.buttonLayoutPanel.Size = new System.Drawing.Size(571, 412);
            this.buttonLayoutPanel.TabIndex = 14;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this.yesSelection);
            this.flowLayoutPanel1.Controls.Add(this.yesText);
            this.flowLayoutPanel1.Controls.Add(this.noSelection);
            this.flowLayoutPanel1.Controls.Add(this.noText);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(30, 81);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(531, 187);
            this.flowLayoutPanel1.TabIndex = 14;
            // 
            // yesSelection
            // 
            this.yesSelection.AutoSize = true;
            this.yesSelection.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yesSelection.Location = new System.Drawing.Point(3, 3);
            this.yesSelection.Name = "yesSelection";
            this.yesSelection.Size = new System.Drawing.Size(49, 20);
            this.yesSelection.TabIndex = 0;
            this.yesSelection.TabStop = true;
            this.yesSelection.Text = "Yes";
            this.yesSelection.UseVisualStyleBackColor = true;
            this.yesSelection.CheckedChanged += new System.EventHandler(this.yesSelection_CheckedChanged);
            // 
            // yesText
            // 
            this.yesText.Location = new System.Drawing.Point(3, 29);
            this.yesText.Name = "yesText";
            this.yesText.Size = new System.Drawing.Size(525, 59);
            this.yesText.TabIndex = 1;
            this.yesText.TabStop = true;
            this.yesText.Value = resources.GetString("yesText.Value");
            // 
            // noSelection
            // 
            this.noSelection.AutoSize = true;
            this.noSelection.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.noSelection.Location = new System.Drawing.Point(3, 94);
            this.noSelection.Name = "noSelection";
            this.noSelection.Size = new System.Drawing.Size(42, 20);
            this.noSelection.TabIndex = 2;
            this.noSelection.TabStop = true;
            this.noSelection.Text = "No";
            this.noSelection.UseVisualStyleBackColor = true;
            this.noSelection.CheckedChanged += new System.EventHandler(this.noSelection_CheckedChanged);
            // 
            // noText
            // 
            this.noText.Location = new System.Drawing.Point(3, 120);
            this.noText.Name = "noText";
            this.noText.Size = new System.Drawing.Size(525, 64);
            this.noText.TabIndex = 3;
            this.noText.TabStop = true;
            this.noText.Value = resources.GetString("noText.Value");
            // 
            // titleLayoutPanel
            // 
            this.titleLayoutPanel.AutoSize = true;
            this.buttonLayoutPanel.SetColumnSpan(this.titleLayoutPanel, 2);
            this.titleLayoutPanel.Controls.Add(this.label1);
            this.titleLayoutPanel.Controls.Add(this.titleLabel);
            this.titleLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.titleLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.titleLayoutPanel.Name = "titleLayoutPanel";
            this.titleLayoutPanel.Size = new System.Drawing.Size(502, 72);
            this.titleLayoutPanel.TabIndex = 15;
            this.titleLayoutPanel.WrapContents = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(443, 26);
            this.label1.TabIndex = 12;
            this.label1.Text = "Do You Want to Transfer Last Year\'s Info?";
            // 
            // TransferNoFilesUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonLayoutPanel);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TransferNoFilesUserControl";
            this.Size = new System.Drawing.Size(620, 447);
            this.buttonLayoutPanel.ResumeLayout(false);
            this.buttonLayoutPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.titleLayoutPanel.ResumeLayout(false);
            this.titleLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label titleLabel;
        private Infragistics.Win.Misc.UltraButton skipTransferButton;
        private Infragistics.Win.Misc.UltraButton backButton;
        private System.Windows.Forms.Label lineLabel;
        private System.Windows.Forms.TableLayoutPanel buttonLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.RadioButton yesSelection;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel yesText;
        private System.Windows.Forms.RadioButton noSelection;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel noText;
        private System.Windows.Forms.FlowLayoutPanel titleLayoutPanel;
        private System.Windows.Forms.Label label1;
    }
}
