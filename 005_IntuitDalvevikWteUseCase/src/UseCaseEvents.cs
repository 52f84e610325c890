namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// This class contain the different key that can be used by the event mediator
    /// </summary>
    public class UseCaseEvents
    {
        //Constant strings moved to a file, because, 
        //they are referrenced in other projets
        #region Constants
        /// <summary>
        /// Event Progress
        /// </summary>
        public const string Progress = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.Progress";

        /// <summary>
        /// Event NavigationLocationChanged
        /// </summary>
        public const string NavigationLocationChanged = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.NavigationLocationChanged";

        /// <summary>
        /// Event InvokeFederalTaxSummary
        /// </summary>
        public const string InvokeFederalTaxSummary = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.InvokeFederalTaxSummary";

        /// <summary>
        /// This event is fired by the LiveCommunityPresenter when it changes from its active state to inactive state.
        /// </summary>
        public const string LiveCommunityStateChanged = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.LiveCommunityStateChanged";

        /// <summary>
        /// This will crash the application.
        /// </summary>
        public const string CrashApplication = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.LiveCommunityStatus";

        /// <summary>
        /// This event is raised when a new tax return project is created
        /// </summary>
        public const string TaxReturnProjectCreated = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectCreated";

        /// <summary>
        /// This event is raised when an existing tax return project is closed
        /// </summary>
        public const string TaxReturnProjectClosed = "Intuit.Dalvevik.Wte.UseCase.UseCaseEvents.TaxReturnProjectClosed";

        #endregion
    }
}
