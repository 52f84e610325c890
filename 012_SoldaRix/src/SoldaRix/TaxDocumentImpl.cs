/*
 * Provides the tax document service as a lazily created single instance. The constructor is
 * public, so callers can also create instances that Instance does not track. Only Dispose(true),
 * which the public Dispose passes, clears the static reference, so the next Instance call builds a
 * new object.
 */
using System;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Infrastructure;


namespace SoldaRix
{
    public class TaxDocumentImpl : ITaxDocument, IDisposable
    {
        private static TaxDocumentImpl myInstance = null;

        public TaxDocumentImpl()
        {
        }

        //Singleton
        public static TaxDocumentImpl Instance()
        {
            if (null == myInstance)
            {
                myInstance = new TaxDocumentImpl();
            }
            return myInstance;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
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
