namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders
{
    using System;
    using System.Collections.Generic;
    using Intuit.Jalrato.Esd.Core.Portable.Definitions;
    using Intuit.Jalrato.Esd.Core.Specific.Installation;
    using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
    using Intuit.Jalrato.Esd.WinClient.Api.Updates;
    using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

    internal class MicrosoftPatchSetUpdatePackageBuilder : DeliveryPackageBuilder<MicrosoftPatchSetUpdatePackage>
    {
        internal MicrosoftPatchSetUpdatePackageBuilder()
        {
        }

        protected override void BuildDerivedPackageFromData(MicrosoftPatchSetUpdatePackage package, DeliveryPackageData data)
        {
            // Update-specific immutables
            package.UpdateInfo = data.UpdateInfo;

            // Installer-specific immutables
            package.InstallerInfo = data.InstallerInfo;

            // The file name comes from the installer data when present, otherwise from the patch
            // data. One of the two is expected to be non-null.
            if (data.MicrosoftPatchSet.FallbackPatch != null)
            {
                package.FallbackPatch = data.MicrosoftPatchSet.FallbackPatch;
                string fileToLookFor;
                if (package.FallbackPatch.MicrosoftInstallerData != null)
                {
                    fileToLookFor = package.FallbackPatch.MicrosoftInstallerData.InstallerFileName;
                }
                else
                {
                    fileToLookFor = package.FallbackPatch.MicrosoftPatchData.PatchFileName;
                }

                // Find the FallbackPatchFileReference in the FileReferences array
                foreach (FileReferenceData fileReference in data.FileContent.FileReferences)
                {
                    // Only the first match is kept. If no local path matches,
                    // FallbackPatchFileReference stays null, and fallback-mode size and provider
                    // code would then fail on it.
                    if (fileReference.LocalPath == fileToLookFor)
                    {
                        package.FallbackPatchFileReference = fileReference;
                        break;
                    }
                }
            }

            // Both dictionaries are keyed by local path. A duplicate path throws, and a patch
            // whose file name has no file reference throws KeyNotFoundException in the loop below.
            IDictionary<string, SignatureData> signatures = CollectSignatures(data);
            IDictionary<string, long> fileSizes = CollectFileSizes(data);
            package.InstallCommandLine = data.MicrosoftPatchSet.CommandLineArgs;
            foreach (MicrosoftPatchData microsoftPatchData in data.MicrosoftPatchSet.MicrosoftPatches)
            {
                package.AddMicrosoftPatchMetaInfo(microsoftPatchData.PatchXml, microsoftPatchData.PatchFileName, fileSizes[microsoftPatchData.PatchFileName], signatures[microsoftPatchData.PatchFileName]);
            }

            // Determine the PatchingModel
            string patchingModel = data.MicrosoftPatchSet.PatchingModel;
            // An empty model means Custom, except for DALVEVIK content with a parent name, which counts
            // as LeapFrog.
            if (string.IsNullOrEmpty(patchingModel))
            {
                // This is the case when the PatchingModel is unspecified, which specifically means Custom for backwards compatibility.
                // The exception to that is LeapFrog, whose patches were designed using LeapFrog model, but were processed before the PatchingModel property was added in the pipeline.

                package.PatchingModel = PatchingModel.Custom;

                if (package.DeliveryTarget != null)
                {
                    // Special case to catch DALVEVIK/LeapFrog content that was processed before
                    // the PatchingModel property was added in the platform pipeline
                    if (package.DeliveryTarget.ParentName != null && package.DeliveryTarget.Domain == "DALVEVIK")
                    {
                        package.PatchingModel = PatchingModel.LeapFrog;
                    }
                }
            }
            else
            {
                // The PatchingModel was explicitly specified
                package.PatchingModel = (PatchingModel)Enum.Parse(typeof(PatchingModel), patchingModel, true);
            }
        }

        private static IDictionary<string, SignatureData> CollectSignatures(DeliveryPackageData data)
        {
            IDictionary<string, SignatureData> signatures = new Dictionary<string, SignatureData>();
            foreach (FileReferenceData fileReferenceData in data.FileContent.FileReferences)
            {
                signatures.Add(fileReferenceData.LocalPath, fileReferenceData.Signature);
            }
            return signatures;
        }

        private static IDictionary<string, long> CollectFileSizes(DeliveryPackageData data)
        {
            IDictionary<string, long> fileSizes = new Dictionary<string, long>();
            foreach (FileReferenceData fileReferenceData in data.FileContent.FileReferences)
            {
                fileSizes.Add(fileReferenceData.LocalPath, fileReferenceData.FileSize);
            }
            return fileSizes;
        }
    }
}
