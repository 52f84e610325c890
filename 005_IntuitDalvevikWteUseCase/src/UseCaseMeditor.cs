using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Static class, handles the event mediator.
    /// </summary>
    public static class UseCaseMeditor
    {
        #region Public Properties

        /// <summary>
        /// Gets the event mediator.
        /// </summary>
        /// <value>The event mediator.</value>
        public static IEventMediator EventMediator
        {
            get
            {
                // The event mediator is created on first access and then reused. Every later
                // caller gets the same LocalEventMediator instance for the life of the process.
                if (myEventMediator == null)
                {
                    myEventMediator = new LocalEventMediator();
                }
                return myEventMediator;
            }
        }

        /// <summary>
        /// Gets the command mediator.
        /// </summary>
        /// <value>The command mediator.</value>
        public static ICommandMediator CommandMediator
        {
            get
            {
                // The command mediator is created lazily, like the event mediator. It is held in a
                // separate field, so commands and events never share one mediator object.
                if (myCommandMediator == null)
                {
                    myCommandMediator = new LocalCommandMediator();
                }
                return myCommandMediator;
            }
        }
        #endregion
        /// <summary>
        /// Private Event Mediator instance available to all usecases.
        /// </summary>
        private static IEventMediator myEventMediator;

        /// <summary>
        /// Private Command Mediator instance available to all usecases.
        /// </summary>
        private static ICommandMediator myCommandMediator;
    }
}
