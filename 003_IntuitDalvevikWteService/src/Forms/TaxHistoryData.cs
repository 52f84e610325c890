/*
 * Stores five years of numeric tax history in a 22-by-5 grid, plus a name and one filing status
 * per year, and rebuilds any one year as a TaxHistoryYear on request. Writers call SetFieldValue
 * with a field number and a year element from 1 to 5. The string overload parses the text and
 * hands off to the numeric overload, which drops anything out of range. GetTaxYear reads one
 * column back, either by element or by year string, mapping element 1 to 2005 and element 5 to
 * 2009.
 */
using System;
using System.Globalization;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class TaxHistoryData
    {
        /// <summary>
        /// Rows cover field numbers kMinRow through kMaxRow, so 24 - 3 + 1 = 22; changing either
        /// bound means changing this count too.
        /// </summary>
        private const int kRows = 22;
        /// <summary>
        /// One column per year, matching kNumYears.
        /// </summary>
        private const int kCols = 5;
        private const int kMinRow = 3;
        private const int kMaxRow = 24;
        /// <summary>
        /// Element kNumYears maps to this year, and each earlier element counts back one year.
        /// </summary>
        private const int kCurrentYear = 2009;
        private const int kNumYears = 5;
        /// <summary>
        /// Field 1 with element 0 is the name rather than a number.
        /// </summary>
        private const int kNameField = 1;

        private string myName;
        /// <summary>
        /// Indexed as [field - kMinRow, element - 1]; cells that are never written read as 0.
        /// </summary>
        private double[,] myHistoryData = new double[kRows, kCols];
        /// <summary>
        /// Indexed by element - 1; entries stay null until SetFilingStatus fills them.
        /// </summary>
        private string[] myFilingStatus = new string[kCols];

        #region public properties
        public string Name
        {
            get { return myName; }
            set { myName = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Elements outside 1 to kNumYears are ignored without error.
        /// </summary>
        public void SetFilingStatus(
            int elementIndex,
            string status)
        {
            if (elementIndex >= 1 && elementIndex <= kNumYears)
            {
                myFilingStatus[elementIndex - 1] = status;
            }
        }

        /// <summary>
        /// Only field 1 with element 0 sets Name; any other pair, including field 1 with another
        /// element, goes down the numeric path.
        /// </summary>
        public void SetFieldValue(int field,
                                  int element,
                                  string value)
        {
            if (field == kNameField && element == 0)
            {
                Name = value;
            }
            else			
            {
                // Stays 0 when the text is null, not a number, or too large, so bad input stores 0
                // instead of throwing.
                double numericValue = 0;

                try
                {
                    // Invariant culture makes the result the same on every machine: "1,234.5"
                    // parses as 1234.5, while "1.234,5" fails and leaves 0.
                    numericValue = double.Parse(value, CultureInfo.InvariantCulture);
                }
                catch (System.ArgumentNullException)
                {
                    // do nothing, use the default value for now
                }
                catch (FormatException)
                {
                    // do nothing, use the default value for now
                }
                catch (OverflowException)
                {
                    // do nothing, use the default value for now
                }

                // An out-of-range field or element is dropped by the numeric overload, so the
                // parsed value may be discarded.
                SetFieldValue(field, element, numericValue);
            }
        }

        public void SetFieldValue(
            int field,
            int element,
            double value)
        {
            // Writes outside the grid are skipped silently; for example field 5, element 2 lands
            // in myHistoryData[2, 1].
            if (field >= kMinRow && field <= kMaxRow &&
                element >= 1 && element <= kNumYears)
            {
                myHistoryData[field - kMinRow, element - 1] = value;
            }
        }

        public TaxHistoryYear GetTaxYear(int elementIndex)
        {
            // Stays null for an element outside 1 to kNumYears.
            TaxHistoryYear taxYear = null;

            if (elementIndex >= 1 && elementIndex <= kNumYears)
            {
                taxYear = new TaxHistoryYear();

                // For element 3 this is 2009 - (5 - 3) = 2007.
                int year = kCurrentYear - (kNumYears - elementIndex);
                taxYear.TaxYear = year.ToString(CultureInfo.InvariantCulture);
                // Each row index subtracts kMinRow, the same offset SetFieldValue applies, so
                // every TaxHistoryYear field constant must lie between kMinRow and kMaxRow.
                taxYear.AdjustedGrossIncome = myHistoryData[TaxHistoryYear.AdjustedGrossIncomeField - kMinRow, elementIndex - 1];
                taxYear.AdjustmentsToIncome = myHistoryData[TaxHistoryYear.AdjustmentsToIncomeField - kMinRow, elementIndex - 1];
                taxYear.AlternativeMinTax = myHistoryData[TaxHistoryYear.AlternativeMinTaxField - kMinRow, elementIndex - 1];
                taxYear.AmountOwed = myHistoryData[TaxHistoryYear.AmountOwedField - kMinRow, elementIndex - 1];
                taxYear.AppliedToNextYear = myHistoryData[TaxHistoryYear.AppliedToNextYearField - kMinRow, elementIndex - 1];
                taxYear.Contributions = myHistoryData[TaxHistoryYear.ContributionsField - kMinRow, elementIndex - 1];
                taxYear.EffectiveTaxRate = myHistoryData[TaxHistoryYear.EffectiveTaxRateField - kMinRow, elementIndex - 1];
                taxYear.ExemptionAmount = myHistoryData[TaxHistoryYear.ExemptionAmountField - kMinRow, elementIndex - 1];
                // Filing status comes from its own array, not from the numeric grid.
                taxYear.FilingStatus = myFilingStatus[elementIndex - 1];
                taxYear.Form2210Penalty = myHistoryData[TaxHistoryYear.Form2210PenaltyField - kMinRow, elementIndex - 1];
                taxYear.InterestExpense = myHistoryData[TaxHistoryYear.InterestExpenseField - kMinRow, elementIndex - 1];
                taxYear.MiscDeductions = myHistoryData[TaxHistoryYear.MiscDeductionsField - kMinRow, elementIndex - 1];
                taxYear.OtherItemDeduction = myHistoryData[TaxHistoryYear.OtherItemDeductionField - kMinRow, elementIndex - 1];
                taxYear.OtherTaxes = myHistoryData[TaxHistoryYear.OtherTaxesField - kMinRow, elementIndex - 1];
                taxYear.Payments = myHistoryData[TaxHistoryYear.PaymentsField - kMinRow, elementIndex - 1];
                taxYear.Refund = myHistoryData[TaxHistoryYear.RefundField - kMinRow, elementIndex - 1];
                taxYear.Tax = myHistoryData[TaxHistoryYear.TaxField - kMinRow, elementIndex - 1];
                taxYear.TaxableIncome = myHistoryData[TaxHistoryYear.TaxableIncomeField - kMinRow, elementIndex - 1];
                taxYear.TaxBracket = myHistoryData[TaxHistoryYear.TaxBracketField - kMinRow, elementIndex - 1];
                taxYear.TaxExpense = myHistoryData[TaxHistoryYear.TaxExpenseField - kMinRow, elementIndex - 1];
                taxYear.TotalCredits = myHistoryData[TaxHistoryYear.TotalCreditsField - kMinRow, elementIndex - 1];
                taxYear.TotalDeduction = myHistoryData[TaxHistoryYear.TotalDeductionField - kMinRow, elementIndex - 1];
                taxYear.TotalIncome = myHistoryData[TaxHistoryYear.TotalIncomeField - kMinRow, elementIndex - 1];
            }

            return taxYear;
        }

        public TaxHistoryYear GetTaxYear(string taxYear)
        {
            // -1 marks no match; a found index is always 1 or more.
            int elementIndex = -1;

            // find the index
            for (int i = 1; i <= kNumYears; i++)
            {
                // Uses the same year formula as GetTaxYear(int), so "2005" finds element 1 and
                // "2009" finds element 5.
                int year = kCurrentYear - (kNumYears - i);
                string yearStr = year.ToString(CultureInfo.InvariantCulture);

                // Exact string comparison, so " 2007" or a null input finds nothing.
                if (taxYear == yearStr)
                {
                    elementIndex = i;
                    break;
                }
            }

            if (elementIndex >= 0)
            {
                return GetTaxYear(elementIndex);
            }

            // Reached for any year string outside the five stored years.
            return null;
        }
        #endregion
    }
}
