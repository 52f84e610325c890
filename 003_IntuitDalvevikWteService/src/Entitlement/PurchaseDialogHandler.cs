/*
 * Has the same signature as PriceHandler: a commerce item list in, an EntitlementResponse out.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    public delegate EntitlementResponse PurchaseDialogHandler(IList<ICommerceItem> items);
}
