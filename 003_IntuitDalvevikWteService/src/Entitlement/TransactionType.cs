namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Enumeration mapping to defined transaction types.
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Purchase
        /// </summary>
        purchase,
        /// <summary>
        /// Price
        /// </summary>
        price,
        /// <summary>
        /// History
        /// </summary>
        history,
        /// <summary>
        /// Reporting
        /// </summary>
        reporting
    }
} 
