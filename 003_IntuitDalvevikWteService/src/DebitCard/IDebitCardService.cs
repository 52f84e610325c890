using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.DebitCard
{
    /// <summary>
    /// Debit card service interface that acts as a wrapper for the debit card client library.
    /// </summary>
    public interface IDebitCardService
    {
        //Code path Methods

        /// <summary>
        /// Start the Debit Card client library
        /// </summary>
        void Start();
        /// <summary>
        /// Calls Debit Card Ping to check status of Service for door opening.
        /// </summary>
        void PingCheck();

        /// <summary>
        /// Calls Debit Cards PrepaidCardNewCardSetup call with
        /// retain taxreturn key value paired list.
        /// Returns true if card activation was successful.
        /// </summary>
        bool PrepaidCardNewCardSetup(IList<string> keyValueList);

        //Test Methods

        /// <summary>
        /// This method is the same as the one containing PrepaidCardNewCardSetup
        /// but also accepts a transaction ID type to use for the call.
        /// </summary>
        /// <param name="transactionId">Predefined transaction type.</param>
        void PrepaidCardNewCardSetup_Test(String transactionId, IList<string> keyValueList);
        
        /// <summary>
        /// This method is the same as the one containing PrepaidCardVoidSalesTransaction
        /// but also accepts a predefined transaction ID to use for the call.
        /// </summary>
        /// <param name="OriginalTransactionID">Original TransactionID</param>
        void PrepaidCardVoidSalesTransaction_Test(string OriginalTransactionID, IList<string> keyValueList);

        /// <summary>
        /// Returns the result from the SESDGENCLIENT library.
        /// </summary>
        /// <remarks>Dev Note: see Debit Card Client Integration Implementation in code/dcss directory for more details</remarks>
        String Results { get; }

        /// <summary>
        /// Returns the TransactionID from the SESDGENCLIENT library.
        /// </summary>
        /// <remarks>Dev Note: see Debit Card Client Integration Implementation in code/dcss directory for more details</remarks>
        String TransactionID { get; }
    }
}
