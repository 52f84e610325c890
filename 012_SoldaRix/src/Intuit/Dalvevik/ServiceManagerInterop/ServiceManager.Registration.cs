/*
 * Puts each engine-side service implementation into Ioc, then makes sure a native property-map
 * provider block exists and hands its pointer to the engine. Most implementations are the
 * process-wide instances from their Instance() methods. BinaryTransferHelperImpl,
 * AuthenticationServiceImpl and TpsFormInteractionModel are created new on each call.
 */
using Intuit.Dalvevik.Map.Factory;
using TaxEngine;

namespace Intuit.Dalvevik.ServiceManagerInterop
{
    public partial class ServiceManager
    {
        /// <summary>
        /// Registers the engine-side implementations of the service contracts, so that the services
        /// find them by their contract (Ioc), and hands the engine the property-map provider.
        /// </summary>
        public unsafe static void RegisterServices()
        {
            Ioc.Register(ManagedFacade.TpsFilingServiceImpl.Instance());
            Ioc.Register(ManagedFacade.TransferReturnServiceImpl.Instance());
            Ioc.Register(ManagedFacade.DeductionsValuationImpl.Instance());
            Ioc.Register(ManagedFacade.UMIDGeneratorImpl.Instance());
            // Created with new, so every call to RegisterServices registers a different object.
            Ioc.Register(new ManagedFacade.BinaryTransferHelperImpl());
            Ioc.Register(new AuthenticationServiceInterop.AuthenticationServiceImpl());
            Ioc.Register(SoldaRix.EasyStepInterop.Instance());
            Ioc.Register(SoldaRix.DebugMenu.Instance());
            Ioc.Register(SoldaRix.NativeCommandHandler.Instance());
            Ioc.Register(SoldaRix.TaxDocumentImpl.Instance());
            Ioc.Register(SoldaRix.FABTestInfoProcessor.Instance());
            Ioc.Register(SoldaRix.BizCodeLookupInterop.Instance());
            Ioc.Register(SoldaRix.FormsAvailabilityInterop.Instance());
            Ioc.Register(SoldaRix.ElectronicFilingInterop.Instance());
            Ioc.Register(SoldaRix.FilingPrintInterop.Instance());
            Ioc.Register(SoldaRix.Interview.Instance());
            Ioc.Register(SoldaRix.FormsImpl.Instance());
            Ioc.Register(SoldaRix.ImportInterop.Instance());
            Ioc.Register(new BrataNix.TpsFormInteractionModel());
            // The block is allocated only once and kept in a static field, so repeated
            // registration passes the same pointer to the engine again.
            if (ManagedFacadeBaseFunctions.myTkePropertyMapProvider == null)
            {
                ManagedFacadeBaseFunctions.myTkePropertyMapProvider = (void*)NativeHeap.Alloc(8);
            }
            ServiceManager_MarshaC.RegisterTkePropertyMap(ManagedFacadeBaseFunctions.myTkePropertyMapProvider);
        }
    }
}
