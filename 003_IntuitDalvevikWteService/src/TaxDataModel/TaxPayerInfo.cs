/*
 * Pairs a list of payers, starting empty, with a payee group copy created at construction; both
 * can be replaced, including with null.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Readonly structure containing information about a taxpayer
    /// </summary>
    public class TaxPayerInfo
    {
        public IList<TaxPayer> Payer
        {
            get { return myPayer; }
            set { myPayer = value; }
        }
        private IList<TaxPayer> myPayer = new List<TaxPayer>();

        public GroupCopy Payee
        {
            get { return myPayee; }
            set { myPayee = value; }
        }
        private GroupCopy myPayee = new GroupCopy();
    }
}
