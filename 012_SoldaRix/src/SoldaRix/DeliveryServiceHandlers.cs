using System.Runtime.InteropServices;

namespace SoldaRix
{
    /// <summary>
    /// Opens the update preferences.
    /// </summary>
    public delegate void DeliveryServiceHandler();

    /// <summary>
    /// Returns the update preference setting.
    /// </summary>
    public delegate int DeliveryServicePreferenceLookupHandler();

    /// <summary>
    /// Tells whether the form set is filled in from a delivered download.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool DeliveryServiceIsFormSetIDPreFillHandler(string formSetID);
}
