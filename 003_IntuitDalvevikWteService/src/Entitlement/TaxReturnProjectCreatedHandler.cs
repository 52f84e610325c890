/*
 * Defines a parameterless callback signature, named for project creation, that returns nothing.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate void TaxReturnProjectCreatedHandler();
}
