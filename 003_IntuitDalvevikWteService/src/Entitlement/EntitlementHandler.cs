/*
 * Defines a callback that takes one commerce item and returns a bool.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate bool EntitlementHandler(ICommerceItem item);
}
