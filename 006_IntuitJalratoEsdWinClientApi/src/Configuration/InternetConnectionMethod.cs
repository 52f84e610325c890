namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// Specifies the method to be used to connect to the Internet.
    /// </summary>
    /// <seealso cref="ApplicationSettings"/>
    public enum InternetConnectionMethod
    {
        /// <summary>
        /// Specifies the default method for a connection.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Specifies a direct internet connection or dial-up connection to an Internet Service Provider (ISP)
        /// using the default browser proxy settings.
        /// </summary>
        InternetClient = 1,
    };
}
