/*
 * Passes a TaxReturnProject straight to the TaxReturnProjectContext constructor and adds no
 * members of its own.
 */
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Filing
{
   public class AgencyFilingsContext : TaxReturnProjectContext
   {
      public AgencyFilingsContext(TaxReturnProject taxReturnProject)
         : base(taxReturnProject)
      {
      }
   }
}
