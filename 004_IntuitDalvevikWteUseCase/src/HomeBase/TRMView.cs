/*
 * Lists the five views of the tax return manager, numbered zero to four.
 */
namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    public enum TRMView
    {
        Normal = 0,
        Amend = 1,
        Extend = 2,
        Upgrade = 3,
        PostPayment = 4
    }
}
