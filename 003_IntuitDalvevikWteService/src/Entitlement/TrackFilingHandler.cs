/*
 * Defines a callback that receives a PrepType value and returns nothing.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate void TrackFilingHandler(PrepType prepType);
}
