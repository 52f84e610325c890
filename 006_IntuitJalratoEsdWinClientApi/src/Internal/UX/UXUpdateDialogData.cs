/*
 * Carries the settings and results exchanged with the update dialog: flags such as critical-only
 * and startup mode, custom texts, the administrator requirement, the dialog result, and
 * per-component display properties keyed by component id. The copy constructor duplicates these
 * values but not the event subscribers. The dialog side reports back through
 * OnCustomMessageNavigated and OnUpdateInitiating, which take a window handle as a 64-bit number
 * and pass it to handlers wrapped in a Win32Window as the sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    [Serializable]
    public class UXUpdateDialogData : UXDialogData
    {
        public UXUpdateDialogData()
        {
        }

        /// <summary>
        /// dialogData must be non-null, and so must its PackageDisplayProperties, because Clone is
        /// called on it. Handlers attached to the two events stay with the source instance.
        /// </summary>
        public UXUpdateDialogData(UXUpdateDialogData dialogData)
            : base(dialogData)
        {
            this.mCriticalUpdatesOnly = dialogData.CriticalUpdatesOnly;
            this.mNotifyWhenNoUpdatesAvailable = dialogData.NotifyWhenNoUpdatesAvailable;
            this.mStartupMode = dialogData.StartupMode;
            // A null result stays null. Otherwise a new UpdateDialogResult is built from Status
            // and ExitNow, so the copy holds its own result object rather than the source's.
            if (dialogData.UpdateDialogResult != null)
            {
                this.mUpdateDialogResult = new UpdateDialogResult(dialogData.UpdateDialogResult.Status, dialogData.UpdateDialogResult.ExitNow);
            }
            this.mCustomCheckingForUpdatesText = dialogData.CustomCheckingForUpdatesText;
            this.mCustomHeaderText = dialogData.CustomHeaderText;
            this.mCustomSubHeaderText = dialogData.CustomSubHeaderText;
            this.mSkipUpdatesAvailableConfirmation = dialogData.SkipUpdatesAvailableConfirmation;
            this.mSkipSuccessConfirmation = dialogData.SkipSuccessConfirmation;
            this.mPackageDisplayProperties = dialogData.PackageDisplayProperties.Clone(); // Make a Deep Copy
            this.mCustomMessageUri = dialogData.CustomMessageUri;
            this.mRequiresAdministrator = dialogData.RequiresAdministrator;
            this.InitiallyHidden = dialogData.InitiallyHidden;
            this.ProcessToExitWhenUpdating = dialogData.ProcessToExitWhenUpdating;
        }

        private bool mCriticalUpdatesOnly;
        public bool CriticalUpdatesOnly
        {
            get
            {
                return mCriticalUpdatesOnly;
            }

            set
            {
                mCriticalUpdatesOnly = value;
            }
        }

        private bool mStartupMode;
        public bool StartupMode
        {
            get
            {
                return mStartupMode;
            }
            set
            {
                mStartupMode = value;
            }
        }

        /// <summary>
        /// Defaults to true, while the other boolean flags here default to false.
        /// </summary>
        private bool mNotifyWhenNoUpdatesAvailable = true;
        public bool NotifyWhenNoUpdatesAvailable
        {
            get
            {
                return mNotifyWhenNoUpdatesAvailable;
            }
            set
            {
                mNotifyWhenNoUpdatesAvailable = value;
            }
        }

        /// <summary>
        /// The custom texts start as empty strings rather than null, and stay non-null unless a
        /// caller assigns null.
        /// </summary>
        private string mCustomCheckingForUpdatesText = string.Empty;
        public string CustomCheckingForUpdatesText
        {
            get
            {
                return mCustomCheckingForUpdatesText;
            }
            set
            {
                mCustomCheckingForUpdatesText = value;
            }
        }

        private string mCustomHeaderText = string.Empty;
        public string CustomHeaderText
        {
            get
            {
                return mCustomHeaderText;
            }
            set
            {
                mCustomHeaderText = value;
            }
        }

        private string mCustomSubHeaderText = string.Empty;
        public string CustomSubHeaderText
        {
            get
            {
                return mCustomSubHeaderText;
            }
            set
            {
                mCustomSubHeaderText = value;
            }
        }

        private bool mSkipUpdatesAvailableConfirmation;
        public bool SkipUpdatesAvailableConfirmation
        {
            get
            {
                return mSkipUpdatesAvailableConfirmation;
            }
            set
            {
                mSkipUpdatesAvailableConfirmation = value;
            }
        }

        private bool mSkipSuccessConfirmation;
        public bool SkipSuccessConfirmation
        {
            get
            {
                return mSkipSuccessConfirmation;
            }
            set
            {
                mSkipSuccessConfirmation = value;
            }
        }

        /// <summary>
        /// Null until the dialog or a caller assigns a result.
        /// </summary>
        private UpdateDialogResult mUpdateDialogResult;
        public UpdateDialogResult UpdateDialogResult
        {
            get
            {
                return mUpdateDialogResult;
            }
            set
            {
                mUpdateDialogResult = value;
            }
        }

        private Uri mCustomMessageUri;
        public Uri CustomMessageUri
        {
            get
            {
                return mCustomMessageUri;
            }
            set
            {
                mCustomMessageUri = value;
            }
        }

        private bool mRequiresAdministrator;
        public bool RequiresAdministrator
        {
            get
            {
                return mRequiresAdministrator;
            }
            set
            {
                mRequiresAdministrator = value;
            }
        }
        
        public Boolean InitiallyHidden { get; set; }

        public Nullable<int> ProcessToExitWhenUpdating { get; set; }

        /// <summary>
        /// Finds the entry by componentId. An existing entry gets title, summary and link
        /// visibility overwritten in place, and its icon is left untouched. A missing id gets a new
        /// entry. Repeated calls with one id therefore never add a duplicate.
        /// </summary>
        public void OverridePackageDisplayProperties(string componentId, string displayTitle, string summary, bool releaseNotesLinkVisible)
        {
            PackageDisplayProperty packageDisplayProperty = null;

            if (mPackageDisplayProperties.Contains(componentId))
            {
                packageDisplayProperty = mPackageDisplayProperties[componentId];
                packageDisplayProperty.Title = displayTitle;
                packageDisplayProperty.Summary = summary;
                packageDisplayProperty.ReleaseNotesLinkVisible = releaseNotesLinkVisible;
            }
            else
            {
                packageDisplayProperty = new PackageDisplayProperty(componentId, displayTitle, summary, releaseNotesLinkVisible);
                mPackageDisplayProperties.Add(packageDisplayProperty);
            }
        }

        /// <summary>
        /// Initialized here so both override methods work on a default-constructed instance. The
        /// setter replaces the whole collection, so entries added earlier are dropped unless the
        /// new collection holds them.
        /// </summary>
        private PackageDisplayProperties mPackageDisplayProperties = new PackageDisplayProperties();


        public PackageDisplayProperties PackageDisplayProperties
        {
            get
            {
                return mPackageDisplayProperties;
            }
            set
            {
                mPackageDisplayProperties = value;
            }
        }

        /// <summary>
        /// Same lookup as OverridePackageDisplayProperties, but only for the icon. An existing
        /// entry keeps its title and summary, so the two methods can be called in either order for
        /// one component.
        /// </summary>
        public void SetDeliveryPackageIcon(string componentId, Icon icon)
        {
            PackageDisplayProperty packageDisplayProperty = null;

            if (mPackageDisplayProperties.Contains(componentId))
            {
                packageDisplayProperty = mPackageDisplayProperties[componentId];
                packageDisplayProperty.Icon = icon;
            }
            else
            {
                packageDisplayProperty = new PackageDisplayProperty(componentId, icon);
                mPackageDisplayProperties.Add(packageDisplayProperty);
            }
        }

        public event EventHandler<WebBrowserNavigatedEventArgs> CustomMessageNavigated;

        /// <summary>
        /// The handle arrives as a long and becomes an IntPtr. In a 32-bit process, a value beyond
        /// the 32-bit range makes that constructor throw OverflowException. Nothing happens when no
        /// handler is attached.
        /// </summary>
        public void OnCustomMessageNavigated(long ownerHandleInt64, Uri uri)
        {
            // Copy to a temporary variable to be thread-safe.
            EventHandler<WebBrowserNavigatedEventArgs> navigated = CustomMessageNavigated;
            if (navigated != null)
            {
                navigated(new Win32Window(new IntPtr(ownerHandleInt64)), new WebBrowserNavigatedEventArgs(uri));
            }
        }

        public event EventHandler<CancelEventArgs> UpdateInitiating;

        /// <summary>
        /// Returns false when no handler is attached. All handlers share one CancelEventArgs and
        /// run in subscription order, so the Cancel value left by the last handler decides the
        /// result.
        /// </summary>
        public bool OnUpdateInitiating(long ownerHandleInt64)
        {
            bool cancel = false;
            
            // Copy to a temporary variable to be thread-safe.
            EventHandler<CancelEventArgs> updateInitiating = UpdateInitiating;
            if (updateInitiating != null)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                updateInitiating(new Win32Window(new IntPtr(ownerHandleInt64)), cancelEventArgs);
                
                cancel = cancelEventArgs.Cancel;
            }

            return cancel;
        }
    }
}
