namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// This class declares constants that are used by Authentication Service
    /// </summary>
    public class AuthenticationServiceConst
    {
        /// <summary>
        /// Instance name of AuthenticateService
        /// </summary>
        public const string AuthenticationServiceInstance = "Intuit.Dalvevik.Wte.Service.Authentication.IAuthenticationServiceInstance";
    }
}
