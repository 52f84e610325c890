using System.Collections.Generic;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders
{
   internal class MicrosoftInstallerSetUpdatePackageBuilder : DeliveryPackageBuilder<MicrosoftInstallerSetUpdatePackage>
   {
      #region Constructor

      internal MicrosoftInstallerSetUpdatePackageBuilder()
      {
      }

      #endregion Constructor

      #region Protected Methods

      /// <summary>
      /// Every patch file name and installer file name must appear among the file references, or
      /// the dictionary lookup throws KeyNotFoundException.
      /// </summary>
      protected override void BuildDerivedPackageFromData(MicrosoftInstallerSetUpdatePackage package, DeliveryPackageData data)
      {
         // Populate info from catalog file
         package.UpdateInfo = data.UpdateInfo;
         package.InstallerInfo = data.InstallerInfo;

         // Collect file references
         // This is a better way to get file size than reading the package file,
         // since it includes all files, even those optimized out, e.g. patch files
         var fileReferenceData = CollectFileReferenceData(data);

         // Create MSI patches
         var msiPatches = new List<MsiPatchMetaInfo>();
         MsiPatchMetaInfo msiPatch;
         // Sizes and signatures come from the file references, not the package files, so patch
         // files that were optimized out still get their sizes.
         foreach (MicrosoftPatchData microsoftPatch in data.MicrosoftInstallerSet.MicrosoftPatches)
         {
            msiPatch = new MsiPatchMetaInfo(microsoftPatch.PatchXml, microsoftPatch.PatchFileName,
               fileReferenceData[microsoftPatch.PatchFileName].FileSize, fileReferenceData[microsoftPatch.PatchFileName].Signature);
            msiPatches.Add(msiPatch);
         }

         // Create MSIs
         MsiInfo msi;
         List<MsiPatchMetaInfo> applicablePatches;
         foreach (MicrosoftInstallerData microsoftInstaller in data.MicrosoftInstallerSet.MicrosoftInstallers)
         {
            msi = new MsiInfo(microsoftInstaller.InstallerFileName, microsoftInstaller.ProductCode, microsoftInstaller.ProductVersion,
               fileReferenceData[microsoftInstaller.InstallerFileName].FileSize, fileReferenceData[microsoftInstaller.InstallerFileName].Signature);
            msi.InstallCommandLineArgs = microsoftInstaller.InstallCommandLineArgs;
            msi.ReinstallCommandLineArgs = microsoftInstaller.ReinstallCommandLineArgs;
            applicablePatches = new List<MsiPatchMetaInfo>();
            // Each MSI keeps only the patches whose product code matches its own. A patch with no
            // matching MSI is built but never attached to anything.
            foreach (MsiPatchMetaInfo p in msiPatches)
            {
               if (p.ProductCode == msi.ProductCode)
               {
                  applicablePatches.Add(p);
               }
            }
            msi.Patches = applicablePatches;
            package.AddProduct(msi);
         }
      }

      #endregion Protected Methods

      #region Private Methods - Derived Package

      /// <summary>
      /// Keys are local paths. A duplicate LocalPath makes Dictionary.Add throw, so each path must
      /// appear only once.
      /// </summary>
      private static Dictionary<string, FileReferenceData> CollectFileReferenceData(DeliveryPackageData data)
      {
         // Collect file reference sizes
         // This is a better way to do this, since it includes files like patch files
         // which have been optimized away
         var references = new Dictionary<string, FileReferenceData>();
         foreach (FileReferenceData f in data.FileContent.FileReferences)
         {
            references.Add(f.LocalPath, f);
         }
         return references;
      }

      #endregion Private Methods - Derived Package
   }
}
