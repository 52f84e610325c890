using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Content;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders
{
    /// <summary>Makes the package object of one catalog package type.</summary>
    internal interface IDeliveryPackageBuilder
    {
        DeliveryPackage Build(DeliveryPackageData data);
    }
}
