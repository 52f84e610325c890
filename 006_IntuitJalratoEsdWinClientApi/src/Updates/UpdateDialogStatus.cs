/*
 * Names the five ways an update dialog can end, from cancel to install completed.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>How the update dialog ended.</summary>
    public enum UpdateDialogStatus
    {
        Cancel,
        NoUpdatesAvailable,
        UpdatesAvailableButDeferred,
        InstallInitiated,
        InstallCompleted
    }
}
