namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Enumeration that specifies supported payment methods.
    /// </summary>
    public enum PaymentMethod
    {
        /// <summary>
        /// The user has not yet paid the purchase. For example fees owed to the government.
        /// </summary>
        Unpaid,
        /// <summary>
        /// Credit card payment.
        /// </summary>
        CreditCard,
        /// <summary>
        /// An electronic refund or charge, such as sending a refund via direct 
        /// deposit to the user⁄s bank account, or sending an invoice via electronic 
        /// funds transfer (also known as the ɀϵpayment offsetɀʄ.  This payment method
        /// is commonly used for business filings.
        /// </summary>
        RefundTransfer,
        /// <summary>
        /// The cost of the product is included by some other means, such as by Intuit
        /// channel programs.
        /// </summary>
        Included,
        /// <summary>
        /// The user paid for the product by placing a call to the Intuit telphone system.
        /// </summary>
        Phone
    }
}
