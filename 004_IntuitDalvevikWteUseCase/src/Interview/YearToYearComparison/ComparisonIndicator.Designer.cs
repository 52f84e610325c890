namespace Intuit.Dalvevik.Wte.UseCase.Interview.YearToYearComparison
{
    public class ComparisonIndicator : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Drawing.Brush myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        private float mySize = 8f;
        private float myValue;
        private bool myHideIndicator;

        public ComparisonIndicator(System.Drawing.Color color, float value, bool hideIndicator)
        {
            myValue = value;
            myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, color));
            myHideIndicator = hideIndicator;
            InitializeComponent();
        }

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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ComparisonIndicator
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.Name = "ComparisonIndicator";
            this.Size = new System.Drawing.Size(20, 16);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ComparisonIndicator_Paint);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the shape with the indicator colour and outlines it in black.
        /// </summary>
        private void DrawShape(System.Drawing.Graphics g, System.Drawing.PointF[] points)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.FillPolygon(myBrush, points);
            g.DrawPolygon(new System.Drawing.Pen(System.Drawing.Color.Black), points);
        }

        private void DrawUpIndicator(System.Drawing.Graphics g)
        {
            DrawShape(g, new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(mySize, 0f),
                new System.Drawing.PointF(0f, mySize * 1.5f),
                new System.Drawing.PointF(mySize * 2f, mySize * 1.5f)
            });
        }

        private void DrawDownIndicator(System.Drawing.Graphics g)
        {
            DrawShape(g, new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(mySize, mySize * 1.5f),
                new System.Drawing.PointF(0f, 0f),
                new System.Drawing.PointF(mySize * 2f, 0f)
            });
        }

        private void DrawLevelIndicator(System.Drawing.Graphics g)
        {
            DrawShape(g, new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(0f, 0f),
                new System.Drawing.PointF(mySize * 1.5f, 0f),
                new System.Drawing.PointF(mySize * 1.5f, mySize * 1.5f),
                new System.Drawing.PointF(0f, mySize * 1.5f)
            });
        }

        private void ComparisonIndicator_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (myHideIndicator)
            {
                return;
            }

            if (myValue > 0)
            {
                DrawUpIndicator(e.Graphics);
            }
            else if (myValue < 0)
            {
                DrawDownIndicator(e.Graphics);
            }
            else
            {
                DrawLevelIndicator(e.Graphics);
            }
        }
    }
}
