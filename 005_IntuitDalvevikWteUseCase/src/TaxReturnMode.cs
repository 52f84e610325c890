namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Enumerated type for tax return modes
    /// </summary>
    public enum TaxReturnMode
    {
        /// <summary>
        /// Normal tax return mode
        /// </summary>
        Normal,

        /// <summary>
        /// Amend tax return mode
        /// </summary>
        Amend,

        /// <summary>
        /// Extend tax return mode
        /// </summary>
        Extend,

        /// <summary>
        /// EasyStep interview mode
        /// </summary>
        EasyStep,

        /// <summary>
        /// Full return (review) mode
        /// </summary>
        FullReturn
    }
}
