/*
 * Sorts update packages into the order to install them, and uses that same path to judge whether
 * one package applies. Only Microsoft installer-set and patch-set packages are collected; they go
 * to a Microsoft applicability handler, and its result is copied out. IsUpdatePackageApplicable
 * wraps one package in a one-item collection and runs it through DetermineUpdatePackageSequence.
 */
namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

    internal static class UpdatePackageApplicabilityManager
    {
        internal static bool IsUpdatePackageApplicable(UpdatePackage package)
        {
            ReadOnlyCollection<UpdatePackage> packages = new ReadOnlyCollection<UpdatePackage>(new List<UpdatePackage> { package });

            Collection<UpdatePackage> updatesToInstall = DetermineUpdatePackageSequence(packages);
            // A package is applicable only if the handler kept it. A package of any other kind
            // never reaches the handler, so the count is 0 and the answer is false.
            return updatesToInstall.Count == 1;
        }

        internal static Collection<UpdatePackage> DetermineUpdatePackageSequence(ReadOnlyCollection<UpdatePackage> packages)
        {
            Collection<UpdatePackage> updatesToInstall = new Collection<UpdatePackage>();

            // instantiate collections of available packages for each delivery mechanism
            // without this it is impractical to support read only packages

            // Microsoft
            Collection<UpdatePackage> microsoftUpdatesToInstall = new Collection<UpdatePackage>();
            foreach (UpdatePackage delPackage in packages)
            {
                if (delPackage is MicrosoftInstallerSetUpdatePackage || delPackage is MicrosoftPatchSetUpdatePackage)
                {
                    microsoftUpdatesToInstall.Add(delPackage);
                }
            }

            // With no Microsoft packages, the handler is skipped and an empty collection is
            // returned.
            if (microsoftUpdatesToInstall.Count > 0)
            {
                MicrosoftUpdatePackageApplicabilityHandler microsoftPkgAppHandler = new MicrosoftUpdatePackageApplicabilityHandler();
                Collection<UpdatePackage> microsoftPkgAppList = microsoftPkgAppHandler.DetermineUpdatePackageSequence(new ReadOnlyCollection<UpdatePackage>(microsoftUpdatesToInstall));
                // Packages are copied in the handler's order, which sets the install sequence.
                foreach (UpdatePackage microsoftPkg in microsoftPkgAppList)
                {
                    updatesToInstall.Add(microsoftPkg);
                }
            }

            return updatesToInstall;
        }
    }
}
