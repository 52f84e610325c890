namespace Intuit.Jalrato.Esd.WinClient.Application.ConfigUX
{
    partial class DiscoverPeersForm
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
            this.components = new System.ComponentModel.Container();
            this.statusLabel = new System.Windows.Forms.Label();
            this.peersListBox = new System.Windows.Forms.ListBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.discoveryTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(12, 9);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(336, 20);
            this.statusLabel.TabIndex = 0;
            // 
            // peersListBox
            // 
            this.peersListBox.FormattingEnabled = true;
            this.peersListBox.Location = new System.Drawing.Point(12, 32);
            this.peersListBox.Name = "peersListBox";
            this.peersListBox.Size = new System.Drawing.Size(336, 173);
            this.peersListBox.TabIndex = 1;
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.closeButton.Location = new System.Drawing.Point(273, 215);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "&Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // discoveryTimer
            // 
            this.discoveryTimer.Interval = 100;
            this.discoveryTimer.Tick += new System.EventHandler(this.discoveryTimer_Tick);
            // 
            // DiscoverPeersForm
            // 
            this.AcceptButton = this.closeButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(360, 250);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.peersListBox);
            this.Controls.Add(this.statusLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiscoverPeersForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Discover Peers";
            this.Load += new System.EventHandler(this.DiscoverPeersForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DiscoverPeersForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ListBox peersListBox;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Timer discoveryTimer;
    }
}
