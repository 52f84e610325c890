/*
 * Holds one tax summary as typed properties and fills them from numbered fields. Callers pass a
 * field number with text. Fields 1, 2, 19 and 20 are kept as strings. Every other number is parsed
 * as a double and passed to the numeric SetFieldValue, which routes fields 3 through 18 to their
 * properties. Numbers outside those ranges are accepted and then ignored. The properties can also
 * be set directly, which bypasses the field numbers.
 */
using System;
using System.Globalization;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    #region TaxSummaryData class

    public class TaxSummaryData
    {
        #region field numbers

        /// <summary>
        /// These numbers are the contract with callers and serve as switch case labels, so each
        /// must stay unique; a duplicate would not compile.
        /// </summary>
        private const int kNameField = 1;
        private const int kSocialSecurityNumberField = 2;
        /// <summary>
        /// Fields 3 through 18 are the numeric ones handled by the double overload.
        /// </summary>
        private const int kTotalIncomeField = 3;
        private const int kAdjustmentsToIncomeField = 4;
        private const int kAdjustedGrossIncomeField = 5;
        private const int kDeductionsField = 6;
        private const int kExemptionsField = 7;
        private const int kTaxableIncomeField = 8;
        private const int kTentativeTaxField = 9;
        private const int kAdditionalTaxField = 10;
        private const int kAlternativeMinimumTaxField = 11;
        private const int kTotalCreditsField = 12;
        private const int kOtherTaxesField = 13;
        private const int kTotalTaxField = 14;
        private const int kTotalPaymentsField = 15;
        private const int kEstimatedTaxPenaltyField = 16;
        private const int kRefundField = 17;
        private const int kBalanceDueField = 18;
        /// <summary>
        /// Fields 19 and 20, like 1 and 2, are kept as text.
        /// </summary>
        private const int kUseField = 19;
        private const int kReasonField = 20;

        #endregion

        #region private variables

        /// <summary>
        /// String fields stay null until set, and numeric fields start at 0, so an amount that was
        /// never set cannot be told apart from a parsed 0.
        /// </summary>
        private string myName;
        private string mySocialSecurityNumber;
        private double myTotalIncome;
        private double myAdjustmentsToIncome;
        private double myAdjustedGrossIncome;
        private double myDeductions;
        private double myExemptions;
        private double myTaxableIncome;
        private double myTentativeTax;
        private double myAdditionalTax;
        private double myAlternativeMinimumTax;
        private double myTotalCredits;
        private double myOtherTaxes;
        private double myTotalTax;
        private double myTotalPayments;
        private double myEstimatedTaxPenalty;
        private double myRefund;
        private double myBalanceDue;
        private string myUse;
        private string myReason;

        #endregion

        #region public properties

        public string Name
        {
            get { return myName; }
            set { myName = value; }
        }

        /// <summary>
        /// Written by field 2 and stored exactly as given, with no format check.
        /// </summary>
        public string SocialSecurityNumber
        {
            get { return mySocialSecurityNumber; }
            set { mySocialSecurityNumber = value; }
        }

        public double TotalIncome
        {
            get { return myTotalIncome; }
            set { myTotalIncome = value; }
        }

        public double AdjustmentsToIncome
        {
            get { return myAdjustmentsToIncome; }
            set { myAdjustmentsToIncome = value; }
        }

        public double AdjustedGrossIncome
        {
            get { return myAdjustedGrossIncome; }
            set { myAdjustedGrossIncome = value; }
        }

        public double Deductions
        {
            get { return myDeductions; }
            set { myDeductions = value; }
        }

        public double Exemptions
        {
            get { return myExemptions; }
            set { myExemptions = value; }
        }

        public double TaxableIncome
        {
            get { return myTaxableIncome; }
            set { myTaxableIncome = value; }
        }

        public double TentativeTax
        {
            get { return myTentativeTax; }
            set { myTentativeTax = value; }
        }

        public double AdditionalTax
        {
            get { return myAdditionalTax; }
            set { myAdditionalTax = value; }
        }

        public double AlternativeMinimumTax
        {
            get { return myAlternativeMinimumTax; }
            set { myAlternativeMinimumTax = value; }
        }

        public double TotalCredits
        {
            get { return myTotalCredits; }
            set { myTotalCredits = value; }
        }

        public double OtherTaxes
        {
            get { return myOtherTaxes; }
            set { myOtherTaxes = value; }
        }

        /// <summary>
        /// Stored as given; it is not computed from TentativeTax, AdditionalTax or any other amount
        /// here.
        /// </summary>
        public double TotalTax
        {
            get { return myTotalTax; }
            set { myTotalTax = value; }
        }

        public double TotalPayments
        {
            get { return myTotalPayments; }
            set { myTotalPayments = value; }
        }

        public double EstimatedTaxPenalty
        {
            get { return myEstimatedTaxPenalty; }
            set { myEstimatedTaxPenalty = value; }
        }

        /// <summary>
        /// Refund and BalanceDue are stored independently, and nothing in this class keeps them
        /// consistent with each other or with TotalTax.
        /// </summary>
        public double Refund
        {
            get { return myRefund; }
            set { myRefund = value; }
        }

        public double BalanceDue
        {
            get { return myBalanceDue; }
            set { myBalanceDue = value; }
        }

        public string Use
        {
            get { return myUse; }
            set { myUse = value; }
        }

        public string Reason
        {
            get { return myReason; }
            set { myReason = value; }
        }
        #endregion

        #region public methods
            
        /// <summary>
        /// Text fields are stored without parsing, and a null value is stored as null.
        /// </summary>
        public void SetFieldValue(int field,
                                  string value)
        {
            switch (field)
            {
                case kNameField:
                    {
                        Name = value;
                        break;
                    }

                case kSocialSecurityNumberField:
                    {
                        SocialSecurityNumber = value;
                        break;
                    }

                case kUseField:
                    {
                        Use = value;
                        break;
                    }

                case kReasonField:
                    {
                        Reason = value;
                        break;
                    }

                // Any number not listed above is parsed here, including ones with no property such
                // as 0 or 21, and the numeric overload then ignores it.
                default:
                    {
                        // Falls back to 0 when parsing fails, so SetFieldValue(17, "abc") sets
                        // Refund to 0 rather than leaving it unchanged.
                        double numericValue = 0;

                        try
                        {
                            // Invariant culture with the default number styles accepts "1,234.5"
                            // as 1234.5, but "1.234,5" throws FormatException and leaves 0.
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
                        // For example, SetFieldValue(5, "1234.5") reaches this call with 1234.5
                        // and sets AdjustedGrossIncome.
                        SetFieldValue(field, numericValue);
                        break;
                    }

            } // end switch
        } // end SetFieldValue

        /// <summary>
        /// Has no default branch, so passing a double for field 1, 2, 19, 20 or any unknown number
        /// leaves every property unchanged.
        /// </summary>
        public void SetFieldValue(int field,
                                  double value)
        {
            // Values are stored as given; negative amounts and NaN are not rejected.
            switch (field)
            {
                case kTotalIncomeField:
                    {
                        TotalIncome = value;
                        break;
                    }

                case kAdjustmentsToIncomeField:
                    {
                        AdjustmentsToIncome = value;
                        break;
                    }

                case kAdjustedGrossIncomeField:
                    {
                        AdjustedGrossIncome = value;
                        break;
                    }

                case kDeductionsField:
                    {
                        Deductions = value;
                        break;
                    }

                case kExemptionsField:
                    {
                        Exemptions = value;
                        break;
                    }

                case kTaxableIncomeField:
                    {
                        TaxableIncome = value;
                        break;
                    }

                case kTentativeTaxField:
                    {
                        TentativeTax = value;
                        break;
                    }

                case kAdditionalTaxField:
                    {
                        AdditionalTax = value;
                        break;
                    }

                case kAlternativeMinimumTaxField:
                    {
                        AlternativeMinimumTax = value;
                        break;
                    }

                case kTotalCreditsField:
                    {
                        TotalCredits = value;
                        break;
                    }

                case kOtherTaxesField:
                    {
                        OtherTaxes = value;
                        break;
                    }

                case kTotalTaxField:
                    {
                        TotalTax = value;
                        break;
                    }

                case kTotalPaymentsField:
                    {
                        TotalPayments = value;
                        break;
                    }

                case kEstimatedTaxPenaltyField:
                    {
                        EstimatedTaxPenalty = value;
                        break;
                    }

                case kRefundField:
                    {
                        Refund = value;
                        break;
                    }

                case kBalanceDueField:
                    {
                        BalanceDue = value;
                        break;
                    }

            } // end switch
        } // end SetFieldValue

        #endregion
    }

    #endregion
}
