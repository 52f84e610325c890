/*
 * Holds the values for one year-to-year chart entry: each year's label, amount and color, a delta,
 * a subtitle, and flags for hiding the indicator and for whether last-year data exists.
 */
using System.Drawing;

namespace Intuit.Dalvevik.Wte.UseCase.Interview.YearToYearComparison
{
    public class YearToYearChartData
    {
        public string LastYear { get; set; }
        public double LastYearAmount { get; set; }
        public Color LastYearColor { get; set; }
        public string ThisYear { get; set; }
        public double ThisYearAmount { get; set; }
        public Color ThisYearColor { get; set; }
        public double Delta { get; set; }
        public string SubTitle { get; set; }
        public bool HideIndicator { get; set; }
        public bool HaveLastYearData { get; set; }
    }
}
