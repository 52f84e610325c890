/*
 * Describes one application registered for updates and notifications: its identifier, components,
 * inactivity threshold, connection method, shared-downloads flag, reporter settings and UX
 * settings. The public constructor logs the call, checks its arguments and wraps any failure. The
 * internal parameterless constructor, `Initialize` and the internal `Set*` methods let code in
 * this assembly fill an instance without that logging and wrapping. The public property setters
 * call the same internal setters, so both paths validate in the same way. The static helpers map
 * an application ID to its store folder under the client data directory, and `FromDatabase` reads
 * a registered descriptor back through `DeliveryTargetDataAccessor`.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// An application that receives updates and notifications: its identity, its components, and
    /// how the update dialogs and reporters behave for it. Each registered application has its own
    /// persistent store (a folder holding its database).
    /// </summary>
    /// <seealso cref="RegistrationManager"/>
    public sealed class ApplicationDescriptor : DeliveryTarget
    {
        /// <summary>
        /// One logger per type, keyed on the declaring type. The constructor uses it for its call
        /// trace and its error log.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private string mApplicationId;
        /// <summary>
        /// Starts as an empty collection, so `Components` is non-null until `SetComponents`
        /// replaces it. `SetComponents` stores the given reference, so later changes by its caller
        /// show here.
        /// </summary>
        private Collection<ComponentDescriptor> mComponents = new Collection<ComponentDescriptor>();
        private int mInactiveIfNotUsedDays;
        private InternetConnectionMethod mInternetConnectionMethod = InternetConnectionMethod.Default;
        private bool mSharedDownloadsFeatureEnabled;
        private ReporterSettingsDescriptor mReporterSettings;
        private UXSettingsDescriptor mUXSettings;

        /// <summary>
        /// Leaves `ApplicationId` and the other fields unset until `Initialize` or the setters run.
        /// </summary>
        internal ApplicationDescriptor()
        {
        }

        public ApplicationDescriptor(string applicationId, string domain, string name, string displayName, string version,
            ReporterSettingsDescriptor reporterSettings)
        {
            // Every failure below goes through the catch, so callers of this constructor only see
            // exceptions derived from `BaseException`.
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), applicationId, domain, name, displayName, version);
                // `reporterSettings` is checked here and not in `Initialize`, so internal callers
                // of `Initialize` can pass null.
                ParamValidator.CheckIsNotNull(reporterSettings, "reporterSettings");
                Initialize(applicationId, domain, name, displayName, version, reporterSettings);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                // A `BaseException` is rethrown with `throw;`, which keeps its stack trace.
                // Anything else becomes a `GeneralException` that keeps the original as its inner
                // exception.
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                throw;
            }
        }

        internal void Initialize(string applicationId, string domain, string name, string displayName, string version,
            ReporterSettingsDescriptor reporterSettings)
        {
            // The ID check comes before any assignment, so a null or empty ID throws and leaves
            // every field as it was.
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            mApplicationId = applicationId;
            Domain = domain;
            Name = name;
            // A null display name falls back to the name. For example, name "App" with display
            // name null gives the display name "App".
            SetDisplayName(displayName ?? name);
            Version = version;
            mReporterSettings = reporterSettings;
        }

        public string ApplicationId
        {
            get { return mApplicationId; }
        }

        public Collection<ComponentDescriptor> Components
        {
            get { return mComponents; }
        }

        internal void SetComponents(Collection<ComponentDescriptor> components)
        {
            mComponents = components;
        }

        /// <summary>Days without use after which the application counts as inactive (0: never).</summary>
        public int InactiveIfNotUsedDays
        {
            get { return mInactiveIfNotUsedDays; }
            set { SetInactiveIfNotUsedDays(value); }
        }

        internal void SetInactiveIfNotUsedDays(int value)
        {
            // Zero is accepted and negatives are rejected. For example, -1 throws and keeps the
            // previous value.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("InactiveIfNotUsedDays");
            }
            mInactiveIfNotUsedDays = value;
        }

        public InternetConnectionMethod InternetConnectionMethod
        {
            get { return mInternetConnectionMethod; }
            set { SetInternetConnectionMethod(value); }
        }

        internal void SetInternetConnectionMethod(InternetConnectionMethod value)
        {
            ParamValidator.CheckIsValidEnum(value, "InternetConnectionMethod");
            mInternetConnectionMethod = value;
        }

        public bool SharedDownloadsFeatureEnabled
        {
            get { return mSharedDownloadsFeatureEnabled; }
            set { SetSharedDownloadsFeatureEnabled(value); }
        }

        internal void SetSharedDownloadsFeatureEnabled(bool value)
        {
            mSharedDownloadsFeatureEnabled = value;
        }

        public ReporterSettingsDescriptor ReporterSettings
        {
            get { return mReporterSettings; }
            set
            {
                // Unlike `UXSettings`, which accepts null, reporter settings cannot be cleared
                // through this setter.
                ParamValidator.CheckIsNotNull(value, "ReporterSettings");
                mReporterSettings = value;
            }
        }

        public UXSettingsDescriptor UXSettings
        {
            get { return mUXSettings; }
            set { SetUXSettings(value); }
        }

        internal void SetUXSettings(UXSettingsDescriptor value)
        {
            mUXSettings = value;
        }

        /// <summary>The folder of the application's persistent store, whether or not it exists yet.</summary>
        internal static string GetPersistentStoreDirectory(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            // Only builds the path and does not touch the disk. For example, ID "X" gives <data
            // directory>/Applications/X.
            return Path.Combine(Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Applications"), applicationId);
        }

        /// <summary>The folder of the application's persistent store; the application must be registered.</summary>
        internal static string GetExistingPersistentStoreDirectory(string applicationId)
        {
            string directory = GetPersistentStoreDirectory(applicationId);
            // Only the existence of the store is checked here. Whether the application's row is
            // still registered is decided by the callers, for example `FromDatabase`.
            if (!ApplicationPersistenceManager.Instance.PersistentStoreExists(directory))
            {
                throw new ApplicationNotRegisteredException(applicationId);
            }
            return directory;
        }

        /// <summary>Reads the registered application, with its registered components, from its store.</summary>
        public static ApplicationDescriptor FromDatabase(string applicationId)
        {
            DeliveryTargetDataAccessor accessor = new DeliveryTargetDataAccessor(GetExistingPersistentStoreDirectory(applicationId));
            // Scans every registered application in the store and compares IDs with ordinal,
            // case-sensitive equality. A store with no matching application throws the same
            // exception as a missing store.
            foreach (ApplicationDescriptor application in accessor.GetRegisteredApplications())
            {
                if (application.ApplicationId == applicationId)
                {
                    return application;
                }
            }
            throw new ApplicationNotRegisteredException(applicationId);
        }

        /// <summary>Whether the application is installed, by the same rule as a component.</summary>
        internal static bool IsInstalled(string applicationId)
        {
            // The application ID is passed to the component rule as if it were a component ID.
            return ComponentDescriptor.IsInstalled(applicationId);
        }
    }
}
