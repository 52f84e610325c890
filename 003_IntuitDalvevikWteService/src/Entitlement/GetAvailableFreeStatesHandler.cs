/*
 * Defines a parameterless callback signature that returns an int.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
   public delegate int GetAvailableFreeStatesHandler();
}
