using System;
using Intuit.Dalvevik.Wte.Service.Forms;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Authentication Credentials that can contain either
    /// a password or security answer (and associated question)
    /// </summary>
    public class AuthenticationCredentialsData
    {
        private string myPassword = System.String.Empty;
        private string mySecurityAnswer = System.String.Empty;
        /// <summary>
        /// -1 marks no security question chosen.
        /// </summary>
        private int mySecurityQuestionID = -1;

        /// <summary>
        /// constructor
        /// </summary>
        public AuthenticationCredentialsData()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="password">password</param>
        /// <param name="securityAnswer">securityAnswer</param>
        /// <param name="securityQuestionID">securityQuestionID</param>
        public AuthenticationCredentialsData(string password, string securityAnswer, int securityQuestionID)
        {
            myPassword = password;
            mySecurityAnswer = securityAnswer;
            mySecurityQuestionID = securityQuestionID;
        }
        
        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return myPassword; }
            set { myPassword = value; }
        }

        /// <summary>
        /// Security Answer
        /// </summary>
        public string SecurityAnswer
        {
            get { return mySecurityAnswer; }
            set { mySecurityAnswer = value; }
        }

        /// <summary>
        /// Security Question ID
        /// </summary>
        public int SecurityQuestionID
        {
            get { return mySecurityQuestionID; }
            set { mySecurityQuestionID = value; }
        }

    }
}
