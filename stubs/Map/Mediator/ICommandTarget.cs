// Stand-in for the outside framework's command target contract (…Dalvevik.Map.Mediator): a
// controller or view that answers whether a named command can run and runs it.
using System;

namespace Intuit.Dalvevik.Map.Mediator
{
    public interface ICommandTarget
    {
        bool CanExecute(string messageKey, EventArgs args);

        bool Execute(string messageKey, EventArgs args);
    }
}
