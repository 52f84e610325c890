/*
 * Carries the look of the update dialogs and the support and update-mode details they show, as
 * reference or nullable values where null means unset. Every property except
 * MaxDaysBetweenServerChecks has a private setter paired with an internal Set method. Code in this
 * assembly fills a descriptor, while callers outside it can only read it. The class is marked
 * serializable, so an instance can be passed or stored whole.
 */
using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// How the update dialogs look for an application (colours, images, fonts) and the support
    /// details they show. Every value is optional; an unset value keeps the dialogs' own default.
    /// </summary>
    [Serializable]
    public class UXSettingsDescriptor
    {
        /// <summary>
        /// Leaves every property at its default: null for strings, URIs, arrays and nullable
        /// values, and false for UpdatesByMailSupported.
        /// </summary>
        public UXSettingsDescriptor()
        {
        }

        public string AppIconLocation { get; private set; }
        /// <summary>
        /// Stores the value as given, and none of the Set methods validate, so empty or malformed
        /// text is kept.
        /// </summary>
        internal void SetAppIconLocation(string value) { AppIconLocation = value; }

        /// <summary>
        /// Colours are kept as text, and nothing here parses them.
        /// </summary>
        public string BackgroundColor { get; private set; }
        internal void SetBackgroundColor(string value) { BackgroundColor = value; }

        public string BackgroundImageLocation { get; private set; }
        internal void SetBackgroundImageLocation(string value) { BackgroundImageLocation = value; }

        /// <summary>
        /// Null means unset, which is different from ImageLayout.None.
        /// </summary>
        public ImageLayout? BackgroundImageLayout { get; private set; }
        internal void SetBackgroundImageLayout(ImageLayout? value) { BackgroundImageLayout = value; }

        public string BannerImageLocation { get; private set; }
        internal void SetBannerImageLocation(string value) { BannerImageLocation = value; }

        public FlatStyle? BaseFlatStyle { get; private set; }
        internal void SetBaseFlatStyle(FlatStyle? value) { BaseFlatStyle = value; }

        public string BaseFontFamilyName { get; private set; }
        internal void SetBaseFontFamilyName(string value) { BaseFontFamilyName = value; }

        /// <summary>
        /// There is no range check, so a zero or negative size is stored as it is.
        /// </summary>
        public float? BaseFontSizeInPoints { get; private set; }
        internal void SetBaseFontSizeInPoints(float? value) { BaseFontSizeInPoints = value; }

        public string ForegroundColor { get; private set; }
        internal void SetForegroundColor(string value) { ForegroundColor = value; }

        public string HighlightColor { get; private set; }
        internal void SetHighlightColor(string value) { HighlightColor = value; }

        /// <summary>
        /// Not checked against SupportedAutomaticUpdateSettings, so it may name a setting that is
        /// absent from that array.
        /// </summary>
        public AutomaticUpdateSetting? RecommendedAutomaticUpdateSetting { get; private set; }
        internal void SetRecommendedAutomaticUpdateSetting(AutomaticUpdateSetting? value) { RecommendedAutomaticUpdateSetting = value; }

        public AutomaticUpdateSetting[] SupportedAutomaticUpdateSettings { get; private set; }
        /// <summary>
        /// Keeps the caller's array reference, so later changes to its elements show through the
        /// getter.
        /// </summary>
        internal void SetSupportedAutomaticUpdateSettings(AutomaticUpdateSetting[] value) { SupportedAutomaticUpdateSettings = value; }

        public Uri UpdateWebsiteUri { get; private set; }
        internal void SetUpdateWebsiteUri(Uri value) { UpdateWebsiteUri = value; }

        /// <summary>
        /// A plain bool, so unlike its neighbours it has no unset state and reads false until it is
        /// set.
        /// </summary>
        public bool UpdatesByMailSupported { get; private set; }
        internal void SetUpdatesByMailSupported(bool value) { UpdatesByMailSupported = value; }

        public string UpdatesByMailPhoneNumber { get; private set; }
        internal void SetUpdatesByMailPhoneNumber(string value) { UpdatesByMailPhoneNumber = value; }

        public Uri PrivacyStatementUri { get; private set; }
        internal void SetPrivacyStatementUri(Uri value) { PrivacyStatementUri = value; }

        public Uri CustomerSupportWebsiteUri { get; private set; }
        internal void SetCustomerSupportWebsiteUri(Uri value) { CustomerSupportWebsiteUri = value; }

        public string CustomerSupportPhoneNumber { get; private set; }
        internal void SetCustomerSupportPhoneNumber(string value) { CustomerSupportPhoneNumber = value; }

        /// <summary>The longest time between checks for updates before the user is reminded.</summary>
        public int? MaxDaysBetweenServerChecks { get; set; }
    }
}
