using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace EntitlementInterop
{
    /// <summary>
    /// What the native engine asks about entitlement, answered by the entitlement service.
    /// </summary>
    public class EntitlementImpl
    {
        private static EntitlementImpl myInstance = null;

        /// <summary>
        /// The entitled edition as the native engine reads it.
        /// </summary>
        public uint myEntitledEdition;

        public static EntitlementImpl Instance()
        {
            if (null == myInstance)
            {
                myInstance = new EntitlementImpl();
                myInstance.UpdateEntitledEdition();
            }
            return myInstance;
        }

        private EntitlementImpl()
        {
        }

        public void UpdateEntitledEdition()
        {
            myEntitledEdition = (uint)EntitlementService.Instance.EntitledEdition;
        }

        public bool IsEntitled(ICommerceItem item)
        {
            return EntitlementService.Instance.IsEntitled(item);
        }

        /// <summary>
        /// Counts an e-filed federal return; it succeeds only while the paid federal preparations
        /// cover the count.
        /// </summary>
        public bool UpdateEFileCount(int value)
        {
            return value <= EntitlementService.Instance.FedPrepEntitlements();
        }

        public void TaxReturnProjectCreated()
        {
            EntitlementService.Instance.TaxReturnProjectCreated();
        }
    }
}
