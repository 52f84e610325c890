namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// Defines the settings for processing automatic updates.
    /// </summary>
    public enum AutomaticUpdateSetting : int
    {
        /// <summary>
        /// The client is not going to check for updates ever.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// The client will prompt the user to check for updates at check intervals.
        /// </summary>
        AskUserToCheck = 1,

        /// <summary>
        /// The client will check for updates, but ask user to download updates.
        /// </summary>
        AutoCheck = 2,

        /// <summary>
        /// The client will check and download updates, but ask user to install updates.
        /// </summary>
        AutoDownload = 3,

        /// <summary>
        /// The client will check, download, and run updates automatically.
        /// </summary>
        AutoInstall = 4
    }
}
