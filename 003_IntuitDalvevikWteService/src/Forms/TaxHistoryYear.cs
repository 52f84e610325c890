/*
 * Stores one year of tax history as plain settable values: TaxYear and FilingStatus as strings,
 * and the rest as doubles. Every property after TaxYear has a static companion named with a Field
 * suffix that returns a fixed integer. Nothing in the class computes, validates or links the
 * figures to each other, so each value reads back exactly as it was set. Callers fill an instance
 * one property at a time and can read the matching Field number from the type without creating an
 * instance.
 */
namespace Intuit.Dalvevik.Wte.Service.Forms
{
    public class TaxHistoryYear
    {
        /// <summary>
        /// Until they are set, the strings default to null and every double defaults to 0.0, so a
        /// new instance reports zero for all amounts.
        /// </summary>
        private string myTaxYear;
        private string myFilingStatus;
        private double myTotalIncome;
        private double myAdjustmentsToIncome;
        private double myAdjustedGrossIncome;
        private double myTaxExpense;
        private double myInterestExpense;
        private double myContributions;
        private double myMiscDeductions;
        private double myOtherItemDeduction;
        private double myTotalDeduction;
        private double myExemptionAmount;
        private double myTaxableIncome;
        private double myTax;
        private double myAlternativeMinTax;
        private double myTotalCredits;
        private double myOtherTaxes;
        private double myPayments;
        private double myForm2210Penalty;
        private double myAmountOwed;
        private double myAppliedToNextYear;
        private double myRefund;
        private double myEffectiveTaxRate;
        private double myTaxBracket;

        /// <summary>
        /// TaxYear is stored as text and is the only property with no Field companion.
        /// </summary>
        public string TaxYear
        {
            get { return this.myTaxYear; }
            set { this.myTaxYear = value; }
        }

        public string FilingStatus
        {
            get { return this.myFilingStatus; }
            set { this.myFilingStatus = value; }
        }
        /// <summary>
        /// The Field properties are static, so they are read from the type rather than from an
        /// instance. Their numbers run from 2 here up to 24 for TaxBracket, rising by one in
        /// declaration order, and currently no two of them share a number.
        /// </summary>
        public static int FilingStatusField
        {
            get { return 2; }
        }

        /// <summary>
        /// Amounts are plain doubles and are not rounded, so binary floating point can leave sums
        /// such as 0.1 + 0.2 slightly different from 0.3.
        /// </summary>
        public double TotalIncome
        {
            get { return this.myTotalIncome; }
            set { this.myTotalIncome = value; }
        }
        public static int TotalIncomeField
        {
            get { return 3; }
        }
        public double AdjustmentsToIncome
        {
            get { return this.myAdjustmentsToIncome; }
            set { this.myAdjustmentsToIncome = value; }
        }
        public static int AdjustmentsToIncomeField
        {
            get { return 4; }
        }
        /// <summary>
        /// AdjustedGrossIncome is stored on its own and is not derived from TotalIncome and
        /// AdjustmentsToIncome, so changing those two leaves it unchanged.
        /// </summary>
        public double AdjustedGrossIncome
        {
            get { return this.myAdjustedGrossIncome; }
            set { this.myAdjustedGrossIncome = value; }
        }
        public static int AdjustedGrossIncomeField
        {
            get { return 5; }
        }
        public double TaxExpense
        {
            get { return this.myTaxExpense; }
            set { this.myTaxExpense = value; }
        }
        public static int TaxExpenseField
        {
            get { return 6; }
        }
        public double InterestExpense
        {
            get { return this.myInterestExpense; }
            set { this.myInterestExpense = value; }
        }
        public static int InterestExpenseField
        {
            get { return 7; }
        }
        public double Contributions
        {
            get { return this.myContributions; }
            set { this.myContributions = value; }
        }
        public static int ContributionsField
        {
            get { return 8; }
        }
        public double MiscDeductions
        {
            get { return this.myMiscDeductions; }
            set { this.myMiscDeductions = value; }
        }
        public static int MiscDeductionsField
        {
            get { return 9; }
        }
        public double OtherItemDeduction
        {
            get { return this.myOtherItemDeduction; }
            set { this.myOtherItemDeduction = value; }
        }
        public static int OtherItemDeductionField
        {
            get { return 10; }
        }
        /// <summary>
        /// TotalDeduction is likewise independent and is not summed from the deduction amounts
        /// declared above it.
        /// </summary>
        public double TotalDeduction
        {
            get { return this.myTotalDeduction; }
            set { this.myTotalDeduction = value; }
        }
        public static int TotalDeductionField
        {
            get { return 11; }
        }
        public double ExemptionAmount
        {
            get { return this.myExemptionAmount; }
            set { this.myExemptionAmount = value; }
        }
        public static int ExemptionAmountField
        {
            get { return 12; }
        }
        public double TaxableIncome
        {
            get { return this.myTaxableIncome; }
            set { this.myTaxableIncome = value; }
        }
        public static int TaxableIncomeField
        {
            get { return 13; }
        }
        public double Tax
        {
            get { return this.myTax; }
            set { this.myTax = value; }
        }
        public static int TaxField
        {
            get { return 14; }
        }
        public double AlternativeMinTax
        {
            get { return this.myAlternativeMinTax; }
            set { this.myAlternativeMinTax = value; }
        }
        public static int AlternativeMinTaxField
        {
            get { return 15; }
        }
        public double TotalCredits
        {
            get { return this.myTotalCredits; }
            set { this.myTotalCredits = value; }
        }
        public static int TotalCreditsField
        {
            get { return 16; }
        }
        public double OtherTaxes
        {
            get { return this.myOtherTaxes; }
            set { this.myOtherTaxes = value; }
        }
        public static int OtherTaxesField
        {
            get { return 17; }
        }
        public double Payments
        {
            get { return this.myPayments; }
            set { this.myPayments = value; }
        }
        public static int PaymentsField
        {
            get { return 18; }
        }
        public double Form2210Penalty
        {
            get { return this.myForm2210Penalty; }
            set { this.myForm2210Penalty = value; }
        }
        public static int Form2210PenaltyField
        {
            get { return 19; }
        }
        /// <summary>
        /// AmountOwed and Refund are separate fields, and nothing here stops both of them from
        /// holding nonzero values.
        /// </summary>
        public double AmountOwed
        {
            get { return this.myAmountOwed; }
            set { this.myAmountOwed = value; }
        }
        public static int AmountOwedField
        {
            get { return 20; }
        }

        public double AppliedToNextYear
        {
            get { return this.myAppliedToNextYear; }
            set { this.myAppliedToNextYear = value; }
        }
        public static int AppliedToNextYearField
        {
            get { return 21; }
        }
        public double Refund
        {
            get { return this.myRefund; }
            set { this.myRefund = value; }
        }
        public static int RefundField
        {
            get { return 22; }
        }
        /// <summary>
        /// No scale is fixed for EffectiveTaxRate or TaxBracket, so any double is accepted.
        /// </summary>
        public double EffectiveTaxRate
        {
            get { return this.myEffectiveTaxRate; }
            set { this.myEffectiveTaxRate = value; }
        }
        public static int EffectiveTaxRateField
        {
            get { return 23; }
        }
        public double TaxBracket
        {
            get { return this.myTaxBracket; }
            set { this.myTaxBracket = value; }
        }
        /// <summary>
        /// At 24 this is the highest Field number, which makes 25 the next number not yet in use.
        /// </summary>
        public static int TaxBracketField
        {
            get { return 24; }
        }
    }
}
