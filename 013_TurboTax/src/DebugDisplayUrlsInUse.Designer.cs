namespace TurboTax
{
    partial class DebugDisplayUrlsInUse
    {
        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.UltraWinListView.UltraListView urlKeys;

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
            Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn ultraListViewSubItemColumn1 = new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn("SubItemColumn 0");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugDisplayUrlsInUse));
            this.urlKeys = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this.urlKeys)).BeginInit();
            this.SuspendLayout();
            // 
            // urlKeys
            // 
            this.urlKeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.urlKeys.Location = new System.Drawing.Point(13, 13);
            this.urlKeys.MainColumn.Text = "Key";
            this.urlKeys.Name = "urlKeys";
            this.urlKeys.Size = new System.Drawing.Size(781, 344);
            ultraListViewSubItemColumn1.Key = "SubItemColumn 0";
            ultraListViewSubItemColumn1.Text = "URL";
            ultraListViewSubItemColumn1.Width = 700;
            this.urlKeys.SubItemColumns.AddRange(new Infragistics.Win.UltraWinListView.UltraListViewSubItemColumn[] {
            ultraListViewSubItemColumn1});
            this.urlKeys.TabIndex = 0;
            this.urlKeys.Text = "urlKeys";
            this.urlKeys.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            // 
            // DebugDisplayUrlsInUse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(806, 369);
            this.Controls.Add(this.urlKeys);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DebugDisplayUrlsInUse";
            this.Text = "Display Urls In Use";
            ((System.ComponentModel.ISupportInitialize)(this.urlKeys)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
