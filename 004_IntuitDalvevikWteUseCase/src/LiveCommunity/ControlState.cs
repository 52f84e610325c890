/*
 * Defines seven internal control states with explicit values zero through six.
 */
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.UseCase.HomeBase;

namespace Intuit.Dalvevik.Wte.UseCase.LiveCommunity
{
    internal enum ControlState
    {
        ACTIVE = 0,
        SUSPENDED = 1,
        MINIMIZED = 2,
        SILENT = 3,
        STOPPED = 4,
        CLOSED = 5,
        UNAVAILABLE = 6,
    }
}
