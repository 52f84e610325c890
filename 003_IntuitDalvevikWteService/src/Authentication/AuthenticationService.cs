using Intuit.Dalvevik.Map.Factory;
using TaxEngine;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Passwords of return files: whether a file needs one and whether a password opens it, and the
    /// password of the open return.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private static readonly AuthenticationService myInstance = new AuthenticationService();
        private static bool myAuthenticationSupported = true;
        private AuthenticationCredentialsData myCredentials = new AuthenticationCredentialsData();

        public static AuthenticationService Instance
        {
            get { return myInstance; }
        }

        /// <summary>
        /// Whether returns are saved protected by their password; when false (a debug setting) a
        /// password given to the open return is not applied.
        /// </summary>
        public static bool AuthenticationSupported
        {
            get { return myAuthenticationSupported; }
            set { myAuthenticationSupported = value; }
        }

        /// <summary>
        /// The credentials of the open return; setting them protects the return with their
        /// password (an empty password removes the protection) when it is next saved.
        /// </summary>
        public AuthenticationCredentialsData Credentials
        {
            get { return myCredentials; }
            set
            {
                TaxReturn r = EngineApp.Current.ActiveReturn;
                if (r == null)
                {
                    throw AuthenticationServiceOperationException.BuildAuthenticationServiceOperationException((int)AuthenticationResultCode.Unknown,
                        "No return is open.", "AuthenticationService", "Credentials", GetType().FullName);
                }
                myCredentials = value ?? new AuthenticationCredentialsData();
                if (myAuthenticationSupported)
                {
                    r.SetPassword(myCredentials.Password);
                }
            }
        }

        /// <summary>
        /// OK when the file needs no password or the credentials' password opens it;
        /// CredentialsRequired when it needs one and none is given; InvalidPassword otherwise.
        /// A missing file throws FileNotFoundException.
        /// </summary>
        public AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials)
        {
            ReturnFileInfo info = TaxReturn.ReadInfo(fileName, EngineApp.Current.Data);
            string password = credentials == null || string.IsNullOrEmpty(credentials.Password) ? null : credentials.Password;
            if (info.Accepts(password))
            {
                return AuthenticationResultCode.OK;
            }
            return password == null ? AuthenticationResultCode.CredentialsRequired : AuthenticationResultCode.InvalidPassword;
        }

        /// <summary>
        /// Takes the password off the open return (through the engine's file protection).
        /// </summary>
        public void RemoveCredentials()
        {
            Ioc.Resolve<IFileProtectionService>().RemoveCredentials();
            myCredentials = new AuthenticationCredentialsData();
        }
    }
}
