/*
 * Holds one string constant, a fully qualified name under the TaxDataModel namespace.
 */
namespace Intuit.Dalvevik.Wte.Service.Filing
{
   public class FilingServiceConst
   {
       public const string FiliingServiceInstance = @"Intuit.Dalvevik.Wte.Service.TaxDataModel.IFilingServiceInstance";
   }
}
