using System;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Authentication Context 
    /// Used to provide data relevanat to authentiation request/reply
    /// </summary>
    public class AuthenticationContext
    {
        private AuthenticationResultCode myResultCode = AuthenticationResultCode.None;
        private string myFileName = System.String.Empty;
        private AuthenticationCredentialsData myCredentials = new AuthenticationCredentialsData();
        /// <summary>
        /// constructor
        /// </summary>
        public AuthenticationContext()
        {
        }

        /// <summary>
        /// Persistence Location
        /// </summary>
        public string FileName
        {
            get { return myFileName; }
            set { myFileName = value; }
        }

        /// <summary>
        /// Authentication credentials (Password/Security Answer)
        /// </summary>
        public AuthenticationCredentialsData Credentials
        {
            get { return myCredentials; }
            set { myCredentials = value; }
        }

        /// <summary>
        /// Result Code
        /// </summary>
        public AuthenticationResultCode ResultCode
        {
            get { return myResultCode; }
            set { myResultCode = value; }
        }
    }
}
