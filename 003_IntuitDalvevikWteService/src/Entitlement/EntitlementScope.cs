namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Entitlement Scope ENum.
    /// </summary>
    public enum EntitlementScope
    {
        /// <summary>
        /// install
        /// </summary>
        Install,

        /// <summary>
        /// per return
        /// </summary>
        Per_return
    }
}
