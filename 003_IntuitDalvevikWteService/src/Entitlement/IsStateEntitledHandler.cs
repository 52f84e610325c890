/*
 * Defines a callback that takes a form set ID string and returns a bool.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate bool IsStateEntitledHandler(string formSetId);
}
