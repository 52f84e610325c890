using System;
using Intuit.Dalvevik.Wte.Service.Interview;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Intuit.Dalvevik.Tax.VTI.DST.Common.TaxApp;

using Intuit.Dalvevik.Tax.VTI.DST.Common;
using Intuit.Dalvevik.Instrumentation;
using Intuit.Dalvevik.Tax.VTI.DST.Common.AppError;

namespace SoldaRix
{
    public class DebugMenu : IDebugMenu, IDisposable
    {
        private static DebugMenu myInstance = null;

        //Singleton
        public static DebugMenu Instance()
        {
            if (null == myInstance)
            {
                myInstance = new DebugMenu();
            }
            return myInstance;
        }

        private DebugMenu()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches clear the shared instance, so the next Instance() call rebuilds it.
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
