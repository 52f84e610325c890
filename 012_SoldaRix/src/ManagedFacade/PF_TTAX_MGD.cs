/*
 * Connects callers to a native tax engine through thin managed classes. The transfer-return
 * service passes each call on to a helper object, either the one carried by the context or one the
 * caller supplies. DeliveryService keeps process-wide static callbacks that the host registers and
 * that internal code then calls. The electronic-filing and filing-print interop classes are lazy
 * singletons whose Dispose and finalizer clear the shared instance field, so the next Instance()
 * call builds a new object.
 */
using System;
using System.Runtime.InteropServices;

namespace ManagedFacade
{

    public partial class TpsFilingServiceImpl : global::Intuit.Dalvevik.Wte.Service.Filing.IFilingService
    {

        private static global::Intuit.Dalvevik.Wte.Service.Filing.IFilingService myInstance = null;

        /// <summary>
        /// Private, so only code inside this class can create an instance.
        /// </summary>
        private TpsFilingServiceImpl()
        {
        }
    }

    public partial class TransferReturnServiceImpl : global::Intuit.Dalvevik.Wte.Service.TaxDataModel.ITransferReturnService
    {

        private static global::Intuit.Dalvevik.Wte.Service.TaxDataModel.ITransferReturnService myInstance = null;

        public TransferReturnServiceImpl()
        {
        }

        /// <summary>
        /// The context carries its own transfer helper, so the result depends entirely on that
        /// helper. A null context throws ArgumentNullException before any helper is touched.
        /// </summary>
        public virtual bool TransferReturn(global::Intuit.Dalvevik.Wte.Service.TaxDataModel.TransferTaxReturnProjectContext context)
        {
            if (context == null)
            {
                throw new global::System.ArgumentNullException("context");
            }
            return context.TransferHelper.TransferReturn(context);
        }

        /// <summary>
        /// Unlike TransferReturn, the helper comes from the caller. Only the helper is
        /// null-checked; filename and credentials go to it unchecked.
        /// </summary>
        public virtual string GetFormsetIDFromFile(string filename, global::Intuit.Dalvevik.Wte.Service.Authentication.AuthenticationCredentialsData credentials, global::Intuit.Dalvevik.Wte.Service.TaxDataModel.ITransferHelper transferHelper)
        {
            if (transferHelper == null)
            {
                throw new global::System.ArgumentNullException("transferHelper");
            }
            return transferHelper.GetFormsetIDFromFile(filename, credentials);
        }
    }
}

namespace SoldaRix
{

    #region Delivery
    /// <summary>
    /// All state is static, so each kind of callback has one slot for the whole process.
    /// </summary>
    public class DeliveryService
    {

        private static DeliveryServiceHandler myPreferencesCallback = null;

        private static DeliveryServicePreferenceLookupHandler myPreferenceLookupCallback = null;

        private static DeliveryServiceIsFormSetIDPreFillHandler myIsFormSetIDPreFillCallback = null;

        /// <summary>
        /// Registering again replaces the earlier handler. Passing null turns Preferences into a
        /// no-op.
        /// </summary>
        public static void RegisterPreferencesHandler(DeliveryServiceHandler callback)
        {
            myPreferencesCallback = callback;
        }

        public static void RegisterPreferenceLookupHandler(DeliveryServicePreferenceLookupHandler callback)
        {
            myPreferenceLookupCallback = callback;
        }

        public static void RegisterIsFormSetIDPreFillHandler(DeliveryServiceIsFormSetIDPreFillHandler callback)
        {
            myIsFormSetIDPreFillCallback = callback;
        }

        // Get version information of the Tax Engine.
        public static unsafe string TpsVersionString()
        {
            // Builds a new managed string from the engine's version value on every call, inside an
            // unsafe context.
            return new string(Module1.LowCoreVersion);
        }

        // Invoke preferences callback.
        internal static void Preferences()
        {
            if (null != myPreferencesCallback)
            {
                myPreferencesCallback();
            }
        }

        /// <summary>
        /// Returns the registered handler's result, or 0 when no handler is registered, so callers
        /// cannot tell "none registered" from a handler that returned 0.
        /// </summary>
        internal static int PreferenceLookup()
        {
            if (null != myPreferenceLookupCallback)
            {
                return myPreferenceLookupCallback();
            }

            return 0;
        }

    }

    #endregion

    #region ElectronicFiling interface to SoldaRix
    public partial class ElectronicFilingInterop : global::Intuit.Dalvevik.Wte.Service.Filing.IElectronicFilingInterop, global::System.IDisposable
    {

        private static global::SoldaRix.ElectronicFilingInterop myInstance = null;

        /// <summary>
        /// The first call creates the object and later calls return the same one. Once Dispose has
        /// cleared the field, the next call creates a fresh instance.
        /// </summary>
        public static global::SoldaRix.ElectronicFilingInterop Instance()
        {
            if (null == myInstance)
            {
                myInstance = new ElectronicFilingInterop();
            }

            return myInstance;
        }

        private ElectronicFilingInterop()
        {
        }

        /// <summary>
        /// Runs only if Dispose() was never called, because Dispose() suppresses finalization.
        /// </summary>
        ~ElectronicFilingInterop()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both branches clear the shared static field, so disposing and finalizing have the same
        /// effect here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                myInstance = null;
            }
            else
            {
                myInstance = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again for an object already
            // disposed.
            System.GC.SuppressFinalize(this);
        }
    }
    #endregion

    #region Filing Print.
    /// <summary>
    /// This is the FilingPrintInterop class.
    /// </summary>
    public partial class FilingPrintInterop : global::Intuit.Dalvevik.Wte.Service.Filing.IFilingPrintInterop, global::System.IDisposable
    {

        private static global::SoldaRix.FilingPrintInterop myInstance = null;

        /// <summary>
        /// Creates a singleton instance of FilingPrintInterop and returns it.
        /// </summary>
        public static global::SoldaRix.FilingPrintInterop Instance()
        {
            // Uses the same lazy pattern as ElectronicFilingInterop: a null field, either at first
            // use or after disposal, leads to a new instance.
            if (null == myInstance)
            {
                myInstance = new FilingPrintInterop();
            }

            return myInstance;
        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        private FilingPrintInterop()
        {
        }

        ~FilingPrintInterop()
        {
            Dispose(false);
        }

        /// <summary>
        /// Either path clears the singleton field, so a later Instance() call builds a new object.
        /// </summary>
        protected virtual void Dispose([MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                myInstance = null;
            }
            else
            {
                myInstance = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) so the finalizer does not run a second time.
            System.GC.SuppressFinalize(this);
        }
    }

    #endregion
}
