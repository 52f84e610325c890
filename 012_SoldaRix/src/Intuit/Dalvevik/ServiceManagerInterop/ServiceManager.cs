/*
 * Passes the shared property map provider pointer to the native unregister call, then nulls the
 * field; the order matters because the call reads the old value.
 */
using Intuit.Dalvevik.Wte.Service.Infrastructure;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using SoldaRix;

namespace Intuit.Dalvevik.ServiceManagerInterop
{
    public partial class ServiceManager
    {
        public unsafe static void UnregisterTkePropertyMap()
        {
            ServiceManager_MarshaC.UnregisterTkePropertyMap(ManagedFacadeBaseFunctions.myTkePropertyMapProvider);
            ManagedFacadeBaseFunctions.myTkePropertyMapProvider = default(void*);
        }
    }
}
