namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// message sent to display help
    /// </summary>
    public class DisplayHelp
    {
        #region singleton
        /// <summary>
        /// key for this notification
        /// </summary>
        public static readonly string DisplayHelpNotification = "Intuit.Dalvevik.Wte.Service.Interview.Help.DisplayHelpNotification";
        #endregion singleton

    }
}
