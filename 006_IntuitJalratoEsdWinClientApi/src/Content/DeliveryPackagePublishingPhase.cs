namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    /// <summary>
    /// Defines the publishing phases of applications.
    /// </summary>
    public enum DeliveryPackagePublishingPhase : int
    {
        /// <summary>
        /// This delivery package has been packaged for the developer.
        /// </summary>
        Author = 0,

        /// <summary>
        /// This delivery package has been packaged for QA testing.
        /// </summary>
        Test = 1,
        
        /// <summary>
        /// This delivery package has been cleared for release to the customers.
        /// </summary>
        Verified = 2,

        /// <summary>
        /// This delivery package is being made available to customers.
        /// </summary>
        Live = 3
    }
}
