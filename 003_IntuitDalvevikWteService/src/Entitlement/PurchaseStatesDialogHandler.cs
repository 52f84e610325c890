/*
 * Defines a callback that takes state items and a force flag and returns entitlement items.
 */
using System.Collections.Generic;
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate IList<EntitlementItem> PurchaseStatesHandler(IList<StateItem> items, bool forceStateSelection);

}
