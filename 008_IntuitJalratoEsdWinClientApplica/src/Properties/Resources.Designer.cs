namespace Intuit.Jalrato.Esd.WinClient.Application.Update.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Intuit.Jalrato.Esd.WinClient.Application.Update.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license agreement was declined, so this update was not installed..
        /// </summary>
        internal static string DeclinedLicenseAgreementText {
            get {
                return ResourceManager.GetString("DeclinedLicenseAgreementText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This update has to be downloaded, but there is no Internet connection. It will be offered again later..
        /// </summary>
        internal static string DownloadRequiredNoInternetText {
            get {
                return ResourceManager.GetString("DownloadRequiredNoInternetText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your Internet connection has to be set up before updates can be checked for. Set it up now?.
        /// </summary>
        internal static string InternetConnectionSetupText {
            get {
                return ResourceManager.GetString("InternetConnectionSetupText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The computer could not be restarted. Please restart your computer to finish installing the updates..
        /// </summary>
        internal static string TellUserManuallyRestartComputerText {
            get {
                return ResourceManager.GetString("TellUserManuallyRestartComputerText", resourceCulture);
            }
        }
    }
}
