/*
 * Provides the unique system ID generator as a lazily created single instance that reports an
 * error code. The constructor is private, so Instance is the only way to get the object. The error
 * code starts at zero, and ErrorCode only reads it.
 */
using Intuit.Dalvevik.Wte.Service.TaxDataModel;


using Intuit.Dalvevik.Wte.Service.Reporter;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.Infrastructure;
using System.Windows;
using ManagedFacade;

namespace ManagedFacade
{
    public class UMIDGeneratorImpl : IUniqueSystemIDGenerator
    {
        // singleton implementation
        private static UMIDGeneratorImpl myInstance = null;
        private int errorCode;

        /// <summary>
        /// Construct a UMIDGeneratorImpl.
        /// </summary>
        private UMIDGeneratorImpl()
        {
            errorCode = 0;
        }

        private static object lockObjectForInstantiation = new object();

        public static UMIDGeneratorImpl Instance()
        {
            if (myInstance == null)
            {
                lock (lockObjectForInstantiation)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance between the first check and taking the lock; without this, two
                    // instances could be built.
                    if (myInstance == null)
                    {
                        myInstance = new UMIDGeneratorImpl();
                    }
                }
            }

            return myInstance;
        }

        /// <summary>
        /// the method that returns an error code value
        /// </summary>
        public virtual int ErrorCode
        {
            get
            {
                return this.errorCode;
            }
        }
    }


    

}
