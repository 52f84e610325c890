using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
   /// <summary>
   /// Logic to determine MSI sequencing and set applicability flags, including which MSIs and patches applicable
   /// </summary>
   internal class MicrosoftUpdatePackageApplicabilityHandler : UpdatePackageApplicabilityHandler
   {
      #region Public Method Overrides

      /// <summary>
      /// Patch-set packages come first, then installer-set packages, and that order matters:
      /// applying the patches fills mPatchedProductCodes, which then keeps installer sets from
      /// replacing products that were just patched. On any failure, every package passed in is
      /// returned unfiltered, in its original order, instead of a partial sequence.
      /// </summary>
      public override Collection<UpdatePackage> DetermineUpdatePackageSequence(ReadOnlyCollection<UpdatePackage> packages)
      {
         Collection<UpdatePackage> sequence;

         try
         {
            // The handler is reused across calls, so product codes left from an earlier run must
            // be cleared first.
            mPatchedProductCodes.Clear();

            // Collection of sorted packages which will be returned
            sequence = new Collection<UpdatePackage>();


            // Handle Accelerators - MicrosoftPatchSetUpdatePackages
            Collection<MicrosoftPatchSetUpdatePackage> allPackages = GetPreFilteredAndSortedMicrosoftPatchSetUpdatePackages(packages);
            if (allPackages.Count > 0)
            {
               Collection<MicrosoftPatchSetUpdatePackage> applicablePackages = GetApplicableMicrosoftPatchSetUpdatePackages(allPackages);

               foreach (MicrosoftPatchSetUpdatePackage p in applicablePackages)
               {
                  sequence.Add(p);
               }
            }

            // Handle MSIs
            Collection<MicrosoftInstallerSetUpdatePackage> allSetPackages = GetSortedMicrosoftInstallerSetUpdatePackages(packages);
            if (allSetPackages.Count > 0)
            {
               Collection<MicrosoftInstallerSetUpdatePackage> applicablePackages = GetApplicableMicrosoftInstallerSetUpdatePackages(allSetPackages);

               foreach (MicrosoftInstallerSetUpdatePackage p in applicablePackages)
               {
                  sequence.Add(p);
               }
            }
         }
         catch (Exception e)
         {
            sLogger.Error("Failed to determine the update package sequence.", e);

            sequence = ConvertToCollection(packages);
         }

         return sequence;
      }

      #endregion Public Method Overrides

      #region Private Methods

      /// <summary>
      /// Leap frog packages are cut down to one per product before sorting. The sorted order,
      /// oldest publish date first, is what lets later steps treat the last list entry as the
      /// newest package.
      /// </summary>
      private static Collection<MicrosoftPatchSetUpdatePackage> GetPreFilteredAndSortedMicrosoftPatchSetUpdatePackages(ReadOnlyCollection<UpdatePackage> packages)
      {
         var patchPackages = new Collection<MicrosoftPatchSetUpdatePackage>();

         foreach (UpdatePackage p in packages)
         {
            if (p is MicrosoftPatchSetUpdatePackage)
            {
               patchPackages.Add((MicrosoftPatchSetUpdatePackage) p);
            }
         }

         Collection<MicrosoftPatchSetUpdatePackage> filteredPackages = PreFilterAvailablePackages(patchPackages);

         return SortUpdatePackages(
            new ReadOnlyCollection<MicrosoftPatchSetUpdatePackage>(filteredPackages));
      }

      /// <summary>
      /// Evaluates the input list of update packages determining the determining applicability flags.
      /// based upon if they are accelerated or not in a way optimized for accelerated packages
      /// </summary>
      /// <param name = "packages">Update packages to evaluate</param>
      /// <returns>filtered up packages.</returns>
      private Collection<MicrosoftPatchSetUpdatePackage> GetApplicableMicrosoftPatchSetUpdatePackages(Collection<MicrosoftPatchSetUpdatePackage> packages)
      {
         // Key = Patch XML, Value = Patch; Everything in here is applicable and ready for input into Patch Sequencing.  
         var patchesOrderedByDate = new Dictionary<string, List<MicrosoftPatchSetUpdatePackage>>();
         var patchMetaInfoList = new List<MsiPatchMetaInfo>();

         // Populate the two base collections for this method
         foreach (MicrosoftPatchSetUpdatePackage package in packages)
         {
            MsiPatchMetaInfo patchMetaInfo;

            // In fallback mode only the fallback patch is registered for this package, with a file
            // size of 0.
            if (package.FallbackMode && package.FallbackPatch.MicrosoftPatchData != null)
            {
               patchMetaInfo = new MsiPatchMetaInfo(package.FallbackPatch.MicrosoftPatchData.PatchXml,
                  package.FallbackPatch.MicrosoftPatchData.PatchFileName, 0);

               // Packages are grouped by patch XML. Since the input is sorted oldest first, each
               // group's last entry is the most recently published package that carries that
               // patch. Each XML is sent to sequencing only once.
               if (!patchesOrderedByDate.ContainsKey(patchMetaInfo.Xml))
               {
                  patchesOrderedByDate.Add(patchMetaInfo.Xml, new List<MicrosoftPatchSetUpdatePackage>());
                  patchMetaInfoList.Add(patchMetaInfo);
               }

               patchesOrderedByDate[patchMetaInfo.Xml].Add(package);
            }
            else
            {
               // For each PatchMetaInfo in this Package
               foreach (MsiPatchMetaInfo pi in package.MicrosoftPatchMetaInfoList)
               {
                  if (!patchesOrderedByDate.ContainsKey(pi.Xml))
                  {
                     patchesOrderedByDate.Add(pi.Xml, new List<MicrosoftPatchSetUpdatePackage>());
                     patchMetaInfoList.Add(pi);
                  }

                  patchesOrderedByDate[pi.Xml].Add(package);
               }
            }
         }

         // The logic will go through these patches and find the sequence of applicable patches
         List<MsiPatchMetaInfo> applicablePatchSequence = GetApplicablePatches(patchMetaInfoList);

         var ultimatePatchPackages = new Collection<MicrosoftPatchSetUpdatePackage>();

         // Only the newest package carrying each applicable patch is used; older duplicates are
         // dropped. The patch is matched by its XML, and only that one entry is flagged as
         // applicable.
         foreach (MsiPatchMetaInfo patch in applicablePatchSequence)
         {
            // We have a patch as applicable, now we need to find the package that this is most up to date with in the package set
            List<MicrosoftPatchSetUpdatePackage> orderedPatchPackages = patchesOrderedByDate[patch.Xml];

            // What package is the latest and greatest?
            MicrosoftPatchSetUpdatePackage patchSetPackage = orderedPatchPackages[orderedPatchPackages.Count - 1];

            // Time to flag this patch as applicable and the calling list as being optimized
            foreach (MsiPatchMetaInfo pi in patchSetPackage.MicrosoftPatchMetaInfoList)
            {
               // Is this meta info we found for this iteration of the loop the one we are looking for?
               if (pi.Xml.Equals(patch.Xml))
               {
                  // Yes!
                  pi.IsApplicable = true;
                  break;
               }
            }

            // Our package has a patch flagged that applies so lets use only the content that is applicable, not everything
            patchSetPackage.UseApplicableContentOnly = true;

            // Assemble our final collection of patch packages
            if (!ultimatePatchPackages.Contains(patchSetPackage))
            {
               ultimatePatchPackages.Add(patchSetPackage);
            }

            // Recorded so the installer-set pass skips these products.
            if (!mPatchedProductCodes.Contains(patch.ProductCode))
            {
               mPatchedProductCodes.Add(patch.ProductCode);
            }
         }

         // This has to run after the loop above, because it relies on UseApplicableContentOnly to
         // tell which leap frog packages were left unused.
         CheckForMissingLeapFrogBridges(packages);

         return ultimatePatchPackages;
      }

      /// <summary>
      /// A leap frog package left unused while its product is installed below the package's target
      /// version means no bridge patch exists. Each such case is posted as system activity at most
      /// once every 24 hours per message. Errors are logged and swallowed so the sequencing result
      /// stands.
      /// </summary>
      private static void CheckForMissingLeapFrogBridges(Collection<MicrosoftPatchSetUpdatePackage> packages)
      {
         try
         {
            DeliveryPackageDataAccessor accessor = null;
            ApplicationSettings settings = null;

            foreach (MicrosoftPatchSetUpdatePackage package in packages)
            {
               if (package.PatchingModel == PatchingModel.LeapFrog && !package.UseApplicableContentOnly)
               {
                  // We'd like to know about a missing bridge between the install version of the product
                  // and the package, so we first need to see if the product is present.
                  string productCode = package.MicrosoftPatchMetaInfoList[0].ProductCode;
                  // An empty string means the product is not installed.
                  string productVersion = MsiHelper.GetProductVersion(productCode);

                  if (productVersion.Length == 0)
                  {
                     // Product not found, so not installed, so there is nothing to double check.
                     continue;
                  }

                  // Ok, this leap frog is specifically against a product that is installed, so if there is a bridge
                  // then this patch can be applied.  If not, we scream loudly.
                  Version packageTargetVersion = package.MicrosoftPatchMetaInfoList[0].UpdatedVersion;

                  // For example, installed 2.0 with a target of 2.0 is skipped, while installed
                  // 1.5 with a target of 2.0 is reported.
                  if (packageTargetVersion == null || packageTargetVersion <= new Version(productVersion))
                  {
                     // This shouldn't happen because we excluded this patch in a prefilter earlier.
                     continue;
                  }

                  // Ok, a legitimate problem, so we log.  However, let's not flood the server with these facts.
                  string message = string.Format(CultureInfo.InvariantCulture,
                     "Leap frog package '{0}' is missing bridge from version {1} to {2} of product '{3}'.",
                     package.GetUniqueId(), productVersion, packageTargetVersion, productCode);

                  sLogger.Error(message, false);

                  // The accessor and settings are created lazily, only once a report is actually
                  // needed.
                  if (accessor == null)
                  {
                     string storeDirectory = ApplicationDescriptor.GetPersistentStoreDirectory(RegistrationManager.CachedApplicationId);
                     accessor = new DeliveryPackageDataAccessor(storeDirectory);
                  }

                  DateTime? lastPost;
                  // The message text is part of the dedup key, so the same package and versions
                  // produce the same key. The comparison uses local time.
                  if (accessor.HasSystemActivityBeenLogged(58734,
                     message, out lastPost) && (DateTime.Now - lastPost.Value) < new TimeSpan(24, 0, 0))
                  {
                     // Too many posts already...
                     continue;
                  }

                  if (settings == null)
                  {
                     settings = new ApplicationSettings(RegistrationManager.CachedApplicationId);
                  }

                  accessor.LogSystemActivity(RegistrationManager.CachedApplicationId,
                     DateTime.Now, DateTime.Now, 58734,
                     null, message, null, settings.IsMetricsSender);
               }
            }
         }
         catch (Exception e)
         {
            sLogger.Error("Failed to check for missing leap frog bridges.", e);
         }
      }

      /// <summary>
      /// For each product code, only the leap frog package with the highest UpdatedVersion is kept;
      /// among packages with the same version, the first one seen wins. Leap frog packages with no
      /// UpdatedVersion, and all non-leap frog packages, are passed through unchanged.
      /// </summary>
      private static Collection<MicrosoftPatchSetUpdatePackage> PreFilterAvailablePackages(Collection<MicrosoftPatchSetUpdatePackage> packages)
      {
         var filteredPackages = new Collection<MicrosoftPatchSetUpdatePackage>();

         // For each product, we should apply exclusions based on UpdatedVersion.
         // Before introducing UpdatedVersion, we would not necessarily apply
         // exclusions, because we didn't know what the new value would be until the
         // package deployed and executed DetectActiveInstalls.
         var allPackagesByProductCode = new Dictionary<string, SortedList<Version, MicrosoftPatchSetUpdatePackage>>();

         foreach (MicrosoftPatchSetUpdatePackage package in packages)
         {
            // Filter leap frog packages first.
            // This doesn't apply to non-leap frog packages, because it depends on
            // an update to the product which might not occur.
            if (package.PatchingModel == PatchingModel.LeapFrog)
            {
               string productCode = package.MicrosoftPatchMetaInfoList[0].ProductCode;
               Version updatedVersion = package.MicrosoftPatchMetaInfoList[0].UpdatedVersion;

               if (updatedVersion == null)
               {
                  // Log diagnostic and ignore this patch.  This shouldn't happen.
                  sLogger.Error("Leap frog package '" + package.GetUniqueId() + "' has no UpdatedVersion.");
                  filteredPackages.Add(package);
               }
               else
               {
                  // Add an entry in the dictionary for this product code, if one doesn't already exist
                  if (!allPackagesByProductCode.ContainsKey(productCode))
                  {
                     allPackagesByProductCode.Add(productCode, new SortedList<Version, MicrosoftPatchSetUpdatePackage>());
                  }

                  // There can be multiple packages with the same UpdatedVersion.  In that case,
                  // all but one should be excluded.  They should really have different UpdatedVersion
                  // values.  UpdatedVersion needs to be updated when you create the accelerated patch.
                  if (allPackagesByProductCode[productCode].ContainsKey(updatedVersion))
                  {
                     sLogger.Warning(string.Format(CultureInfo.InvariantCulture,
                        "Excluding leap frog package '{0}': same UpdatedVersion as '{1}' ({2})",
                        package.GetUniqueId(), allPackagesByProductCode[productCode][updatedVersion].GetUniqueId(), updatedVersion));
                  }
                  else
                  {
                     allPackagesByProductCode[productCode].Add(updatedVersion, package);
                  }
               }
            }
            else
            {
               filteredPackages.Add(package);
            }
         }

         foreach (string productCode in allPackagesByProductCode.Keys)
         {
            SortedList<Version, MicrosoftPatchSetUpdatePackage> packagesByVersion = allPackagesByProductCode[productCode];

            // Find the highest version.  That should be the final package for
            // this product code.
            Version maxVersion = packagesByVersion.Keys[packagesByVersion.Keys.Count - 1];
            MicrosoftPatchSetUpdatePackage maxPackage = packagesByVersion[maxVersion];

            // All other packages can be excluded
            for (int i = 0; i < packagesByVersion.Keys.Count - 1; i++)
            {
               Version version = packagesByVersion.Keys[i];
               MicrosoftPatchSetUpdatePackage package = packagesByVersion[version];

               sLogger.Debug(
                  string.Format(CultureInfo.InvariantCulture,
                     "Excluding leap frog package '{0}': UpdatedVersion ({1}) < UpdatedVersion of '{2}' ({3})",
                     package.GetUniqueId(), version, maxPackage.GetUniqueId(), maxVersion));
            }

            filteredPackages.Add(maxPackage);
         }

         return filteredPackages;
      }

      /// <summary>
      /// A patch is dropped only when its product is installed and the installed version is at
      /// least the patch's UpdatedVersion. MSI is queried once per product code. A missing product
      /// or a missing UpdatedVersion keeps the patch.
      /// </summary>
      private static List<MsiPatchMetaInfo> PreFilterAvailablePatches(List<MsiPatchMetaInfo> patches)
      {
         var filteredPatches = new List<MsiPatchMetaInfo>();

         // For each product, we should apply exclusions based on UpdatedVersion.
         // Before introducing UpdatedVersion, we would not necessarily apply
         // exclusions, because we didn't know what the new value would be until the
         // package deployed and executed DetectActiveInstalls.
         var productCodeToVersionDictionary = new Dictionary<string, Version>();

         foreach (MsiPatchMetaInfo patch in patches)
         {
            // Try and locate the product code/version in the dictionary.
            // If we don't find it we create an entry for it.
            if (!productCodeToVersionDictionary.ContainsKey(patch.ProductCode))
            {
               string productVersionString = MsiHelper.GetProductVersion(patch.ProductCode);
               if (productVersionString.Length > 0)
               {
                  productCodeToVersionDictionary.Add(patch.ProductCode, new Version(productVersionString));
               }
               else
               {
                  productCodeToVersionDictionary.Add(patch.ProductCode, null);
               }
            }

            // Find the version from the dictionary
            Version productVersion = productCodeToVersionDictionary[patch.ProductCode];

            // Note that product version can be null if the product isn't found on the machine
            if (productVersion == null || patch.UpdatedVersion == null || productVersion < patch.UpdatedVersion)
            {
               filteredPatches.Add(patch);
            }
            else
            {
               sLogger.Debug(
                  string.Format(CultureInfo.InvariantCulture,
                     "Excluding patch '{0}': UpdatedVersion ({1}) <= ProductVersion ({2})",
                     patch.PatchCode, patch.UpdatedVersion, productVersion));
            }
         }

         return filteredPatches;
      }

      /// <summary>
      /// If sequencing throws, the fallback keeps every patch that is not already installed. It
      /// uses the unfiltered list, and patches whose installed state cannot be determined are
      /// dropped.
      /// </summary>
      private List<MsiPatchMetaInfo> GetApplicablePatches(List<MsiPatchMetaInfo> patches)
      {
         List<MsiPatchMetaInfo> applicablePatches;

         try
         {
            List<MsiPatchMetaInfo> filteredPatches = PreFilterAvailablePatches(patches);

            applicablePatches = MsiHelper.DeterminePatchSequence(filteredPatches);
         }
         catch (Exception e)
         {
            sLogger.Error("Failed to determine patch sequence. Falling back on Plan B.", e);

            applicablePatches = new List<MsiPatchMetaInfo>();

            // Strategy: filter out patches that are already installed
            foreach (MsiPatchMetaInfo p in patches)
            {
               try
               {
                  if (!MsiHelper.IsPatchInstalled(p))
                  {
                     applicablePatches.Add(p);
                  }
               }
               catch (Exception e2)
               {
                  sLogger.Error("Failed to determine if patch '" + p.PatchCode + "' is installed. Skipping.", e2);
               }
            }
         }

         return applicablePatches;
      }

      /// <summary>
      /// Gets a sorted list of Microsoft MSI and/or Microsoft patch packages.
      /// </summary>
      /// <param name = "packages">Update packages to evaluate</param>
      /// <returns>Collection of packages to apply.</returns>
      private static Collection<MicrosoftInstallerSetUpdatePackage> GetSortedMicrosoftInstallerSetUpdatePackages(ReadOnlyCollection<UpdatePackage> packages)
      {
         var allSetPackages = new Collection<MicrosoftInstallerSetUpdatePackage>();
         foreach (UpdatePackage p in packages)
         {
            if (p is MicrosoftInstallerSetUpdatePackage)
            {
               allSetPackages.Add((MicrosoftInstallerSetUpdatePackage) p);
            }
         }

         return SortUpdatePackages(
            new ReadOnlyCollection<MicrosoftInstallerSetUpdatePackage>(allSetPackages));
      }

      /// <summary>
      /// Evaluates the input list of Microsoft MSI packages to determine the applicability flags
      /// </summary>
      /// <param name = "packages">Microsoft MSI Update packages to evaluate</param>
      /// <returns>filtered up packages.</returns>
      private Collection<MicrosoftInstallerSetUpdatePackage> GetApplicableMicrosoftInstallerSetUpdatePackages(Collection<MicrosoftInstallerSetUpdatePackage> packages)
      {
         // Key = actual product code, Value = list of packages containing this product code;
         var productCodeToPackagesDictionary = new Dictionary<string, List<MicrosoftInstallerSetUpdatePackage>>();

         // The productCodeToVersionDictionary stores the latest version corresponding to a given product code,
         // given our currently known packages.  It is used at the end of this function in order to mark
         // applicable packages more promptly.  In other words, it allows us to know the latest version
         // of a particular MSI target in order to determine which MicrosoftInstallerSetUpdatePackages
         // are applicable.
         var productCodeToVersionDictionary = new Dictionary<string, Version>();
         foreach (MicrosoftInstallerSetUpdatePackage package in packages)
         {
            // For each product code, this keeps the highest version seen, together with every
            // package offering that version, in publish-date order. When a higher version appears,
            // the packages held for the lower one are discarded.
            foreach (MsiInfo p in package.Products)
            {
               string productCode = p.ProductCode;
               var productVersion = new Version(p.ProductVersion);

               // Look for an entry from this product code in our dictionary and if 
               // we don't find one, then one is added.
               if (!productCodeToVersionDictionary.ContainsKey(productCode))
               {
                  productCodeToVersionDictionary.Add(productCode, productVersion);
                  productCodeToPackagesDictionary.Add(productCode, new List<MicrosoftInstallerSetUpdatePackage> { package });
               }
               else if (productVersion > productCodeToVersionDictionary[productCode])
               {
                  productCodeToVersionDictionary[productCode] = productVersion;
                  productCodeToPackagesDictionary[productCode].Clear();
                  productCodeToPackagesDictionary[productCode].Add(package);
               }
               else if (productVersion == productCodeToVersionDictionary[productCode])
               {
                  productCodeToPackagesDictionary[productCode].Add(package);
               }
            }
         }

         var productCodesToConsider = new List<string>();

         foreach (string productCode in productCodeToVersionDictionary.Keys)
         {
            // Products patched in this run are skipped, so an installer set cannot replace them.
            if (!mPatchedProductCodes.Contains(productCode))
            {
               try
               {
                  // Now we need to verify that the package's target MSI version is not already
                  // installed as the system MSI version by first finding the package and evaluating
                  // its version.
                  // Note that this value could very well be "" (as opposed to NULL) which indicates that 
                  // we found nothing meaning it is not installed...so hang onto that in the else statement
                  string currentProductVersion = MsiHelper.GetProductVersion(productCode);

                  // A product is considered when it is not installed or is older than the best
                  // version available. If the lookup fails, the product is assumed to apply.
                  if (currentProductVersion.Length == 0) // Is not installed
                  {
                     productCodesToConsider.Add(productCode);
                  }
                  else if (new Version(currentProductVersion) < productCodeToVersionDictionary[productCode])
                  {
                     productCodesToConsider.Add(productCode);
                  }
               }
               catch (Exception e)
               {
                  sLogger.Error("Failed to determine if installer '" + productCode + "' is installed. Assuming it is applicable.", e);
                  productCodesToConsider.Add(productCode);
               }
            }
         }

         // At this point we should have all the MIS product codes in our product code/version dictionary whose
         // MSI target version is less than the dictionary value for installation.
         // We sort by publish date, at the time of writing, do we really need to do this?
         // At this point we should have all the package/MSI combinations we need...and we just need to trim out 
         // MSI packages that don't line up with the version we are looking for for a given that should be in
         // there.

         var allSetPackages = new Collection<MicrosoftInstallerSetUpdatePackage>();

         // found is never reset, so after the first success, later misses are not logged.
         bool found = false;
         foreach (string productCode in productCodesToConsider)
         {
            List<MicrosoftInstallerSetUpdatePackage> createsMicrosoftInstallerFromProductCodePackages =
               productCodeToPackagesDictionary[productCode];

            // What package is the latest and greatest?
            MicrosoftInstallerSetUpdatePackage msiPackage =
               createsMicrosoftInstallerFromProductCodePackages[createsMicrosoftInstallerFromProductCodePackages.Count - 1];

            // Time to flag this msi as applicable and the calling list as being optimized
            foreach (MsiInfo mi in msiPackage.Products)
            {
               if (mi.ProductCode == productCode && new Version(mi.ProductVersion) == productCodeToVersionDictionary[productCode])
               {
                  mi.IsApplicable = true;
                  found = true;
                  break;
               }
            }

            if (!found)
            {
               sLogger.Error("Unable to find an applicable MSI in the package.");
            }

            // Our package has a msi flagged that applies so lets use only the content that is applicable, not everything
            msiPackage.UseApplicableContentOnly = true;

            if (!allSetPackages.Contains(msiPackage))
            {
               allSetPackages.Add(msiPackage);
            }
         }

         return allSetPackages;
      }

      /// <summary>
      /// This is a stable selection sort by publish date, oldest first. Remove and insert shift
      /// items instead of swapping them, so packages with equal dates keep their input order.
      /// </summary>
      private static Collection<T> SortUpdatePackages<T>(ReadOnlyCollection<T> packages) where T : UpdatePackage
      {
         Collection<T> sortedPackages = ConvertToCollection(packages);


         // Why sort by date?  Probably to help lab readability of the output.
         // Selection sort it...performance we don't care at the time of writing
         int bestMatchIndex;

         for (int i = 0; i < sortedPackages.Count - 1; i++)
         {
            bestMatchIndex = i;

            // What is the date of the current package we are working with
            T currentPackage = sortedPackages[i];
            DateTime dateTime = currentPackage.GetPublishDateTime();

            // Attempt to find something older than what we currently have, starting our search where we left off on i
            for (int j = i + 1; j < sortedPackages.Count; j++)
            {
               T otherPackage = sortedPackages[j];
               DateTime otherPackageDateTime = otherPackage.GetPublishDateTime();

               if (otherPackageDateTime.CompareTo(dateTime) < 0)
               {
                  bestMatchIndex = j;
                  dateTime = otherPackageDateTime;
               }
            }

            // Ok, we've evaluated the remaining entries in the article package list and we can now
            // move something older forward in the list.
            if (bestMatchIndex != i)
            {
               T temp = sortedPackages[bestMatchIndex];

               sortedPackages.RemoveAt(bestMatchIndex);
               sortedPackages.Insert(i, temp);
            }
         }

         return sortedPackages;
      }

      /// <summary>
      /// Returns a new list, so the caller can reorder it without touching the read-only input.
      /// </summary>
      private static Collection<T> ConvertToCollection<T>(ReadOnlyCollection<T> c)
      {
         var copiedCollection = new Collection<T>();

         foreach (T o in c)
         {
            copiedCollection.Add(o);
         }

         return copiedCollection;
      }

      #endregion Private Methods

      #region Private Instance Data Members

      /// <summary>
      /// Class logger.
      /// </summary>
      private static readonly ApiLogger sLogger = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Collects product codes that were detected earlier and patched, to prevent package replacement actions
      /// by un-patched consecutive packages.
      /// </summary>
      private List<string> mPatchedProductCodes = new List<string>();

      #endregion Private Instance Data Members
   }
}
