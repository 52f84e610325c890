/*
 * Holds one string constant: a fully qualified interface type name.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class TaxDataModelServiceConst
    {
        public const string TaxDataModelServiceInstance = "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance";
    }
}
