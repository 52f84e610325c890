using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

using Intuit.Jalrato.Esd.Client.Common.Utilities;

using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
    /// <summary>
    /// Represents a Microsoft OS hotfix, patch, or service pack that has been installed on the machine that this code is running on.
    /// </summary>
    public class MicrosoftPatchInfo
    {
        /// <summary>
        /// Installed OS patch details, read through MsiHelper when the object is constructed.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private string mPatchCode;

        private string mProductCode;

        private string mDisplayName;

        private DateTime mInstallDate;

        private string mPatchCacheFile;

        private Uri mMoreInfoUri;

        private bool mRemovable;

        /// <summary>
        /// Both codes must be non-empty. All properties are read once here, and a property that
        /// cannot be read or parsed makes construction throw.
        /// </summary>
        internal MicrosoftPatchInfo( string productCode, string patchCode )
        {
            ParamValidator.CheckIsNotNullOrEmptyString(productCode, "productCode");
            ParamValidator.CheckIsNotNullOrEmptyString(patchCode, "patchCode");
            this.mProductCode = productCode;
            this.mPatchCode = patchCode;
            this.Initialize();
        }

        /// <summary>
        /// The MSI product code that this patch applies to.
        /// </summary>
        public string ProductCode
        {
            get
            {
                return this.mProductCode;
            }
        }

        /// <summary>
        /// The MSI patch code for this patch.
        /// </summary>
        public string PatchCode
        {
            get
            {
                return this.mPatchCode;
            }
        }

        /// <summary>
        /// Display name of the patch.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.mDisplayName;
            }
        }

        /// <summary>
        /// Returns when the patch was installed.
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                return this.mInstallDate;
            }
        }

        /// <summary>
        /// Gets the absolute path to the 'local cache' MSI file for this patch.
        /// </summary>
        public string PatchCacheFile
        {
            get
            {
                return this.mPatchCacheFile;
            }
        }
 
        /// <summary>
        /// For hotfixes, the web address for getting more information about the hotfix, or null if this info is not available.
        /// </summary>
        public Uri MoreInfoUri
        {
            get
            {
                return this.mMoreInfoUri;
            }
        }

        /// <summary>
        /// Whether or not the hotfix, service pack, or update can be removed using programmatic uninstall.
        /// </summary>
        public bool IsRemovable
        {
            get
            {
                return this.mRemovable;
            }
        }

        private void Initialize()
        {
            MsiHelper.GetPatchProperty(
                this.mProductCode, 
                this.mPatchCode, 
                MsiHelper.InstallProperty.DisplayName, 
                out this.mDisplayName);

            // The 'Install Date' is returned in a consistent format so converting 
            // this string manually way is more reliable than converting to another date.

            string dateString;

            MsiHelper.GetPatchProperty(
                this.mProductCode,
                this.mPatchCode,
                MsiHelper.InstallProperty.InstallDate,
                out dateString);

            // Expects a date string starting with yyyyMMdd. For example, "20120315" gives
            // 2012-03-15. A string shorter than 8 characters or containing non-digits throws.
            string xYear = dateString.Substring(0, 4);
            string xMonth = dateString.Substring(4, 2);
            string xDay = dateString.Substring(6, 2);

            this.mInstallDate = new DateTime(
                Convert.ToInt32(xYear, NumberFormatInfo.InvariantInfo),
                Convert.ToInt32(xMonth, NumberFormatInfo.InvariantInfo),
                Convert.ToInt32(xDay, NumberFormatInfo.InvariantInfo));

            MsiHelper.GetPatchProperty(
                this.mProductCode,
                this.mPatchCode,
                MsiHelper.InstallProperty.PatchCacheFile,
                out this.mPatchCacheFile);

            string url;

            MsiHelper.GetPatchProperty(
                this.mProductCode,
                this.mPatchCode,
                MsiHelper.InstallProperty.MoreInfoUrl,
                out url);

            // A missing or malformed URL leaves MoreInfoUri null and only logs a warning. It does
            // not fail construction.
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                try
                {
                    this.mMoreInfoUri = new Uri(url);
                }
                catch(Exception ex)
                {
                    mLog.Warning("Could not parse Microsoft patch 'MoreInfoUrl' property: '" + url + "'.", ex);
                }
            }
            else
            {
                mLog.Warning("Could not parse Microsoft patch 'MoreInfoUrl' property: '" + url + "'.");
            }

            string removableStr;

            MsiHelper.GetPatchProperty(
                this.mProductCode,
                this.mPatchCode,
                MsiHelper.InstallProperty.IsRemovable,
                out removableStr);

            // Only the exact string "1" counts as removable. Anything else, including null, gives
            // false.
            this.mRemovable = (removableStr == "1");
        }
    }
}
