namespace Intuit.Dalvevik.Wte.Service.Authentication
{

   /// <summary>
   /// Code representing success or failure reason for a password attempt
   /// </summary>
   public enum AuthenticationResultCode
   {
      /// <summary>
      /// users password authenticated OK
      /// </summary>
      OK,

      /// <summary>
      /// No credentials yet. It's ok to show the password dialog
      /// </summary>
      CredentialsRequired,

      /// <summary>
      /// The password entered does not match the one set when the file was created
      /// </summary>
      InvalidPassword,

      /// <summary>
      /// The security answer does not match the one set when the file was created
      /// </summary>
      InvalidSecurityAnswer,

      /// <summary>
      /// We got something we didn't expect. Needs someone to do something about it.
      /// </summary>
      Unknown,

      /// <summary>
      /// No password attempt made yet
      /// </summary>
      None
   }
}
