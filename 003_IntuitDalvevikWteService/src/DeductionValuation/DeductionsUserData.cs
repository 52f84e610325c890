/*
 * Holds one user-entered deduction line, with the high and medium values and quantities all kept
 * as text and Custom stored only as a flag. Total turns that text into a number when it is read,
 * and the result is never stored. Being a struct, a copy taken from a collection does not write
 * back when its properties change.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation
{
    public struct DeductionsUserData
    {
        string description;

        string highValue;
        string highQty;
        string medValue;
        string medQty;
        bool custom;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string HighValue
        {
            get { return highValue; }
            set { highValue = value; }
        }

        public string HighQuantity
        {
            get { return highQty; }
            set { highQty = value; }
        }

        public string MedValue
        {
            get { return medValue; }
            set { medValue = value; }
        }

        public string MediumQuantity
        {
            get { return medQty; }
            set { medQty = value; }
        }

        public bool Custom
        {
            get { return custom; }
            set { custom = value; }
        }

        /// <summary>
        /// Adds value times quantity for the high tier and for the medium tier; for example
        /// HighQuantity "2", HighValue "10.5", MediumQuantity "3" and MedValue "4" give 21 + 12 =
        /// 33.
        /// </summary>
        public double Total
        {
            get
            {
                double total = 0;
                // convert applicable strings to doubles and return it
                int parsedValue=0;
                double parsedDouble = 0;
                double qtyDoubleHi = 0;
                double qtyDoubleMed = 0;
                double valDoubleHi = 0;
                double valDoubleMed = 0;
                // A quantity must parse as a whole number, so "1.5" or a null quantity drops the
                // whole high tier, and a value that fails to parse also leaves that tier at zero.
                if (int.TryParse(HighQuantity, out parsedValue))
                {
                    qtyDoubleHi = Convert.ToDouble(HighQuantity, System.Globalization.CultureInfo.CurrentCulture);
                    if (double.TryParse(HighValue, out parsedDouble))
                    {
                        valDoubleHi = Convert.ToDouble(HighValue, System.Globalization.CultureInfo.CurrentCulture);
                        total = valDoubleHi * qtyDoubleHi;
                    }
                }
                // The medium tier is checked separately from the high tier, so either tier can
                // count when the other fails to parse.
                if (int.TryParse(MediumQuantity, out parsedValue))
                {
                    qtyDoubleMed = Convert.ToDouble(MediumQuantity, System.Globalization.CultureInfo.CurrentCulture);
                    if (double.TryParse(MedValue, out parsedDouble))
                    {
                        valDoubleMed = Convert.ToDouble(MedValue, System.Globalization.CultureInfo.CurrentCulture);
                        total += valDoubleMed * qtyDoubleMed;
                    }
                }
                return total;
            }
        }
    }
}
