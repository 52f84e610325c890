/*
 * Defines a callback that receives one EntitlementItem and returns nothing.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate void SetEntitlementHandler(EntitlementItem item);
}
