namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public interface IFileProtectionService
    {
        /// <summary>
        /// Removes the password of the open return.
        /// </summary>
        void RemoveCredentials();
    }
}
