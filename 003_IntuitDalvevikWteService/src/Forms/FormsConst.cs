namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Some notifications used in forms
    /// </summary>
    public class FormsConst
    {
        #region singleton
        /// <summary>
        /// message to display huge amounts
        /// </summary>
        public const string ItemizationDisplay = "Intuit.Dalvevik.Wte.Service.Forms.ItemizationDisplay";

        /// <summary>
        /// message to request/create a link between a field and provided address
        /// </summary>
        public const string RequestLink = "Intuit.Dalvevik.Wte.Service.Forms.RequestLink";
        #endregion singleton
    }
}
