/*
 * Declares the enums and interfaces that describe an update's kind, importance, restart needs and
 * installer traits.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>What an install requires to be restarted afterwards.</summary>
    public enum RestartType
    {
        /// <summary>
        /// The order matters. InstallUpdates keeps the largest restart type using &gt;, so
        /// Application followed by Computer leaves Computer, and reordering these members changes
        /// which restart wins.
        /// </summary>
        None,
        Application,
        Computer,
        Forced
    }

    public enum UpdateType
    {
        Update,
        ServicePack,
        Upgrade
    }

    public enum UpdateImportance
    {
        Optional,
        Recommended,
        Critical
    }

    public enum OptionalUpdateSelectionType
    {
        Selected,
        Unselected
    }

    /// <summary>Whether installing an update restarts the computer, as the catalog states it.</summary>
    public enum RequiresComputerRestart
    {
        /// <summary>
        /// Maybe adds a third case, so callers cannot treat this as a bool.
        /// </summary>
        No,
        Yes,
        Maybe
    }

    public interface IUpdateInfo
    {
        UpdateType UpdateType { get; }
        UpdateImportance Importance { get; }
        OptionalUpdateSelectionType OptionalUpdateSelectionType { get; }
    }

    public interface IInstallerInfo
    {
        bool HasEndUserLicenseAgreement { get; }
        bool HasReleaseNotes { get; }
        RequiresComputerRestart RequiresComputerRestart { get; }
    }

    public interface IInstaller
    {
        bool IsAdministratorRequiredToInstall { get; }
    }

    public interface IMicrosoftPatchSet
    {
    }
}
