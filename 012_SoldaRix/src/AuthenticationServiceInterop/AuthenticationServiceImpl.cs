/*
 * Clears the authentication credentials held on the default tax document, acting as the file
 * protection service. RemoveCredentials fetches a native document pointer and passes it to the
 * wrapper's destroy call only when the pointer is not null. Otherwise the method returns without
 * doing anything.
 */
using AuthenticationServiceInterop;

using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.CommandHandler;
using Intuit.Dalvevik.Wte.Service.Infrastructure;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace AuthenticationServiceInterop
{
    public class AuthenticationServiceImpl : IFileProtectionService
    {
        private static IFileProtectionService myInstance = null; //singleton

        private static AuthenticationCredentialsData myCredentials = null;

        public AuthenticationServiceImpl()
        {
        }

        public virtual unsafe void RemoveCredentials()
        {
            ztfDocument* ptrztfDocument = (TaxDocument.GetDefaultTaxDocument());

            if (ptrztfDocument != null)
            {
                AuthenticationWrapper.DestroyCredentials(ptrztfDocument);
            }
        }

    }
}
