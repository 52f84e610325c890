/*
 * Paints two bars in OnPaint from the data given at construction, with last year at x 40 and this
 * year at x 140. Both bars use one scale, and each has its dollar amount above it and its year
 * below. The subtitle label and a ComparisonIndicator, built from this year's colour, the delta
 * and the hide flag, sit in the strip above ChartTop. DoubleBuffered reduces flicker when the
 * control repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase.Interview.YearToYearComparison
{
    /// <summary>
    /// One year-to-year chart: a bar for each year in its colour with the amount above it and the
    /// year below, and the subtitle with the up/down indicator over the bars.
    /// </summary>
    public class YearToYearChartView : UserControl
    {
        private const int BarWidth = 60;
        private const int ChartTop = 56;
        /// <summary>
        /// ChartTop keeps the bars below the subtitle and indicator, and the bottom margin leaves
        /// room for the year label.
        /// </summary>
        private const int ChartBottomMargin = 24;

        private readonly YearToYearChartData myData;
        private Label subTitleLabel;
        private ComparisonIndicator indicator;

        public YearToYearChartView(YearToYearChartData data)
        {
            myData = data;
            InitializeComponent();

            this.subTitleLabel.Text = data.SubTitle;
            this.indicator = new ComparisonIndicator(data.ThisYearColor, (float)data.Delta, data.HideIndicator);
            this.indicator.Location = new Point(10, 14);
            this.Controls.Add(this.indicator);
        }

        private void InitializeComponent()
        {
            this.subTitleLabel = new Label();
            this.SuspendLayout();
            // 
            // subTitleLabel
            // 
            this.subTitleLabel.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.subTitleLabel.Location = new Point(34, 12);
            this.subTitleLabel.Name = "subTitleLabel";
            this.subTitleLabel.Size = new Size(200, 20);
            // 
            // YearToYearChartView
            // 
            this.BackColor = Color.FromArgb(242, 242, 242);
            this.Controls.Add(this.subTitleLabel);
            this.DoubleBuffered = true;
            this.Name = "YearToYearChartView";
            this.Size = new Size(240, 200);
            this.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Both bars share one scale: the larger amount fills the chart height.
            double max = Math.Max(Math.Abs(myData.LastYearAmount), Math.Abs(myData.ThisYearAmount));
            // With the default 200-pixel height, the bar area is 200 − 56 − 24 = 120 pixels.
            int height = this.Height - ChartTop - ChartBottomMargin;
            DrawBar(e.Graphics, 40, myData.LastYear, myData.LastYearAmount, myData.LastYearColor, max, height);
            DrawBar(e.Graphics, 140, myData.ThisYear, myData.ThisYearAmount, myData.ThisYearColor, max, height);
        }

        private void DrawBar(Graphics g, int left, string year, double amount, Color color, double max, int height)
        {
            // 16 pixels stay free above the tallest bar for its amount. For example, with max
            // 5000, amount 2500 and height 120, the bar is 2500 / 5000 × 104 = 52 pixels. When
            // both amounts are zero, the bars get no height instead of dividing by zero. A
            // negative amount is drawn by its size, so only the label shows the sign.
            int barHeight = max > 0 ? (int)(Math.Abs(amount) / max * (height - 16)) : 0;
            int bottom = ChartTop + height;
            using (Brush brush = new SolidBrush(Color.FromArgb(255, color)))
            {
                g.FillRectangle(brush, left, bottom - barHeight, BarWidth, barHeight);
            }
            StringFormat center = new StringFormat();
            center.Alignment = StringAlignment.Center;
            // The custom format rounds to whole dollars with group separators, so 12345.6 prints
            // as "$12,346". The text box is 40 pixels wider than the bar and centred over it.
            g.DrawString(string.Format("{0:$#,##0}", amount), this.Font, Brushes.Black,
                new RectangleF(left - 20, bottom - barHeight - 16, BarWidth + 40, 16), center);
            g.DrawString(year, this.Font, Brushes.Black, new RectangleF(left - 20, bottom + 4, BarWidth + 40, 16), center);
        }
    }
}
