namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    /// <summary>
    /// Asks for the password of a protected return file.
    /// </summary>
    public class PromptForCredentialsPresenter
    {
        public PromptForCredentialsPresenter(string fileName, AuthenticationCredentialsData credentials)
        {
            FileName = fileName;
            Credentials = credentials ?? new AuthenticationCredentialsData();
        }

        public string FileName { get; private set; }

        /// <summary>
        /// The credentials given last.
        /// </summary>
        public AuthenticationCredentialsData Credentials { get; private set; }

        /// <summary>
        /// Keeps the password and tells whether it opens the file.
        /// </summary>
        public AuthenticationResultCode Submit(string password)
        {
            Credentials = new AuthenticationCredentialsData(password, string.Empty, -1);
            return AuthenticationService.Instance.Authenticate(FileName, Credentials);
        }
    }
}
