/*
 * Defines a parameterless callback signature that returns nothing.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate void InvokeSaveEntitlementsDialogHandler();
}
