namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Event args when running in EZ mode
    /// </summary>
    public class EZStepChangeEventArgs : NavigationChangeEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EZStepChangeEventArgs"/> class.
        /// </summary>
        public EZStepChangeEventArgs()
            : base(false)
        {
        }

        /// <summary>
        /// Gets or sets DialogId
        /// </summary>
        public string DialogId { get; set; }

        /// <summary>
        /// Gets or sets TopicId
        /// </summary>
        public string TopicId { get; set; }

        /// <summary>
        /// Gets or sets EntryPointId
        /// </summary>
        public string EntryPointId { get; set; }

        /// <summary>
        /// Gets or sets FormsetId
        /// </summary>
        public string FormsetId { get; set; }
        
        /// <summary>
        ///  Gets or sets a value indicating whether [a bookmark is enabled]
        /// </summary>
        public bool BookmarkEnabled { get; set; }
    }
}
