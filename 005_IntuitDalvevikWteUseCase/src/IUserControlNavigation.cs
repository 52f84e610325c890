namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Interface that provides common functionality to all
    /// user controls in the application.
    /// </summary>
    public interface IUserControlNavigation
    {
        /// <summary>
        /// Gets the live community key.
        /// </summary>
        /// <value>The live community key.</value>
        string LiveCommunityTag
        {
            // The interface is get-only. Each user control supplies its own key, and nothing here
            // requires the key to be non-null or unique.
            get;
        }
    }
}
