namespace Intuit.Dalvevik.Wte.Service.Authentication
{
   /// <summary>
   /// Checks the password for a return file and keeps credentials for the session.
   /// </summary>
   public interface IAuthenticationService
   {
      /// <summary>
      /// just in time credentials. currently provides password and remember password for session.
      /// </summary>
      AuthenticationCredentialsData Credentials { get; set; }

      /// <summary>
      /// Called when the password dialog is displayed by the client.
      /// </summary>
      /// <param name="fileName">the name of the wte file used to verify credentials</param>
      /// <returns>AuthenticationResultCode with possible values of OK, CredentialsRequired, InvalidPassword and InvalidSecurityAnswer </returns>
      AuthenticationResultCode Authenticate(string fileName, AuthenticationCredentialsData credentials);

      /// <summary>
      /// This method will reset credentials back to null.
      /// </summary>
      void RemoveCredentials();
   }
}
