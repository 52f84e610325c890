// Stand-in for the outside framework's UI-control access contract (…Dalvevik.Map.UI.IControlAccessor),
// handed from the interview controller to its view.
namespace Intuit.Dalvevik.Map.UI
{
    public interface IControlAccessor
    {
    }
}
