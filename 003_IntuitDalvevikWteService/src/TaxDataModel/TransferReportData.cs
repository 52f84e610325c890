/*
 * Holds the fifteen report items as nullable strings and derives from them the full names and an
 * emptiness test. Join puts a first and a last name together with one space and trims the result,
 * so a name with neither part, or only whitespace, becomes null. HasSpouseName builds on that
 * rule. IsEmpty applies a looser test.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// What a prior-year transfer brought into the return; a missing item is null. Lists are
    /// comma-separated (dependents: semicolon-separated; states: "state;amount" pairs).
    /// </summary>
    public class TransferReportData
    {
        public string TaxPayerFirstName { get; set; }
        public string TaxPayerLastName { get; set; }
        public string SpouseFirstName { get; set; }
        public string SpouseLastName { get; set; }
        public string Address { get; set; }
        public string CityStateZip { get; set; }
        public string FilingStatus { get; set; }
        public string Dependents { get; set; }
        public string FormsEnteredOrImported { get; set; }
        public string DeductionsTaken { get; set; }
        public string Credits { get; set; }
        public string FederalRefund { get; set; }
        public string FederalBalanceDue { get; set; }
        public string StateRefund { get; set; }
        public string StateBalanceDue { get; set; }

        /// <summary>
        /// Either part may be missing, for example first "Ann" with last null gives "Ann" and not
        /// "Ann " with a trailing space.
        /// </summary>
        public string TaxPayerFullName()
        {
            return Join(TaxPayerFirstName, TaxPayerLastName);
        }

        public string SpouseFullName()
        {
            return Join(SpouseFirstName, SpouseLastName);
        }

        /// <summary>
        /// A spouse name made of whitespace alone trims to nothing, so it counts as absent here.
        /// </summary>
        public bool HasSpouseName()
        {
            return SpouseFullName() != null;
        }

        /// <summary>
        /// Unlike the name methods, a whitespace-only item counts as present here, so a report
        /// holding only "  " in one field is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (string item in new[] { TaxPayerFirstName, TaxPayerLastName, SpouseFirstName, SpouseLastName, Address, CityStateZip, FilingStatus,
                Dependents, FormsEnteredOrImported, DeductionsTaken, Credits, FederalRefund, FederalBalanceDue, StateRefund, StateBalanceDue })
            {
                if (!string.IsNullOrEmpty(item))
                {
                    return false;
                }
            }
            return true;
        }

        private static string Join(string first, string last)
        {
            // Worked cases: ("Ann", "Lee") gives "Ann Lee"; (null, null) gives " ", which trims to
            // "" and returns null.
            string name = ((first ?? string.Empty) + " " + (last ?? string.Empty)).Trim();
            return name.Length == 0 ? null : name;
        }
    }
}
