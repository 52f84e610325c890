/*
 * Enumerates four bookmark states, pinned to the numeric values zero through three.
 */
namespace Intuit.Dalvevik.Wte.UseCase.Bookmarks
{
    public enum BookmarksStates
    {
        Started = 0,
        Stopped = 1,
        Suspended = 2,
        NotAvailable = 3
    }
}
