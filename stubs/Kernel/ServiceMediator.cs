// Stand-in for the outside kernel's service-level message bus (…Wte.Kernel.ServiceMediator): one
// process-wide command mediator and one event mediator, with the keys the program uses on them.
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public static class ServiceMediator
    {
        private static readonly ICommandMediator ourCommandMediator = new LocalCommandMediator();
        private static readonly IEventMediator ourEventMediator = new LocalEventMediator();

        public static ICommandMediator CommandMediator
        {
            get { return ourCommandMediator; }
        }

        public static IEventMediator EventMediator
        {
            get { return ourEventMediator; }
        }
    }

    public static class ServiceCommands
    {
        /// <summary>
        /// Sender: the service; args: an AlertEventArgs; result: the same args with Result set.
        /// </summary>
        public const string AlertPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt";

        /// <summary>
        /// Sender: an IDialogPrompt; result: what its ShowModal returned.
        /// </summary>
        public const string DialogPrompt = "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt";
    }

    public static class ServiceEvents
    {
        /// <summary>
        /// Args: a ProgressEventArgs.
        /// </summary>
        public const string Progress = "Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress";
    }
}
