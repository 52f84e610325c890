namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Amounts of this year's return and of last year's (kept by the transfer); null when unknown.
    /// </summary>
    public class YearToYearComparisonData
    {
        public string LastYearIncome { get; set; }
        public string ThisYearIncome { get; set; }
        public string LastYearDeduction { get; set; }
        public string ThisYearDeduction { get; set; }
        public string LastYearWithHolding { get; set; }
        public string ThisYearWithHolding { get; set; }
        public string LastYearTax { get; set; }
        public string ThisYearTax { get; set; }
    }
}
