/*
 * Defines a callback that maps a list of commerce items to an EntitlementResponse.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public delegate EntitlementResponse PriceHandler(IList<ICommerceItem> items);
}
