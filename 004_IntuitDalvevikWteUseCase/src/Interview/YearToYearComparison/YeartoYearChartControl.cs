/*
 * Builds a year-over-year bar chart for one tax category inside this user control. Setting
 * FileName stores the value, reads comparison figures from a new TaxReturnPresenter, and passes
 * the value to PopulateChartData as the category key. That method parses the last-year and
 * this-year strings into doubles with GetValue, picks a colour pair for the category, and records
 * whether last-year data exists. BuildSubtitleAndDelta then fills in the delta, subtitle and
 * indicator flag, and a YearToYearChartView is created from the result, sized onto this control
 * and added to it. SystemName and Content only hold their values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.UseCase.Interview.YearToYearComparison
{
    public partial class YeartoYearChartControl : UserControl, IExternalContentUserControl
    {
        private string mySystemName;
        private string myFileName;
        private string myContent;

        public YeartoYearChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills Delta, SubTitle and HideIndicator on the given object and returns that same
        /// instance. For a negative this-year amount the wording is inverted. For example, this
        /// year -100 and last year -300 give a delta of 200, which produces "$200 less than last
        /// year".
        /// </summary>
        private YearToYearChartData BuildSubtitleAndDelta(YearToYearChartData data)
        {
            if (data.HaveLastYearData)
            {
                double delta = data.ThisYearAmount - data.LastYearAmount;
                data.Delta = delta;
                data.HideIndicator = false;
                double deltaabs = Math.Abs(delta);
                // Formats the absolute value, so the direction comes only from the appended words,
                // and the value is rounded to whole units: 1234.6 renders as "$1,235".
                string SubTitle = string.Format("{0:$#,##0}", deltaabs);
                if (data.ThisYearAmount >= 0)
                {
                    if (data.ThisYearAmount > data.LastYearAmount)
                    {
                        data.SubTitle = SubTitle + " more than last year";

                    }
                    else if (data.ThisYearAmount < data.LastYearAmount)
                    {
                        data.SubTitle = SubTitle + " less than last year";
                    }
                    else
                    {
                        data.SubTitle = "Same as last year";
                    }
                }
                else
                {
                    if (data.ThisYearAmount > data.LastYearAmount)
                    {
                        data.SubTitle = SubTitle + " less than last year";
                    }
                    else if (data.ThisYearAmount < data.LastYearAmount)
                    {
                        data.SubTitle = SubTitle + " more than last year";
                    }
                    else
                    {
                        data.SubTitle = "Same as last year";
                    }
                }
            }
            else
            {
                // Without last-year data, the amount and delta are zeroed, the subtitle is empty
                // and the indicator is hidden.
                data.LastYearAmount = 0;
                data.Delta = 0;
                data.SubTitle = "";
                data.HideIndicator = true;
            }
            return data;
        }

        /// <summary>
        /// Returns 0 when the input is null or when double.Parse throws a format or overflow
        /// exception, so unreadable text shows as a zero amount.
        /// </summary>
        private double GetValue(string strValue)
        {
            double returnValue = 0;
            if (strValue != null)
            {
                try
                {
                    char[] charsToTrim = { ',' };
                    // Whitespace is trimmed first, then leading and trailing commas: " ,5, "
                    // becomes "5". Commas inside the number are left for double.Parse to handle.
                    string str = strValue.Trim().Trim(charsToTrim);
                    returnValue = double.Parse(str);
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The type is upper-cased, so matching against the four keys ignores case. For any other
        /// value no case matches, and no amounts or colours are set here.
        /// </summary>
        public void PopulateChartData(string type, YearToYearComparisonData y2yData)
        {
            YearToYearChartData ytycd = new YearToYearChartData();
            switch (type.ToUpper())
            {
                case "Y2YINCOME":
                    ytycd.LastYearAmount = GetValue(y2yData.LastYearIncome);
                    ytycd.ThisYearAmount = GetValue(y2yData.ThisYearIncome);
                    ytycd.LastYearColor = Color.FromArgb(4939434);
                    ytycd.ThisYearColor = Color.FromArgb(3027346);
                    break;
                case "Y2YDEDUCTIONS":
                    ytycd.LastYearAmount = GetValue(y2yData.LastYearDeduction);
                    ytycd.ThisYearAmount = GetValue(y2yData.ThisYearDeduction);
                    ytycd.LastYearColor = Color.FromArgb(3058010);
                    ytycd.ThisYearColor = Color.FromArgb(33341);
                    break;
                case "Y2YWITHHOLDING":
                    ytycd.LastYearAmount = GetValue(y2yData.LastYearWithHolding);
                    ytycd.ThisYearAmount = GetValue(y2yData.ThisYearWithHolding);
                    ytycd.LastYearColor = Color.FromArgb(14654766);
                    ytycd.ThisYearColor = Color.FromArgb(14451738);
                    break;
                case "Y2YOVERALLTAX":
                    ytycd.LastYearAmount = GetValue(y2yData.LastYearTax);
                    ytycd.ThisYearAmount = GetValue(y2yData.ThisYearTax);
                    ytycd.LastYearColor = Color.FromArgb(8482666);
                    ytycd.ThisYearColor = Color.FromArgb(5917250);
                    break;
            }

            ytycd.LastYear = "2008";
            ytycd.ThisYear = "2009";
            // A zero last-year amount, including a zero that GetValue returned for unreadable
            // input, counts as having no last-year data.
            if (ytycd.LastYearAmount != 0)
            {
                ytycd.HaveLastYearData = true;
            }
            else
            {
                ytycd.HaveLastYearData = false;
            }

            ytycd = BuildSubtitleAndDelta(ytycd);

            // The view receives the completed data, and this control takes the view's size so the
            // host lays it out at the chart's dimensions.
            UserControl chartView = new YearToYearChartView(ytycd);
            this.Size = chartView.Size;
            this.Controls.Add(chartView);          
        }       

        #region IExternalContentUserControl Members

        /// <summary>
        /// Does nothing here; the chart is built when FileName is set.
        /// </summary>
        public void InitializeControl()
        {}

        public string SystemName
        {
            get
            {
                return mySystemName;
            }
            set
            {
                mySystemName = value;
            }
        }


        public string FileName
        {
            get
            {                
                return myFileName;
            }
            // Setting FileName triggers the whole chart build, and its value also serves as the
            // category key, such as "Y2YINCOME".
            set
            {
                myFileName = value;
                TaxReturnPresenter taxData = new TaxReturnPresenter();
                YearToYearComparisonData y2yData = taxData.YearToYearComparison;
                PopulateChartData(myFileName, y2yData);
            }
        }

        public string Content
        {
            get
            {
                return myContent;
            }
            set
            {
                myContent = value;
            }
        }
        #endregion
    }
}
