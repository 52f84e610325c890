/*
 * Supplies the business code lookup as a lazily created single instance that can be released
 * through Dispose. Instance builds the object on its first call. Dispose clears the static
 * reference with either flag value, so the next Instance call constructs a fresh object. The
 * parameterless Dispose also suppresses finalization.
 */
using System;


using Intuit.Dalvevik.Wte.Service.Infrastructure;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace SoldaRix
{
    public class BizCodeLookupInterop : IBizCodeLookup, IDisposable
    {
        private static BizCodeLookupInterop myInstance = null;

        public static BizCodeLookupInterop Instance()
        {
            if (null == myInstance)
            {
                myInstance = new BizCodeLookupInterop();
            }
            return myInstance;
        }


        private BizCodeLookupInterop()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( ! disposing)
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
            GC.SuppressFinalize(this);
        }
    }
}
