#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.Misc;

#endregion

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn
{
    public class TransferProgressBizUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null ;
        private Infragistics.Win.Misc.UltraLabel ultraTopLabel ;
        private Infragistics.Win.Misc.UltraLabel ultraSideLabel4;
        private Infragistics.Win.Misc.UltraLabel ultraLabel3 ;
        private Infragistics.Win.Misc.UltraLabel ultraLabel4 ;
        private Infragistics.Win.Misc.UltraLabel ultraSideLabel3;
        private Infragistics.Win.Misc.UltraLabel ultraSideLabel1 ;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2 ;
        private Infragistics.Win.Misc.UltraLabel ultraSideLabel2 ;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox5;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox3;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox4;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private System.Windows.Forms.Timer myAnimationTimer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.ImageList imageList1;

        public TransferProgressBizUserControl()
        {
            InitializeComponent();

            this.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferProgressBizUserControl));
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this.ultraTopLabel = new Infragistics.Win.Misc.UltraLabel();
            this.ultraSideLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraSideLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraSideLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraSideLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraGroupBox5 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGroupBox4 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox5)).BeginInit();
            this.ultraGroupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
            this.ultraGroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
            this.ultraGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox4)).BeginInit();
            this.ultraGroupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTopLabel
            // 
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance1.TextHAlignAsString = "Center";
            appearance1.TextVAlignAsString = "Middle";
            this.ultraTopLabel.Appearance = appearance1;
            this.ultraTopLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ultraTopLabel.Location = new System.Drawing.Point(43, 16);
            this.ultraTopLabel.Name = "ultraTopLabel";
            this.ultraTopLabel.Size = new System.Drawing.Size(389, 23);
            this.ultraTopLabel.TabIndex = 8;
            this.ultraTopLabel.Text = "Transferring Your 2008 Info to Your 2009 Return";
            // 
            // ultraSideLabel4
            // 
            appearance2.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance2.TextHAlignAsString = "Right";
            this.ultraSideLabel4.Appearance = appearance2;
            this.ultraSideLabel4.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ultraSideLabel4.Location = new System.Drawing.Point(43, 151);
            this.ultraSideLabel4.Name = "ultraSideLabel4";
            this.ultraSideLabel4.Size = new System.Drawing.Size(116, 16);
            this.ultraSideLabel4.TabIndex = 7;
            this.ultraSideLabel4.Text = "Assets";
            // 
            // ultraLabel3
            // 
            appearance3.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance9.ImageBackground")));
            appearance3.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 5, 5, 5);
            appearance3.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ultraLabel3.Appearance = appearance3;
            this.ultraLabel3.Location = new System.Drawing.Point(0, 4);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(0, 10);
            this.ultraLabel3.TabIndex = 1;
            // 
            // ultraLabel4
            // 
            appearance5.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance5.ImageBackground")));
            appearance5.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 5, 5, 5);
            appearance5.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ultraLabel4.Appearance = appearance5;
            this.ultraLabel4.Location = new System.Drawing.Point(0, 4);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(0, 10);
            this.ultraLabel4.TabIndex = 1;
            // 
            // ultraSideLabel3
            // 
            appearance6.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance6.TextHAlignAsString = "Right";
            this.ultraSideLabel3.Appearance = appearance6;
            this.ultraSideLabel3.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ultraSideLabel3.Location = new System.Drawing.Point(43, 124);
            this.ultraSideLabel3.Name = "ultraSideLabel3";
            this.ultraSideLabel3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ultraSideLabel3.Size = new System.Drawing.Size(116, 16);
            this.ultraSideLabel3.TabIndex = 6;
            this.ultraSideLabel3.Text = "Deductions";
            // 
            // ultraSideLabel1
            // 
            appearance7.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance7.TextHAlignAsString = "Right";
            this.ultraSideLabel1.Appearance = appearance7;
            this.ultraSideLabel1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ultraSideLabel1.Location = new System.Drawing.Point(43, 69);
            this.ultraSideLabel1.Name = "ultraSideLabel1";
            this.ultraSideLabel1.Size = new System.Drawing.Size(116, 16);
            this.ultraSideLabel1.TabIndex = 4;
            this.ultraSideLabel1.Text = "Business Info";
            // 
            // ultraLabel2
            // 
            appearance8.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance1.ImageBackground")));
            appearance8.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 5, 5, 5);
            appearance8.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ultraLabel2.Appearance = appearance8;
            this.ultraLabel2.Location = new System.Drawing.Point(0, 4);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(0, 10);
            this.ultraLabel2.TabIndex = 1;
            // 
            // ultraSideLabel2
            // 
            appearance9.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance9.TextHAlignAsString = "Right";
            this.ultraSideLabel2.Appearance = appearance9;
            this.ultraSideLabel2.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ultraSideLabel2.Location = new System.Drawing.Point(43, 96);
            this.ultraSideLabel2.Name = "ultraSideLabel2";
            this.ultraSideLabel2.Size = new System.Drawing.Size(116, 16);
            this.ultraSideLabel2.TabIndex = 5;
            this.ultraSideLabel2.Text = "Income";
            // 
            // ultraGroupBox5
            // 
            appearance10.BackColor = System.Drawing.Color.White;
            appearance10.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance4.ImageBackground")));
            this.ultraGroupBox5.Appearance = appearance10;
            this.ultraGroupBox5.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded4;
            this.ultraGroupBox5.Controls.Add(this.ultraLabel4);
            this.ultraGroupBox5.Location = new System.Drawing.Point(181, 151);
            this.ultraGroupBox5.Name = "ultraGroupBox5";
            this.ultraGroupBox5.Size = new System.Drawing.Size(268, 16);
            this.ultraGroupBox5.TabIndex = 3;
            // 
            // ultraGroupBox3
            // 
            appearance11.BackColor = System.Drawing.Color.White;
            appearance11.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance3.ImageBackground")));
            this.ultraGroupBox3.Appearance = appearance11;
            this.ultraGroupBox3.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded4;
            this.ultraGroupBox3.Controls.Add(this.ultraLabel2);
            this.ultraGroupBox3.Location = new System.Drawing.Point(181, 96);
            this.ultraGroupBox3.Name = "ultraGroupBox3";
            this.ultraGroupBox3.Size = new System.Drawing.Size(268, 16);
            this.ultraGroupBox3.TabIndex = 1;
            // 
            // ultraGroupBox2
            // 
            appearance12.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance2.ImageBackground")));
            this.ultraGroupBox2.Appearance = appearance12;
            this.ultraGroupBox2.Controls.Add(this.ultraTopLabel);
            this.ultraGroupBox2.Controls.Add(this.ultraSideLabel4);
            this.ultraGroupBox2.Controls.Add(this.ultraSideLabel3);
            this.ultraGroupBox2.Controls.Add(this.ultraSideLabel2);
            this.ultraGroupBox2.Controls.Add(this.ultraSideLabel1);
            this.ultraGroupBox2.Controls.Add(this.ultraGroupBox5);
            this.ultraGroupBox2.Controls.Add(this.ultraGroupBox4);
            this.ultraGroupBox2.Controls.Add(this.ultraGroupBox3);
            this.ultraGroupBox2.Controls.Add(this.ultraGroupBox1);
            this.ultraGroupBox2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraGroupBox2.Location = new System.Drawing.Point(65, 63);
            this.ultraGroupBox2.Name = "ultraGroupBox2";
            this.ultraGroupBox2.Size = new System.Drawing.Size(475, 190);
            this.ultraGroupBox2.TabIndex = 2;
            // 
            // ultraGroupBox4
            // 
            appearance13.BackColor = System.Drawing.Color.White;
            appearance13.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance8.ImageBackground")));
            this.ultraGroupBox4.Appearance = appearance13;
            this.ultraGroupBox4.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded4;
            this.ultraGroupBox4.Controls.Add(this.ultraLabel3);
            this.ultraGroupBox4.Location = new System.Drawing.Point(181, 124);
            this.ultraGroupBox4.Name = "ultraGroupBox4";
            this.ultraGroupBox4.Size = new System.Drawing.Size(268, 16);
            this.ultraGroupBox4.TabIndex = 2;
            // 
            // ultraGroupBox1
            // 
            appearance14.BackColor = System.Drawing.Color.White;
            appearance14.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance6.ImageBackground")));
            this.ultraGroupBox1.Appearance = appearance14;
            this.ultraGroupBox1.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.Rounded4;
            this.ultraGroupBox1.Controls.Add(this.ultraLabel1);
            this.ultraGroupBox1.Location = new System.Drawing.Point(181, 69);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(268, 16);
            this.ultraGroupBox1.TabIndex = 0;
            // 
            // ultraLabel1
            // 
            appearance4.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance7.ImageBackground")));
            appearance4.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(5, 5, 5, 5);
            appearance4.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
            this.ultraLabel1.Appearance = appearance4;
            this.ultraLabel1.Location = new System.Drawing.Point(0, 4);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(0, 10);
            this.ultraLabel1.TabIndex = 1;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "bar.gif");
            // 
            // TransferProgressBizUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraGroupBox2);
            this.Name = "TransferProgressBizUserControl";
            this.Size = new System.Drawing.Size(620, 325);
            this.Load += new System.EventHandler(this.TransferProgressBizUserControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox5)).EndInit();
            this.ultraGroupBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
            this.ultraGroupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
            this.ultraGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox4)).EndInit();
            this.ultraGroupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public event System.EventHandler TransferProgressComplete;

        /// <summary>
        /// Widens the given bar by one step if it has not yet filled its box.
        /// </summary>
        /// <returns>true if the bar was widened; false if it is already full.</returns>
        private bool GrowBar(UltraLabel bar, UltraGroupBox box)
        {
            if (bar.Size.Width < box.Width - 1)
            {
                bar.Size = new System.Drawing.Size(bar.Size.Width + box.Width / 50, bar.Size.Height);
                return true;
            }
            return false;
        }

        private void animationTimer_Tick(object sender, System.EventArgs e)
        {
            if (GrowBar(this.ultraLabel1, this.ultraGroupBox1) ||
                GrowBar(this.ultraLabel2, this.ultraGroupBox3) ||
                GrowBar(this.ultraLabel3, this.ultraGroupBox4) ||
                GrowBar(this.ultraLabel4, this.ultraGroupBox5))
            {
                return;
            }

            this.ultraTopLabel.Text = "Transfer Complete.";
            myAnimationTimer.Stop();

            System.EventHandler handler = TransferProgressComplete;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void TransferProgressBizUserControl_Load(object sender, System.EventArgs e)
        {
            myAnimationTimer.Tick += new System.EventHandler(animationTimer_Tick);
            myAnimationTimer.Interval = 5;
            myAnimationTimer.Start();
        }
    }
}
