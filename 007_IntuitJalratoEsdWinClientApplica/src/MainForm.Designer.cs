using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.ConfigUX
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.generalSettingsTab = new System.Windows.Forms.TabPage();
            this.serverLoggingModeLabel = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.serverLoggingModeComboBox = new System.Windows.Forms.ComboBox();
            this.installLoggingModeLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.installLoggingModeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.permitDiagnosticDataUploadCheckBox = new System.Windows.Forms.CheckBox();
            this.sharedDownloadsTab = new System.Windows.Forms.TabPage();
            this.mDiscoverPeersButton = new System.Windows.Forms.Button();
            this.udpTimeToLiveMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.serverUdpPortMaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.udpGroupAddressPart4MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.udpGroupAddressPart3MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.udpGroupAddressPart2MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.udpGroupAddressPart1MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this.serverUdpPortLabel = new System.Windows.Forms.Label();
            this.udpGroupAddressLabel = new System.Windows.Forms.Label();
            this.udpTimeToLiveLabel = new System.Windows.Forms.Label();
            this.dotLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.applyButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.warningPanel = new System.Windows.Forms.Panel();
            this.warningTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.warningIconPictureBox = new System.Windows.Forms.PictureBox();
            this.warningLabel = new System.Windows.Forms.Label();
            this.warningDescriptionLabel = new System.Windows.Forms.Label();
            this.setDefaultsButton = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.generalSettingsTab.SuspendLayout();
            this.sharedDownloadsTab.SuspendLayout();
            this.warningPanel.SuspendLayout();
            this.warningTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningIconPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.generalSettingsTab);
            this.tabControl1.Controls.Add(this.sharedDownloadsTab);
            this.tabControl1.Location = new System.Drawing.Point(12, 63);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(489, 237);
            this.tabControl1.TabIndex = 0;
            // 
            // generalSettingsTab
            // 
            this.generalSettingsTab.Controls.Add(this.serverLoggingModeLabel);
            this.generalSettingsTab.Controls.Add(this.label7);
            this.generalSettingsTab.Controls.Add(this.serverLoggingModeComboBox);
            this.generalSettingsTab.Controls.Add(this.installLoggingModeLabel);
            this.generalSettingsTab.Controls.Add(this.label4);
            this.generalSettingsTab.Controls.Add(this.installLoggingModeComboBox);
            this.generalSettingsTab.Controls.Add(this.label3);
            this.generalSettingsTab.Controls.Add(this.permitDiagnosticDataUploadCheckBox);
            this.generalSettingsTab.Location = new System.Drawing.Point(4, 22);
            this.generalSettingsTab.Name = "generalSettingsTab";
            this.generalSettingsTab.Padding = new System.Windows.Forms.Padding(3);
            this.generalSettingsTab.Size = new System.Drawing.Size(481, 211);
            this.generalSettingsTab.TabIndex = 0;
            this.generalSettingsTab.Text = "General ";
            this.generalSettingsTab.UseVisualStyleBackColor = true;
            // 
            // serverLoggingModeLabel
            // 
            this.serverLoggingModeLabel.Location = new System.Drawing.Point(34, 168);
            this.serverLoggingModeLabel.Name = "serverLoggingModeLabel";
            this.serverLoggingModeLabel.Size = new System.Drawing.Size(386, 37);
            this.serverLoggingModeLabel.TabIndex = 8;
            this.serverLoggingModeLabel.Text = "Server Logging Mode explanation";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 147);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(112, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Server Logging Mode:";
            // 
            // serverLoggingModeComboBox
            // 
            this.serverLoggingModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serverLoggingModeComboBox.FormattingEnabled = true;
            this.serverLoggingModeComboBox.Location = new System.Drawing.Point(133, 144);
            this.serverLoggingModeComboBox.Name = "serverLoggingModeComboBox";
            this.serverLoggingModeComboBox.Size = new System.Drawing.Size(173, 21);
            this.serverLoggingModeComboBox.TabIndex = 6;
            this.serverLoggingModeComboBox.SelectedIndexChanged += new System.EventHandler(this.serverLoggingModeComboBox_SelectedIndexChanged);
            // 
            // installLoggingModeLabel
            // 
            this.installLoggingModeLabel.Location = new System.Drawing.Point(34, 101);
            this.installLoggingModeLabel.Name = "installLoggingModeLabel";
            this.installLoggingModeLabel.Size = new System.Drawing.Size(386, 37);
            this.installLoggingModeLabel.TabIndex = 5;
            this.installLoggingModeLabel.Text = "Install Logging Mode explanation";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Install Logging Mode:";
            // 
            // installLoggingModeComboBox
            // 
            this.installLoggingModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.installLoggingModeComboBox.FormattingEnabled = true;
            this.installLoggingModeComboBox.Location = new System.Drawing.Point(133, 77);
            this.installLoggingModeComboBox.Name = "installLoggingModeComboBox";
            this.installLoggingModeComboBox.Size = new System.Drawing.Size(173, 21);
            this.installLoggingModeComboBox.TabIndex = 3;
            this.installLoggingModeComboBox.SelectedIndexChanged += new System.EventHandler(this.installLoggingModeComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(34, 37);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(386, 37);
            this.label3.TabIndex = 2;
            this.label3.Text = "Allows diagnostic data regarding update success and failure to be sent to Intuit.  " +
                "This data does not include personally identifiable information.";
            // 
            // permitDiagnosticDataUploadCheckBox
            // 
            this.permitDiagnosticDataUploadCheckBox.AutoSize = true;
            this.permitDiagnosticDataUploadCheckBox.Checked = true;
            this.permitDiagnosticDataUploadCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.permitDiagnosticDataUploadCheckBox.Location = new System.Drawing.Point(17, 17);
            this.permitDiagnosticDataUploadCheckBox.Name = "permitDiagnosticDataUploadCheckBox";
            this.permitDiagnosticDataUploadCheckBox.Size = new System.Drawing.Size(231, 17);
            this.permitDiagnosticDataUploadCheckBox.TabIndex = 0;
            this.permitDiagnosticDataUploadCheckBox.Text = "Permit automatic sending of diagnostic data";
            this.permitDiagnosticDataUploadCheckBox.UseVisualStyleBackColor = true;
            this.permitDiagnosticDataUploadCheckBox.CheckedChanged += new System.EventHandler(this.permitDiagnosticDataUploadCheckBox_CheckedChanged);
            // 
            // sharedDownloadsTab
            // 
            this.sharedDownloadsTab.Controls.Add(this.mDiscoverPeersButton);
            this.sharedDownloadsTab.Controls.Add(this.udpTimeToLiveMaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.serverUdpPortMaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.udpGroupAddressPart4MaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.udpGroupAddressPart3MaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.udpGroupAddressPart2MaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.udpGroupAddressPart1MaskedTextBox);
            this.sharedDownloadsTab.Controls.Add(this.serverUdpPortLabel);
            this.sharedDownloadsTab.Controls.Add(this.udpGroupAddressLabel);
            this.sharedDownloadsTab.Controls.Add(this.udpTimeToLiveLabel);
            this.sharedDownloadsTab.Controls.Add(this.dotLabel);
            this.sharedDownloadsTab.Controls.Add(this.label2);
            this.sharedDownloadsTab.Controls.Add(this.label1);
            this.sharedDownloadsTab.Location = new System.Drawing.Point(4, 22);
            this.sharedDownloadsTab.Name = "sharedDownloadsTab";
            this.sharedDownloadsTab.Padding = new System.Windows.Forms.Padding(3);
            this.sharedDownloadsTab.Size = new System.Drawing.Size(481, 211);
            this.sharedDownloadsTab.TabIndex = 1;
            this.sharedDownloadsTab.Text = "Shared Downloads";
            this.sharedDownloadsTab.UseVisualStyleBackColor = true;
            // 
            // mDiscoverPeersButton
            // 
            this.mDiscoverPeersButton.Location = new System.Drawing.Point(14, 145);
            this.mDiscoverPeersButton.Name = "mDiscoverPeersButton";
            this.mDiscoverPeersButton.Size = new System.Drawing.Size(91, 23);
            this.mDiscoverPeersButton.TabIndex = 11;
            this.mDiscoverPeersButton.Text = "Discover Peers";
            this.mDiscoverPeersButton.UseVisualStyleBackColor = true;
            this.mDiscoverPeersButton.Click += new System.EventHandler(this.mDiscoverPeersButton_Click);
            // 
            // udpTimeToLiveMaskedTextBox
            // 
            this.udpTimeToLiveMaskedTextBox.HidePromptOnLeave = true;
            this.udpTimeToLiveMaskedTextBox.Location = new System.Drawing.Point(202, 77);
            this.udpTimeToLiveMaskedTextBox.Mask = "######";
            this.udpTimeToLiveMaskedTextBox.Name = "udpTimeToLiveMaskedTextBox";
            this.udpTimeToLiveMaskedTextBox.Size = new System.Drawing.Size(47, 20);
            this.udpTimeToLiveMaskedTextBox.TabIndex = 6;
            this.udpTimeToLiveMaskedTextBox.TextChanged += new System.EventHandler(this.udpTimeToLiveMaskedTextBox_TextChanged);
            // 
            // serverUdpPortMaskedTextBox
            // 
            this.serverUdpPortMaskedTextBox.HidePromptOnLeave = true;
            this.serverUdpPortMaskedTextBox.Location = new System.Drawing.Point(202, 15);
            this.serverUdpPortMaskedTextBox.Mask = "######";
            this.serverUdpPortMaskedTextBox.Name = "serverUdpPortMaskedTextBox";
            this.serverUdpPortMaskedTextBox.Size = new System.Drawing.Size(44, 20);
            this.serverUdpPortMaskedTextBox.TabIndex = 1;
            this.serverUdpPortMaskedTextBox.TextChanged += new System.EventHandler(this.serverUdpPortMaskedTextBox_TextChanged);
            // 
            // udpGroupAddressPart4MaskedTextBox
            // 
            this.udpGroupAddressPart4MaskedTextBox.HidePromptOnLeave = true;
            this.udpGroupAddressPart4MaskedTextBox.Location = new System.Drawing.Point(301, 46);
            this.udpGroupAddressPart4MaskedTextBox.Mask = "###";
            this.udpGroupAddressPart4MaskedTextBox.Name = "udpGroupAddressPart4MaskedTextBox";
            this.udpGroupAddressPart4MaskedTextBox.Size = new System.Drawing.Size(27, 20);
            this.udpGroupAddressPart4MaskedTextBox.TabIndex = 5;
            this.udpGroupAddressPart4MaskedTextBox.TextChanged += new System.EventHandler(this.udpGroupAddressPart4MaskedTextBox_TextChanged);
            // 
            // udpGroupAddressPart3MaskedTextBox
            // 
            this.udpGroupAddressPart3MaskedTextBox.HidePromptOnLeave = true;
            this.udpGroupAddressPart3MaskedTextBox.Location = new System.Drawing.Point(268, 46);
            this.udpGroupAddressPart3MaskedTextBox.Mask = "###";
            this.udpGroupAddressPart3MaskedTextBox.Name = "udpGroupAddressPart3MaskedTextBox";
            this.udpGroupAddressPart3MaskedTextBox.Size = new System.Drawing.Size(27, 20);
            this.udpGroupAddressPart3MaskedTextBox.TabIndex = 4;
            this.udpGroupAddressPart3MaskedTextBox.TextChanged += new System.EventHandler(this.udpGroupAddressPart3MaskedTextBox_TextChanged);
            // 
            // udpGroupAddressPart2MaskedTextBox
            // 
            this.udpGroupAddressPart2MaskedTextBox.HidePromptOnLeave = true;
            this.udpGroupAddressPart2MaskedTextBox.Location = new System.Drawing.Point(235, 46);
            this.udpGroupAddressPart2MaskedTextBox.Mask = "###";
            this.udpGroupAddressPart2MaskedTextBox.Name = "udpGroupAddressPart2MaskedTextBox";
            this.udpGroupAddressPart2MaskedTextBox.Size = new System.Drawing.Size(27, 20);
            this.udpGroupAddressPart2MaskedTextBox.TabIndex = 3;
            this.udpGroupAddressPart2MaskedTextBox.TextChanged += new System.EventHandler(this.udpGroupAddressPart2MaskedTextBox_TextChanged);
            // 
            // udpGroupAddressPart1MaskedTextBox
            // 
            this.udpGroupAddressPart1MaskedTextBox.HidePromptOnLeave = true;
            this.udpGroupAddressPart1MaskedTextBox.Location = new System.Drawing.Point(202, 46);
            this.udpGroupAddressPart1MaskedTextBox.Mask = "###";
            this.udpGroupAddressPart1MaskedTextBox.Name = "udpGroupAddressPart1MaskedTextBox";
            this.udpGroupAddressPart1MaskedTextBox.Size = new System.Drawing.Size(27, 20);
            this.udpGroupAddressPart1MaskedTextBox.TabIndex = 2;
            this.udpGroupAddressPart1MaskedTextBox.TextChanged += new System.EventHandler(this.udpGroupAddressPart1MaskedTextBox_TextChanged);
            // 
            // serverUdpPortLabel
            // 
            this.serverUdpPortLabel.AutoSize = true;
            this.serverUdpPortLabel.Location = new System.Drawing.Point(11, 18);
            this.serverUdpPortLabel.Name = "serverUdpPortLabel";
            this.serverUdpPortLabel.Size = new System.Drawing.Size(89, 13);
            this.serverUdpPortLabel.TabIndex = 1;
            this.serverUdpPortLabel.Text = "Server UDP Port:";
            // 
            // udpGroupAddressLabel
            // 
            this.udpGroupAddressLabel.AutoSize = true;
            this.udpGroupAddressLabel.Location = new System.Drawing.Point(11, 49);
            this.udpGroupAddressLabel.Name = "udpGroupAddressLabel";
            this.udpGroupAddressLabel.Size = new System.Drawing.Size(106, 13);
            this.udpGroupAddressLabel.TabIndex = 1;
            this.udpGroupAddressLabel.Text = "UDP Group Address:";
            // 
            // udpTimeToLiveLabel
            // 
            this.udpTimeToLiveLabel.AutoSize = true;
            this.udpTimeToLiveLabel.Location = new System.Drawing.Point(11, 80);
            this.udpTimeToLiveLabel.Name = "udpTimeToLiveLabel";
            this.udpTimeToLiveLabel.Size = new System.Drawing.Size(185, 13);
            this.udpTimeToLiveLabel.TabIndex = 1;
            this.udpTimeToLiveLabel.Text = "UDP Multicast Message Time to Live:";
            // 
            // dotLabel
            // 
            this.dotLabel.AutoSize = true;
            this.dotLabel.Location = new System.Drawing.Point(261, 51);
            this.dotLabel.Name = "dotLabel";
            this.dotLabel.Size = new System.Drawing.Size(10, 13);
            this.dotLabel.TabIndex = 7;
            this.dotLabel.Text = ".";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(294, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = ".";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(228, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = ".";
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applyButton.Enabled = false;
            this.applyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.applyButton.Location = new System.Drawing.Point(426, 306);
            this.applyButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 23);
            this.applyButton.TabIndex = 3;
            this.applyButton.Text = "&Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(345, 306);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(264, 306);
            this.okButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // warningPanel
            // 
            this.warningPanel.BackColor = System.Drawing.Color.Maroon;
            this.warningPanel.Controls.Add(this.warningTableLayoutPanel);
            this.warningPanel.Location = new System.Drawing.Point(12, 12);
            this.warningPanel.Name = "warningPanel";
            this.warningPanel.Padding = new System.Windows.Forms.Padding(1);
            this.warningPanel.Size = new System.Drawing.Size(485, 44);
            this.warningPanel.TabIndex = 4;
            // 
            // warningTableLayoutPanel
            // 
            this.warningTableLayoutPanel.BackColor = System.Drawing.Color.MistyRose;
            this.warningTableLayoutPanel.ColumnCount = 3;
            this.warningTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.warningTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.warningTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.warningTableLayoutPanel.Controls.Add(this.warningIconPictureBox, 0, 0);
            this.warningTableLayoutPanel.Controls.Add(this.warningLabel, 2, 0);
            this.warningTableLayoutPanel.Controls.Add(this.warningDescriptionLabel, 2, 2);
            this.warningTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.warningTableLayoutPanel.Location = new System.Drawing.Point(1, 1);
            this.warningTableLayoutPanel.Margin = new System.Windows.Forms.Padding(5);
            this.warningTableLayoutPanel.Name = "warningTableLayoutPanel";
            this.warningTableLayoutPanel.RowCount = 3;
            this.warningTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.warningTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.warningTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.warningTableLayoutPanel.Size = new System.Drawing.Size(483, 42);
            this.warningTableLayoutPanel.TabIndex = 0;
            // 
            // warningIconPictureBox
            // 
            this.warningIconPictureBox.Location = new System.Drawing.Point(3, 3);
            this.warningIconPictureBox.Name = "warningIconPictureBox";
            this.warningTableLayoutPanel.SetRowSpan(this.warningIconPictureBox, 3);
            this.warningIconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.warningIconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.warningIconPictureBox.TabIndex = 0;
            this.warningIconPictureBox.TabStop = false;
            // 
            // warningLabel
            // 
            this.warningLabel.AutoSize = true;
            this.warningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.warningLabel.Location = new System.Drawing.Point(43, 5);
            this.warningLabel.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(67, 13);
            this.warningLabel.TabIndex = 1;
            this.warningLabel.Text = "WARNING";
            // 
            // warningDescriptionLabel
            // 
            this.warningDescriptionLabel.AutoSize = true;
            this.warningDescriptionLabel.Location = new System.Drawing.Point(43, 23);
            this.warningDescriptionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.warningDescriptionLabel.Name = "warningDescriptionLabel";
            this.warningDescriptionLabel.Size = new System.Drawing.Size(366, 13);
            this.warningDescriptionLabel.TabIndex = 2;
            this.warningDescriptionLabel.Text = "These settings may affect other applications using the AlsaRio Service.";
            // 
            // setDefaultsButton
            // 
            this.setDefaultsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.setDefaultsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.setDefaultsButton.Location = new System.Drawing.Point(12, 306);
            this.setDefaultsButton.Margin = new System.Windows.Forms.Padding(3, 13, 3, 3);
            this.setDefaultsButton.Name = "setDefaultsButton";
            this.setDefaultsButton.Size = new System.Drawing.Size(110, 23);
            this.setDefaultsButton.TabIndex = 11;
            this.setDefaultsButton.Text = "Restore &Defaults";
            this.setDefaultsButton.UseVisualStyleBackColor = true;
            this.setDefaultsButton.Click += new System.EventHandler(this.setDefaultsButton_Click);
            // 
            // MainForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(513, 338);
            this.Controls.Add(this.setDefaultsButton);
            this.Controls.Add(this.warningPanel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AlsaRio Configuration v2";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.generalSettingsTab.ResumeLayout(false);
            this.generalSettingsTab.PerformLayout();
            this.sharedDownloadsTab.ResumeLayout(false);
            this.sharedDownloadsTab.PerformLayout();
            this.warningPanel.ResumeLayout(false);
            this.warningTableLayoutPanel.ResumeLayout(false);
            this.warningTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningIconPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage generalSettingsTab;
        private System.Windows.Forms.TabPage sharedDownloadsTab;
        private System.Windows.Forms.CheckBox permitDiagnosticDataUploadCheckBox;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label serverUdpPortLabel;
        private System.Windows.Forms.Label udpGroupAddressLabel;
        private System.Windows.Forms.Label udpTimeToLiveLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label dotLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox udpGroupAddressPart4MaskedTextBox;
        private System.Windows.Forms.MaskedTextBox udpGroupAddressPart3MaskedTextBox;
        private System.Windows.Forms.MaskedTextBox udpGroupAddressPart2MaskedTextBox;
        private System.Windows.Forms.MaskedTextBox udpGroupAddressPart1MaskedTextBox;
        private System.Windows.Forms.MaskedTextBox udpTimeToLiveMaskedTextBox;
        private System.Windows.Forms.MaskedTextBox serverUdpPortMaskedTextBox;
        private System.Windows.Forms.Panel warningPanel;
        private System.Windows.Forms.TableLayoutPanel warningTableLayoutPanel;
        private System.Windows.Forms.PictureBox warningIconPictureBox;
        private System.Windows.Forms.Label warningLabel;
        private System.Windows.Forms.Label warningDescriptionLabel;
        private System.Windows.Forms.Button mDiscoverPeersButton;
        private bool mSharedDownloadsSettingModified = false;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox installLoggingModeComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button setDefaultsButton;
        private System.Windows.Forms.Label serverLoggingModeLabel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox serverLoggingModeComboBox;
        private System.Windows.Forms.Label installLoggingModeLabel;
        private const string SET_IN_APP_CONFIG = "Use application settings";
    }
}
