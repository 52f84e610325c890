/*
 * Exposes one read-only flag telling whether a live community is available.
 */
namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    public interface IHomeBase
    {
        bool HasLiveCommunity { get; }
    }
}
