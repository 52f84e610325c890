using System;
using System.Collections.Generic;
using System.Reflection;

using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Installation.Fix1612;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Content
{
    internal class MicrosoftPatchSetUpdatePackage : UpdatePackage, IMicrosoftPatchSet
    {
        public MicrosoftPatchSetUpdatePackage()
        {}

        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Checked in order: OS support, machine policy, fallback or normal patch targets, then a
        /// pending 1612 fix. Any of them can force true.
        /// </summary>
        public override bool IsAdministratorRequiredToInstall
        {
            get
            {
                // On a pre-Vista OS other than XP, patching as non-administrator is not supported.
                if (!WindowsUtilities.IsXP && System.Environment.OSVersion.Version.Major < 6)
                {
                    mLog.Debug("IsAdministratorRequiredToInstall = true (OS does not support UAC patching)");
                    return true;
                }

                // MiniSDK v3.0.228.0: This used to say "HKLM\SOFTWARE\Policies\Microsoft\Windows\Installer\DisableLUAPatching == 0". This will
                // happen even on XP that does not support the policy, becaues the policy will not even be created in XP and thus we cannot
                // treat a missing policy as meaning UAC patching is not enabled. A missing policy means that either we are on XP (patching
                // as normal users not supported), or we're on Vista and the user has Admin priveleges. We cannot differentiate
                // those two cases.
                // Instead of the old check, the new check is:
                // "HKLM\SOFTWARE\Policies\Microsoft\Windows\Installer\DisableLUAPatching exists and is not 1"
                // This implies that:
                // On XP, patching as a normal user is unconditionally disabled.
                // On Vista, if the policy exists and UAC is enabled, then UAC patching is enabled.
                // On Vista, if the policy exists and UAC is disabled, then UAC patching is disabled.
                // On Vista, if the policy does not exist and UAC is enabled, then UAC patching is disabled.
                // On Vista, if the policy does not exist and UAC is disabled, then UAC patching is disabled.
                if (!MsiHelper.IsNonAdministratorPatchingSupported())
                {
                    mLog.Debug("IsAdministratorRequiredToInstall = true (DisableLUAPatching = \"1\")");
                    return true;
                }

                // In fallback mode only the fallback patch is checked; the normal patch list is
                // ignored.
                if (FallbackMode)
                {
                    if (FallbackPatch.MicrosoftInstallerData != null)
                    {
                        // If the fallback patch targets an MSI and the fix is in effect, then the OS will
                        // allow the patch to be applied without UAC even though the MSI is marked as non-UAC.
                        // An example of this is patching an MSI with application isolation from Win32_Application
                        // in Windows 7. No patch, including this one, will allow non-UAC patching of that MSI in
                        // XP or Vista (since the fix is not available for those OSes).
                        // Also, in XP and Vista for MSIs with application isolation, Windows will remember that
                        // you consented once, in which case the second apply will happen without UAC.
                        mLog.Debug("IsAdministratorRequiredToInstall = true (Fallback patch is MSI");
                        return true;
                    }

                    // A normal .msp patching a DisallowNonAdminPatching MSI component must be applied as administrator

                    MsiPatchMetaInfo msiPatchMetaInfo = new MsiPatchMetaInfo(this.FallbackPatch.MicrosoftPatchData.PatchXml, this.FallbackPatch.MicrosoftPatchData.PatchFileName, this.FallbackPatchFileReference.FileSize);
                    // Needs FallbackPatchFileReference to be set, or this throws.
                    if (!DoesProductSupportNonAdministratorPatching(msiPatchMetaInfo.ProductCode))
                    {
                        return true;
                    }
                }
                else
                {
                    foreach(MsiPatchMetaInfo msiPatchMetaInfo in this.MicrosoftPatchMetaInfoList)
                    {
                        // When UseApplicableContentOnly is set, patches that aren't applicable
                        // never force administrator rights.
                        if (!UseApplicableContentOnly || msiPatchMetaInfo.IsApplicable)
                        {
                            if (!DoesProductSupportNonAdministratorPatching(msiPatchMetaInfo.ProductCode))
                            {
                                return true;
                            }
                        }
                    }
                }

                // If the last install failed with 1612, the automatic fix has to be applied as administrator.
                bool requiresAdministrator;
                if (CanAutomaticFixBeApplied(out requiresAdministrator))
                {
                    if (requiresAdministrator)
                    {
                        return true; // Then because we cannot apply the fix successfully (because we are not admin)... if we return false, then we GUARANTEE
                        // that the patch is going to fail before applying, because the fix was not applied and was unable to be applied.
                        // if we return true, the ideal scenario is that the user is prompted for UAC and the fix is applied.
                    }
                }
                
                return false;
            }
        }

        /// <summary>
        /// A product that isn't installed counts as supporting non-admin patching, so it never
        /// forces administrator rights.
        /// </summary>
        private static bool DoesProductSupportNonAdministratorPatching(string productCode)
        {
            if (!MsiHelper.IsProductInstalled(productCode))
            {
                return true;
            }
            return MsiHelper.DoesProductSupportNonAdministratorPatching(productCode);
        }

        /// <summary>
        /// True only when the latest activity failed with result 1612. It then always reports that
        /// administrator rights are needed.
        /// </summary>
        private bool CanAutomaticFixBeApplied(out bool requiresAdministrator)
        {
            requiresAdministrator = false;

            InstallUpdateActivity activity = this.GetLatestActivity();
            if (activity != null)
            {
                if (activity.IsFailure)
                {
                    if ((activity.ResultCode == null ? false : activity.ResultCode.Value == 1612))
                    {
                        requiresAdministrator = true;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first patch's product code is repaired. Errors are logged and swallowed so that
        /// the install still goes ahead.
        /// </summary>
        private void ApplyAutomaticFix()
        {
            try
            {
                if (this.MicrosoftPatchMetaInfoList.Count > 0)
                {
                    // Throws FormatException if the product code isn't a GUID. The catch below
                    // handles that.
                    MsiProductInfo msiProductInfo = new MsiProductInfo(new Guid(MicrosoftPatchMetaInfoList[0].ProductCode));
                    System.Collections.ObjectModel.Collection<MsiProductGroupInfo> msiProductGroups = new System.Collections.ObjectModel.Collection<MsiProductGroupInfo>();
                    msiProductGroups.Add(new MsiProductGroupInfo(msiProductInfo));

                    Fix1612 fix1612 = new Fix1612();
                    fix1612.Fix(msiProductGroups);
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
            }
        }

        public override void Install(bool userSolicited, System.Windows.Forms.IWin32Window ownerWindow, out bool userCanceled)
        {
            bool requiresAdministrator;
            // The fix is applied only when already running as administrator. If not, the install
            // is tried without it.
            if (CanAutomaticFixBeApplied(out requiresAdministrator))
            {
                if (requiresAdministrator && WindowsUtilities.IsCurrentUserRunningAsAnAdmin())
                {
                    // We're an Administrator, so apply the fix.
                    ApplyAutomaticFix();
                }
            }

            Core.Specific.Installation.IInstallProvider installProvider = GetProvider();
            DoInstall(installProvider, userSolicited, ownerWindow, out userCanceled);
        }

        /// <summary>
        /// For unit testing
        /// </summary>
        internal Core.Specific.Installation.IInstallProvider MockInstallProvider { get; set; }

        /// <summary>
        /// A test provider set on MockInstallProvider replaces the real one completely.
        /// </summary>
        private Core.Specific.Installation.IInstallProvider GetProvider()
        {
            if (this.MockInstallProvider != null)
            {
                return this.MockInstallProvider;
            }

            // Normal operation
            Core.Specific.Installation.MsiInstallProvider msiInstallProvider = new Core.Specific.Installation.MsiInstallProvider(this.GetFilesSubDirectory());
            // Fallback installs either the full MSI or the single fallback patch, using that
            // patch's own command line instead of the package's.
            if (this.FallbackMode)
            {
                if (this.FallbackPatch.MicrosoftInstallerData != null)
                {
                    msiInstallProvider.Product = new MsiInfo(this.FallbackPatch.MicrosoftInstallerData.InstallerFileName, this.FallbackPatch.MicrosoftInstallerData.ProductCode, this.FallbackPatch.MicrosoftInstallerData.ProductVersion, this.FallbackPatchFileReference.FileSize, this.FallbackPatchFileReference.Signature);
                    msiInstallProvider.Product.InstallCommandLineArgs = this.FallbackPatch.MicrosoftInstallerData.InstallCommandLineArgs;
                    msiInstallProvider.Product.ReinstallCommandLineArgs = this.FallbackPatch.MicrosoftInstallerData.ReinstallCommandLineArgs;
                }
                else
                {
                    MsiPatchMetaInfo msiPatchMetaInfo = new MsiPatchMetaInfo(this.FallbackPatch.MicrosoftPatchData.PatchXml, this.FallbackPatch.MicrosoftPatchData.PatchFileName, this.FallbackPatchFileReference.FileSize, this.FallbackPatchFileReference.Signature);
                    msiInstallProvider.Patches = new List<MsiPatchMetaInfo>() { msiPatchMetaInfo };
                    msiInstallProvider.InstallCommandLine = this.FallbackPatch.MicrosoftPatchData.CommandLineArgs;
                }
            }
            else
            {
                msiInstallProvider.Patches = GetPatchesToInstall();
                msiInstallProvider.InstallCommandLine = this.InstallCommandLine;
            }

            return msiInstallProvider;
        }

        private List<MsiPatchMetaInfo> GetPatchesToInstall()
        {
            // Just because the package is applicable doesn't mean each patch target is (e.g., if patch/redist is partially installed)
            // Get the applicable targets.
            List<MsiPatchMetaInfo> patchesToInstall;
            // Returns the live list when filtering is off. Callers that change the result also
            // change the package.
            if (UseApplicableContentOnly)
            {
                patchesToInstall = new List<MsiPatchMetaInfo>();
                foreach (MsiPatchMetaInfo msiPatchMetaInfo in this.mMicrosoftPatchMetaInfoList)
                {
                    if (msiPatchMetaInfo.IsApplicable)
                    {
                        patchesToInstall.Add(msiPatchMetaInfo);
                    }
                }
            }
            else
            {
                patchesToInstall = this.mMicrosoftPatchMetaInfoList;
            }
            return patchesToInstall;
        }

        /// <summary>
        /// In fallback mode only the fallback file is downloaded, on the same network base URI.
        /// </summary>
        internal override FileContentData FileContent
        {
            get
            {
                if (this.FallbackMode)
                {
                    return new FileContentData { ContentNetworkBaseUri = base.FileContent.ContentNetworkBaseUri, FileReferences = new FileReferenceData[] { FallbackPatchFileReference } };
                }

                if (UseApplicableContentOnly)
                {
                    return MsiPatchMetaInfo.GetApplicableContentData(this.mMicrosoftPatchMetaInfoList, base.FileContent);
                }

                return base.FileContent;
            }
            set
            {
                base.FileContent = value;
            }
        }

        internal List<MsiPatchMetaInfo> mMicrosoftPatchMetaInfoList = new List<MsiPatchMetaInfo>();
        public List<MsiPatchMetaInfo> MicrosoftPatchMetaInfoList { get { return mMicrosoftPatchMetaInfoList; } }
        internal void AddMicrosoftPatchMetaInfo(string xml, string fileName, long fileSize, SignatureData signatureData)
        {
            MsiPatchMetaInfo microsoftPatchMetaInfo = new MsiPatchMetaInfo(xml, fileName, fileSize, signatureData);
            this.mMicrosoftPatchMetaInfoList.Add(microsoftPatchMetaInfo);
        }

        public PatchingModel PatchingModel { get; set; }

        internal FallbackPatchData mFallbackPatch;
        internal FallbackPatchData FallbackPatch
        {
            get { return mFallbackPatch; }
            set { mFallbackPatch = value; }
        }

        internal FileReferenceData FallbackPatchFileReference { get; set; }

        /// <summary>
        /// Failures with these result codes don't switch to fallback mode, so the next attempt
        /// retries the normal patches.
        /// </summary>
        private static List<int> mFallbackExclusions = new List<int> { 1307, 1618, 1625, 1704, 1925 };

        internal override bool FallbackMode
        {
            get
            {
                int? fallbackTrigger;
                return GetFallbackMode(out fallbackTrigger);
            }
        }

        internal override Nullable<int> FallbackTrigger
        {
            get
            {
                int? fallbackTrigger;
                if (GetFallbackMode(out fallbackTrigger))
                {
                    return fallbackTrigger;
                }
                return null;
            }
        }

        /// <summary>
        /// Fallback applies when fallback content exists and the latest activity failed with a code
        /// not in the exclusion list. A failure with no result code also counts. After a success,
        /// the mode recorded on that activity is kept.
        /// </summary>
        private bool GetFallbackMode(out Nullable<int> fallbackTrigger)
        {
            fallbackTrigger = null;

            // If there is fallback content, and the last installation had a failure result code, then indicate Fallback Mode
            if (FallbackPatch != null)
            {
                InstallUpdateActivity latestActivity = this.GetLatestActivity();
                if (latestActivity == null)
                {
                    return false;
                }

                if (latestActivity.IsSuccessful)
                {
                    return latestActivity.FallbackMode; // false: when customer "repaired/reinstalled" the package
                }
                else if (latestActivity.ResultCode != null)
                {
                    if (mFallbackExclusions.Contains(latestActivity.ResultCode.Value))
                    {
                        // Skip fallback mode
                        return false;
                    }
                }

                // May be null when the failure had no result code.
                fallbackTrigger = latestActivity.ResultCode;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fallback mode counts only the fallback file. Otherwise it sums the sizes of the patches
        /// GetPatchesToInstall returns. With no patches the result is 0.
        /// </summary>
        public override long InstallableContentSizeInBytes
        {
            get
            {
                long size = 0;
                if (FallbackMode)
                {
                    size = FallbackPatchFileReference.FileSize;
                }
                else
                {
                    List<MsiPatchMetaInfo> patchesToInstall = GetPatchesToInstall();
                    foreach (MsiPatchMetaInfo msiPatchMetaInfo in patchesToInstall)
                    {
                        size += msiPatchMetaInfo.FileSize;
                    }
                }
                return size;
            }
        }

        public override TimeSpan? CalculateTimeEstimate()
        {
            return CalculateTimeEstimate((double)this.InstallableContentSizeInBytes);
        }
    }
}
