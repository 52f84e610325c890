namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    /// <summary>A package delivered to an application: its identity and its content size.</summary>
    public interface IDeliveryPackage
    {
        string UniqueId { get; }
        string InternalName { get; }
        string Domain { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        long ContentSizeInBytes { get; }
    }
}
