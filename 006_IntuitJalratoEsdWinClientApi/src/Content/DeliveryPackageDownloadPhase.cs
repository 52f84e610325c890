namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    /// <summary>
    /// Defines the current phase of the delivery package download process.
    /// </summary>
    public enum DeliveryPackageDownloadPhase : int
    {
        /// <summary>
        /// The download is ready to be performed.
        /// </summary>
        ReadyToDownload = 0,
        
        /// <summary>
        /// The download operation is in progress.
        /// </summary>
        Downloading = 1,
        
        /// <summary>
        /// The download operation has finished.
        /// </summary>
        DownloadCompleted = 2,
    }
}
