namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// The client's request to have an update downloaded.
    /// </summary>
    /// <seealso cref="AdvancedUpdate.DownloadUpdates(string)"/>
    public class DownloadUpdateActivity : UpdateActivity
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates instances. BytesTransferred
        /// counts the whole owning package, and the Failed fields mean something only after a
        /// failure.
        /// </summary>
        internal DownloadUpdateActivity()
            : base()
        {
        }

        /// <summary>
        /// Amount of data downloaded so far for the package owning this file (bytes).
        /// </summary>
        public long BytesTransferred { get; set; }

        /// <summary>
        /// Url of the current update file being downloaded if there was a failure.
        /// </summary>
        public string FailedFileUrl { get; set; }

        /// <summary>
        /// LocalPath of the update file being downloaded when there was a failure.
        /// </summary>
        public string FailedFileLocalName { get; set; }
    }
}
