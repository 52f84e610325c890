/*
 * Processes A/B test information as a lazily created single instance of a partial class. The
 * one-argument SetABTestInfo forwards the dictionary to an overload that takes an extra flag,
 * always passing false. Dispose clears the static reference with either flag value, so the next
 * Instance call builds a new object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.ServiceManagerInterop;


namespace SoldaRix
{
    public partial class FABTestInfoProcessor : IABTestInfoProcessor, IDisposable

    {
        private static FABTestInfoProcessor myInstance = null;
        /// <summary>
        /// Private, so Instance is the only way to create the object.
        /// </summary>
        private FABTestInfoProcessor()
        {
        }

        public static FABTestInfoProcessor Instance()
        {
            if (null == myInstance)
            {
                myInstance = new FABTestInfoProcessor();
            }
            return myInstance;
        }

        public virtual void SetABTestInfo(Dictionary<string, string> abInfo)
        {
            SetABTestInfo(abInfo, false);
        }


        [HandleProcessCorruptedStateExceptions]
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
