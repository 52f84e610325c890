/*
 * Declares the callback signature that receives a startup controller and its startup event
 * arguments.
 */
using Intuit.Dalvevik.Map.Mediator;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Wte.UseCase.Startup
{
    public delegate void InitializeMainHandler(StartupUseCaseController sender, StartupEventArgs context);
}
