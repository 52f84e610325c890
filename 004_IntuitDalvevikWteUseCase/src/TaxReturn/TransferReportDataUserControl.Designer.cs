namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    partial class TransferReportDataUserControl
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
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferReportDataUserControl));
            this.buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.bodyText = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.backButton = new Infragistics.Win.Misc.UltraButton();
            this.transferDataGridView = new System.Windows.Forms.DataGridView();
            this.Item = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lineLabel = new System.Windows.Forms.Label();
            this.continueButton = new Infragistics.Win.Misc.UltraButton();
            this.titleFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.donePictureBox = new System.Windows.Forms.PictureBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.buttonLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transferDataGridView)).BeginInit();
            this.titleFlowLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.donePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonLayoutPanel
            // 
            this.buttonLayoutPanel.AutoSize = true;
            this.buttonLayoutPanel.ColumnCount = 2;
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.buttonLayoutPanel.Controls.Add(this.bodyText, 0, 1);
            this.buttonLayoutPanel.Controls.Add(this.backButton, 0, 5);
            this.buttonLayoutPanel.Controls.Add(this.transferDataGridView, 0, 2);
            this.buttonLayoutPanel.Controls.Add(this.lineLabel, 0, 4);
            this.buttonLayoutPanel.Controls.Add(this.continueButton, 1, 5);
            this.buttonLayoutPanel.Controls.Add(this.titleFlowLayout, 0, 0);
            this.buttonLayoutPanel.Location = new System.Drawing.Point(18, 10);
            this.buttonLayoutPanel.Name = "buttonLayoutPanel";
            this.buttonLayoutPanel.RowCount = 6;
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonLayoutPanel.Size = new System.Drawing.Size(574, 520);
            this.buttonLayoutPanel.TabIndex = 22;
            // 
            // bodyText
            // 
            this.bodyText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance34.FontData.SizeInPoints = 10F;
            this.bodyText.Appearance = appearance34;
            this.buttonLayoutPanel.SetColumnSpan(this.bodyText, 2);
            this.bodyText.Location = new System.Drawing.Point(3, 82);
            this.bodyText.Name = "bodyText";
            this.bodyText.Size = new System.Drawing.Size(568, 43);
            this.bodyText.TabIndex = 23;
            this.bodyText.TabStop = true;
            this.bodyText.Value = "Here\'s a look at what we\'ve already entered into {0} 2009 return:";
            // 
            // backButton
            // 
            this.backButton.Location = new System.Drawing.Point(3, 492);
            this.backButton.Name = "backButton";
            this.backButton.ShowOutline = false;
            this.backButton.Size = new System.Drawing.Size(60, 25);
            this.backButton.StyleSetName = "InterviewContent";
            this.backButton.TabIndex = 8;
            this.backButton.Text = "Back";
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // transferDataGridView
            // 
            this.transferDataGridView.AllowUserToAddRows = false;
            this.transferDataGridView.AllowUserToDeleteRows = false;
            this.transferDataGridView.AllowUserToResizeRows = false;
            this.transferDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.transferDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.transferDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.transferDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.transferDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.transferDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.transferDataGridView.ColumnHeadersVisible = false;
            this.transferDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Item,
            this.Value});
            this.buttonLayoutPanel.SetColumnSpan(this.transferDataGridView, 2);
            this.transferDataGridView.Location = new System.Drawing.Point(6, 131);
            this.transferDataGridView.MultiSelect = false;
            this.transferDataGridView.Name = "transferDataGridView";
            this.transferDataGridView.ReadOnly = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.transferDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.transferDataGridView.RowHeadersVisible = false;
            this.transferDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.transferDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.transferDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.transferDataGridView.Size = new System.Drawing.Size(565, 334);
            this.transferDataGridView.TabIndex = 22;
            this.transferDataGridView.TabStop = false;
            this.transferDataGridView.SelectionChanged += new System.EventHandler(transferDataGridView_SelectionChanged);
            // 
            // Item
            // 
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64))))); ;
            this.Item.DefaultCellStyle = dataGridViewCellStyle2;
            this.Item.HeaderText = "Item";
            this.Item.Name = "Item";
            this.Item.ReadOnly = true;
            this.Item.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Item.Width = 200;
            // 
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Gray; ;
            this.Value.DefaultCellStyle = dataGridViewCellStyle3;
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            this.Value.ReadOnly = true;
            this.Value.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // lineLabel
            // 
            this.lineLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.buttonLayoutPanel.SetColumnSpan(this.lineLabel, 2);
            this.lineLabel.Location = new System.Drawing.Point(3, 478);
            this.lineLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.lineLabel.Name = "lineLabel";
            this.lineLabel.Size = new System.Drawing.Size(565, 1);
            this.lineLabel.TabIndex = 21;
            this.lineLabel.Text = "label3";
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(491, 492);
            this.continueButton.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.continueButton.Name = "continueButton";
            this.continueButton.ShowOutline = false;
            this.continueButton.Size = new System.Drawing.Size(80, 25);
            this.continueButton.StyleSetName = "InterviewContent";
            this.continueButton.TabIndex = 10;
            this.continueButton.Text = "Continue";
            this.continueButton.Click += new System.EventHandler(continueButton_Click);
            // 
            // titleFlowLayout
            // 
            this.titleFlowLayout.AutoSize = true;
            this.titleFlowLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.titleFlowLayout.Controls.Add(this.donePictureBox);
            this.titleFlowLayout.Controls.Add(this.titleLabel);
            this.titleFlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.titleFlowLayout.Location = new System.Drawing.Point(0, 0);
            this.titleFlowLayout.Margin = new System.Windows.Forms.Padding(0);
            this.titleFlowLayout.Name = "titleFlowLayout";
            this.titleFlowLayout.Size = new System.Drawing.Size(483, 79);
            this.titleFlowLayout.TabIndex = 25;
            this.titleFlowLayout.WrapContents = false;
            // 
            // donePictureBox
            // 
            this.donePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("donePictureBox.Image")));
            this.donePictureBox.Location = new System.Drawing.Point(3, 3);
            this.donePictureBox.Name = "donePictureBox";
            this.donePictureBox.Size = new System.Drawing.Size(78, 73);
            this.donePictureBox.TabIndex = 0;
            this.donePictureBox.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51))))); ;
            this.titleLabel.Location = new System.Drawing.Point(87, 0);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            this.titleLabel.Size = new System.Drawing.Size(202, 46);
            this.titleLabel.TabIndex = 19;
            this.titleLabel.Text = "Transfer Complete";
            // 
            // TransferReportDataUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonLayoutPanel);
            this.Name = "TransferReportDataUserControl";
            this.Size = new System.Drawing.Size(620, 570);
            this.buttonLayoutPanel.ResumeLayout(false);
            this.buttonLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.transferDataGridView)).EndInit();
            this.titleFlowLayout.ResumeLayout(false);
            this.titleFlowLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.donePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel buttonLayoutPanel;
        private Infragistics.Win.Misc.UltraButton backButton;
        private Infragistics.Win.Misc.UltraButton continueButton;
        private System.Windows.Forms.Label lineLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.DataGridView transferDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn Item;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel bodyText;
        private System.Windows.Forms.FlowLayoutPanel titleFlowLayout;
        private System.Windows.Forms.PictureBox donePictureBox;

    }
}
