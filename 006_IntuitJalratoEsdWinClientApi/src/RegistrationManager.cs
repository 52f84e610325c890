/*
 * Registers and unregisters applications and their components, each in its own store folder.
 * `Register` computes the store folder, creates the store from the embedded schema if it is
 * missing, and then registers or re-registers the target. It then caches the ID, decides once
 * whether the application sends metrics, and logs the registration with its start and end times.
 * `IsRegistered` does not require the store to exist. Both `Unregister` overloads fail with
 * `ApplicationNotRegisteredException` when it is missing. Only `Register` logs its errors and
 * wraps non-API exceptions in `GeneralException`.
 */
using System;
using System.IO;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api
{
    /// <summary>
    /// Registers applications (and their components) for updates and notifications. The first
    /// registration of an application makes its persistent store.
    /// </summary>
    public static class RegistrationManager
    {
        /// <summary>
        /// One logger for this type, used by `Register` for its call trace and its errors.
        /// </summary>
        private static readonly ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>The application that this process works for, if known; errors are logged against it.</summary>
        public static string CachedApplicationId { get; set; }

        /// <summary>
        /// May be called again for the same application. The second call re-registers the existing
        /// target instead of adding another.
        /// </summary>
        public static void Register(ApplicationDescriptor applicationDescriptor)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), applicationDescriptor);
                ParamValidator.CheckIsNotNull(applicationDescriptor, "applicationDescriptor");
                // Taken before the store is created, so the logged activity's duration includes
                // creating the store.
                DateTime start = DateTime.Now;
                string applicationId = applicationDescriptor.ApplicationId;
                string directory = ApplicationDescriptor.GetPersistentStoreDirectory(applicationId);
                // An existing store is kept as it is. The schema is read and applied only when the
                // folder has no store.
                if (!ApplicationPersistenceManager.Instance.PersistentStoreExists(directory))
                {
                    ApplicationPersistenceManager.Instance.CreatePersistentStore(directory, ReadSchema());
                }
                DeliveryTargetDataAccessor accessor = new DeliveryTargetDataAccessor(directory);
                // Chooses the accessor call from the registration state in this application's own
                // store.
                if (accessor.IsDeliveryTargetRegistered(applicationId))
                {
                    accessor.ReregisterDeliveryTarget(applicationDescriptor);
                }
                else
                {
                    accessor.RegisterDeliveryTarget(applicationDescriptor);
                }
                // Set only after registration succeeded. A failure before this line leaves the
                // previous value.
                CachedApplicationId = applicationId;
                Configuration.ApplicationSettings settings = new Configuration.ApplicationSettings(applicationId);
                // Whether the application's activities go to the metrics server is drawn once, with
                // its sample percent as the chance.
                if (settings.IsMetricsSender == null)
                {
                    // Drawn only while the flag is undecided, so later registrations keep the
                    // first result. For example, `SamplePercent` 30 is true for values 0 to 29,
                    // about a 30% chance. 0 never selects and 100 always does.
                    settings.IsMetricsSender = new Random().Next(100) < settings.SamplePercent;
                }
                // Logs the registration after the flag is settled and passes that flag along.
                new DeliveryPackageDataAccessor(directory).LogRegistrationActivity(applicationId, start, DateTime.Now,
                    settings.IsMetricsSender);
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                // Keeps API exceptions as they are and wraps everything else, with the original
                // exception as the inner exception.
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                throw;
            }
        }

        public static bool IsRegistered(string applicationId)
        {
            // Rejects a null or empty ID before any path is built.
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            return new DeliveryTargetDataAccessor(ApplicationDescriptor.GetPersistentStoreDirectory(applicationId))
                .IsDeliveryTargetRegistered(applicationId);
        }

        public static void Unregister(string applicationId)
        {
            // Throws `ApplicationNotRegisteredException` when the store folder is missing, before
            // the accessor is created. There is no catch here, so other exceptions reach the
            // caller unwrapped.
            new DeliveryTargetDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId))
                .UnregisterDeliveryTarget(applicationId);
        }

        public static void Unregister(string applicationId, string componentId)
        {
            // The same store check as the application overload, then removes one component's
            // registration.
            new DeliveryTargetDataAccessor(ApplicationDescriptor.GetExistingPersistentStoreDirectory(applicationId))
                .UnregisterDeliveryTarget(applicationId, componentId);
        }

        /// <summary>The DDL of a new store, shipped in this assembly.</summary>
        private static string ReadSchema()
        {
            // Reads the embedded resource "Schema.sql" from this assembly. If it is absent, the
            // null stream makes the `StreamReader` constructor throw `ArgumentNullException`.
            using (Stream stream = typeof(RegistrationManager).Assembly.GetManifestResourceStream("Schema.sql"))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
