namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Enumeration mapping to defined sub-types of transactions, for now only 
    /// price is used
    /// </summary>
    public enum TransactionSubType
    {
        /// <summary>
        /// This is for individual Transactions
        /// </summary>
        individual,
        /// <summary>
        /// This is for getting all prices
        /// </summary>
        all,
        /// <summary>
        /// This Transaction gets the entitlements
        /// </summary>
        entitlement,
        /// <summary>
        /// This transaction will get me the entitlement for the current users history
        /// requires that a messageid is passed into the context
        /// </summary>
        paymenthistory
    }
}
