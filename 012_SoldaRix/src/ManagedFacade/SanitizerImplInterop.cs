/*
 * Declares a sanitizer interop class with a public constructor and a static field typed to hold an
 * instance.
 */
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using SoldaRix;

namespace ManagedFacade
{
    public class SanitizerImplInterop
    {
        private static SanitizerImplInterop mySanitizerImplInterop = null;
        public SanitizerImplInterop()
        {

        }

    }
}
