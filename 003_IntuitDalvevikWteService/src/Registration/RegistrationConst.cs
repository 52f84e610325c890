/*
 * Holds the string key that identifies the message signalling a successful registration.
 */
namespace Intuit.Dalvevik.Wte.Service.Registration
{
    public class RegistrationConst
    {
        #region singleton
        /// <summary>
        /// message key
        /// </summary>
        public const string RegistrationSuccessfulKey = "Intuit.Dalvevik.Wte.Service.Registration.RegistrationSuccessful";
        #endregion
    }
}
