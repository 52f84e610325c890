/*
 * Keeps a list of printer names and an optional explicit default. The list given to the
 * constructor is stored by reference, so AddPrinter also adds to the caller's list.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Print
{
    public class PrinterList
    {
        private string myDefaultPrinter;
        public PrinterList()
            : this(new List<string>())
        {
         
        }

        public PrinterList(IList<string>names)
        {
            this.Names = names;           
        }

        public IList<string> Names { get; private set; }

        public string DefaultPrinter
        {
            // Returns the explicit default when it is not null, otherwise the first name,
            // otherwise null; for example, names [A, B] with no default set give A. Setting the
            // default back to null restores this fallback.
            get
            {
                string result = null;
                if (this.myDefaultPrinter != null)
                {
                    result = this.myDefaultPrinter;
                }
                else
                {
                    if (this.Names.Count > 0)
                    {
                        result = this.Names[0];
                    }
                }

                return result;
            }
            set
            {
                this.myDefaultPrinter = value;
            }
        }

        public void AddPrinter(string name)
        {
            this.Names.Add(name);
        }
    }
}
