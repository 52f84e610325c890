namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Formset Map Description Const.
    /// </summary>
    public static class FormsetMapConst
    {

        /// <summary>
        /// File name
        /// </summary>
        public const string FileName = "FormsetInfoMap.xml";

        /// <summary>
        /// Root Tag.
        /// </summary>
        public const string RootTag = "formsetinfolist";

        /// <summary>
        /// row root tag tag
        /// </summary>
        public const string RowRootTag = "formsetinfo";

        /// <summary>
        /// Mail Code
        /// </summary>
        public const string MctTag = "mct";

        /// <summary>
        /// Postal codes.
        /// </summary>
        public const string PostalCodeTag = "abbreviation";

        /// <summary>
        /// Name.
        /// </summary>
        public const string NameTag = "displayName";

        /// <summary>
        /// Topic
        /// </summary>
        public const string TopicTag = "topicName";

        /// <summary>
        /// Formset
        /// </summary>
        public const string FormsetTag = "tpsFormsetId";

        /// <summary>
        /// Whether to autocreate.
        /// </summary>
        public const string AutoCreateTag = "autocreate";

        /// <summary>
        /// Whether to show in monitor.
        /// </summary>
        public const string ShowInMonitorTag = "showInMonitor";

        /// <summary>
        /// Whether can download.
        /// </summary>
        public const string CanDownloadTag = "candownload";
    }
}
