namespace AfManagedInterop
{
    /// <summary>
    /// Defines the managed interface wrapper
    /// </summary>
    public interface zafIManagedInterop
    {
        /// <summary>
        /// Implementation to destroy this managed interface
        /// </summary>
        void Destroy();
    }
}
