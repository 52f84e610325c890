using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess
{
   /// <summary>
   /// Encapsulates data access logic for publishing.
   /// </summary>
   /// <remarks>
   /// Documentation for this class is generated from the associated XML comments. The names of important data containers
   /// and UI will need to be updated to reflect naming in resp. client project.
   /// </remarks>
   internal partial class DeliveryTargetDataAccessor : DeliveryTargetBaseDataAccessor
   {
      #region Constants (private)

      /// <summary>
      /// The default author phase to which the application can publish AU packages.
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private const int DEFAULT_APPLICATION_AUTHOR_PHASE = 0;

      /// <summary>
      /// The default test phase to which the application can publish AU packages.
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private const int DEFAULT_APPLICATION_TEST_PHASE = 0;

      /// <summary>
      /// The default verified phase to which the application can publish AU packages.
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private const int DEFAULT_APPLICATION_VERIFIED_PHASE = 0;

      /// <summary>
      /// The default live phase to which the application can publish AU packages.
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private const int DEFAULT_APPLICATION_LIVE_PHASE = 1;

      /// <summary>
      /// The time-of-day format
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private const String TIME_OF_DAY_FORMAT = "HHmm"; // HHmm

      #endregion

      #region Fields (private static)

      /// <summary>
      /// There is one logger for the class, shared by all instances. In the code shown it is used
      /// only for warnings about UX settings that could not be applied.
      /// </summary>
      private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

      #endregion

      #region Constructors (internal)

      /// <summary>
      /// Initializes a new instance of the DeliveryTargetDataAccessor class.
      /// </summary>
      /// <param name="directory">The directory containing the plugin repository database.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal DeliveryTargetDataAccessor(String directory)
         : base(directory)
      {
      }

      #endregion

      #region Methods (internal)

      /// <summary>
      /// Registers a delivery target.
      /// </summary>
      /// <param name="applicationDescriptor">The application descriptor representing the delivery target.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void RegisterDeliveryTarget(ApplicationDescriptor applicationDescriptor)
      {
         // A null descriptor fails before any SQL is built, so nothing is written.
         ParamValidator.CheckIsNotNull(applicationDescriptor, "applicationDescriptor");

         #region SQL BEGIN

			/*** The "hidden" logic encapsulated here is that the application ID must also be unique across all components ***/
         String sqlStatement = "" +
            "INSERT INTO DeliveryTarget" +
               "(Domain, Name, DisplayName, Version, " +
               "AuthorPhase, TestPhase, " +
               " VerifiedPhase, LivePhase) " +
               "VALUES(" +
               SqlFormatter.FormatString(applicationDescriptor.Domain) + "," +
               SqlFormatter.FormatString(applicationDescriptor.Name) + "," +
               SqlFormatter.FormatString(applicationDescriptor.DisplayName) + "," +
               SqlFormatter.FormatString(applicationDescriptor.Version) + "," +
               DEFAULT_APPLICATION_AUTHOR_PHASE + "," +
               DEFAULT_APPLICATION_TEST_PHASE + "," +
               DEFAULT_APPLICATION_VERIFIED_PHASE + "," +
               DEFAULT_APPLICATION_LIVE_PHASE +
               ");" +
            "INSERT INTO Application " +
               "(DeliveryTargetId, ApplicationId, SharedDownloadsFeatureEnabled, " +
               " InactiveIfNotUsedDays, InternetConnectionMethod, InstallLoggingMode, ServerLoggingMode) " +
               "VALUES(last_insert_rowid()," +
               SqlFormatter.FormatString(applicationDescriptor.ApplicationId) + "," +
               SqlFormatter.FormatBoolean(applicationDescriptor.SharedDownloadsFeatureEnabled) + "," +
               applicationDescriptor.InactiveIfNotUsedDays + "," +
               SqlFormatter.FormatString(applicationDescriptor.InternetConnectionMethod.ToString()) + "," +
               SqlFormatter.FormatString(InstallLoggingMode.Off.ToString()) + "," +
               SqlFormatter.FormatString(ServerLoggingMode.Disabled.ToString()) +
               ");";

         #endregion

         #region Component logic

         foreach (ComponentDescriptor component in applicationDescriptor.Components)
         {
            // The Component insert must come straight after its DeliveryTarget insert, because
            // last_insert_rowid() returns the Id of the DeliveryTarget row just written. Any
            // statement placed between the two would link the component to the wrong row.
            sqlStatement +=
               "INSERT INTO DeliveryTarget" +
                  "(Domain, ParentName, Name, DisplayName, " +
                  " Version, AuthorPhase, TestPhase, VerifiedPhase, LivePhase) " +
                  "VALUES(" +
                  SqlFormatter.FormatString(component.Domain) + "," +
                  SqlFormatter.FormatNonNullableString(applicationDescriptor.Name) + "," +
                  SqlFormatter.FormatString(component.Name) + "," +
                  SqlFormatter.FormatString(component.DisplayName) + "," +
                  SqlFormatter.FormatString(component.Version) + "," +
                  DEFAULT_APPLICATION_AUTHOR_PHASE + "," +
                  DEFAULT_APPLICATION_TEST_PHASE + "," +
                  DEFAULT_APPLICATION_VERIFIED_PHASE + "," +
                  DEFAULT_APPLICATION_LIVE_PHASE +
                  ");" +
               "INSERT INTO Component " +
                  "(DeliveryTargetId, ApplicationId, ComponentId, Enabled, " +
                  "AutomaticUpdateSetting) " +
                  "VALUES(last_insert_rowid()," +
                  SqlFormatter.FormatString(applicationDescriptor.ApplicationId) + "," +
                  SqlFormatter.FormatString(component.GetComponentId()) + "," +
                  SqlFormatter.FormatBoolean(component.GetEnabled()) + "," +
                  SqlFormatter.FormatString((component.AutomaticUpdateSetting.HasValue) ? (component.AutomaticUpdateSetting.ToString()) : (null)) + 
                  ");";
         }
         #endregion

         #region SQL END

         // The application rows and all component rows go to the store as one batch in a single
         // call. Reporter and UX settings are written afterwards by separate statements, so they
         // can only refer to the Application row once this call has completed.
         mPersistenceHelper.ExecuteNonQuery(sqlStatement);

         #endregion

         #region ESD Reporter Settings

         // SetReporterSettings issues an UPDATE only. It changes something only if a
         // ReporterSettings row already exists for the new Application row. No row is inserted
         // here.
         SetReporterSettings(applicationDescriptor.ApplicationId, applicationDescriptor.ReporterSettings);

         #endregion

         #region Custom User Experience Settings

         // SetUXSettings likewise only updates an existing UXSettings row, and a null UXSettings
         // is written as all-default values.
         SetUXSettings(applicationDescriptor.ApplicationId, applicationDescriptor.UXSettings);

         #endregion
      }

      /// <summary>
      /// Updates an application that is already registered so it matches the given descriptor.
      /// Components are matched by component ID. Components missing from the descriptor are flagged
      /// as unregistered, matched ones are updated and new ones are inserted. Phase columns are
      /// left as they are for existing rows.
      /// </summary>
      internal void ReregisterDeliveryTarget(ApplicationDescriptor applicationDescriptor)

      {
         /// Assumptions:
         /// Recent attempt to register has failed with ComponentRegisteredException.
         /// One or more components in DeliveryTarget have changed (usually the ID
         /// has stayed the same).
         /// 
         /// Steps:
         /// 1.  Update DeliveryTarget row for application with "non-immutable" values.
         /// 2.  Update Application row for application with "non-immutable" values.
         /// 3.  Eliminate components that are no longer in the DeliveryTarget table.
         /// 4.  Insert components that do not yet have an entry in the DeliveryTarget table.
         /// 5.  Update all components in DeliveryTarget and Component with
         /// "non-immutable" values.

         ParamValidator.CheckIsNotNull(applicationDescriptor, "applicationDescriptor");
         // Every statement below is keyed by this application ID rather than by name, so the name,
         // domain and version can change freely during reregistration.
         String appId = applicationDescriptor.ApplicationId;

         // Steps 1 and 2
         #region SQL BEGIN

         /*** The "hidden" logic encapsulated here is that the application ID must also be unique across all components ***/
         String sqlStatement = 
            "UPDATE DeliveryTarget " +
            " SET Domain = " + SqlFormatter.FormatString(applicationDescriptor.Domain) + ", " +
            " Name = " + SqlFormatter.FormatString(applicationDescriptor.Name) + ", " +
            " DisplayName = " + SqlFormatter.FormatString(applicationDescriptor.DisplayName) + ", " +
            " Version = " + SqlFormatter.FormatString(applicationDescriptor.Version) + " " + 
            " WHERE Id = (SELECT DeliveryTargetId FROM Application " + 
               "   WHERE ApplicationId = " + SqlFormatter.FormatString(appId) + ");" +
            "UPDATE Application " +
            " SET SharedDownloadsFeatureEnabled = " + SqlFormatter.FormatBoolean(applicationDescriptor.SharedDownloadsFeatureEnabled) + ", " +
            " InactiveIfNotUsedDays = " + applicationDescriptor.InactiveIfNotUsedDays + ", " +
            " InternetConnectionMethod = " + SqlFormatter.FormatString(applicationDescriptor.InternetConnectionMethod.ToString()) + 
            "    WHERE ApplicationId = " + SqlFormatter.FormatString(appId) + ";";

         #endregion

         Collection<ComponentDescriptor> newComponentList = applicationDescriptor.Components;
         // This list is read before any of the batched statements run, and it holds only
         // components whose DeliveryTarget row has Unregistered = 0. A component that was
         // unregistered earlier and now comes back is therefore not matched below: it gets a fresh
         // DeliveryTarget and Component pair.
         Collection<ComponentDescriptor> oldComponentList = GetRegisteredComponents(appId);

         // Steps 3, 4, and 5
         sqlStatement += DeleteComponents(appId, newComponentList, oldComponentList);
         // The unregister statements are appended ahead of the update and insert statements, so
         // the whole batch runs in that order in the single call below.
         sqlStatement += UpdateOrInsertComponents(appId, applicationDescriptor.Name, newComponentList, oldComponentList);

         #region SQL END

         // Everything built for steps 1 to 5 runs in one call. Nothing in the store changes until
         // this point, even though the old component list was read earlier.
         mPersistenceHelper.ExecuteNonQuery(sqlStatement);

         #endregion

         #region ESD Reporter Settings

         // Reporter settings are rewritten after the batch, in the same way as during
         // registration.
         SetReporterSettings(applicationDescriptor.ApplicationId, applicationDescriptor.ReporterSettings);
         
         #endregion

         #region Custom User Experience Settings

         // UX settings are rewritten as well. A null UXSettings resets every UX column to its
         // default.
         SetUXSettings(applicationDescriptor.ApplicationId, applicationDescriptor.UXSettings);

         #endregion
      }

      /// <summary>
      /// Step 3 of ReregisterDeliveryTarget
      /// Eliminate components that are no longer in the DeliveryTarget table.
      /// Components stay in the DeliveryTarget table and we don't want to delete
      /// that information ever.  We just mark the component as "unregistered".
      /// </summary>
      /// <param name="applicationId"></param>
      /// <param name="newComponentList"></param>
      /// <param name="oldComponentList"></param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private static String DeleteComponents(String applicationId, Collection<ComponentDescriptor> newComponentList,
         Collection<ComponentDescriptor> oldComponentList)
      {
         // Returns only SQL text. An empty string means no component needs to be flagged.
         String sqlStatement = "";
         Boolean foundComponent;
         // Every old component is compared with every new one. The cost grows with the product of
         // the two list sizes, and nothing is produced when the old list is empty.
         foreach (ComponentDescriptor oldComponent in oldComponentList)
         {
            foundComponent = false;

            foreach (ComponentDescriptor newComponent in newComponentList)
            {
               // Components are matched by component ID alone, so a component whose name or
               // version changed still counts as the same one.
               if (oldComponent.GetComponentId().Equals(newComponent.GetComponentId()))
               {
                  foundComponent = true;
                  break;
               }
            }

            // We're using flags to preserve information
            if (!foundComponent)
            {
               // The DeliveryTarget row is only flagged, never deleted, so its phase and
               // last-check values survive. The Component row is left untouched.
               sqlStatement +=
                  "UPDATE DeliveryTarget " +
                    " SET Unregistered = 1 " +
                    " WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component " +
                      "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
                      "    AND ComponentId = " + SqlFormatter.FormatString(oldComponent.GetComponentId()) + ");";
            }
         }

         return sqlStatement;

      }

      /// <summary>
      /// Step 4 and 5 of ReregisterDeliveryTarget.
      /// Insert components that do not yet have an entry in the DeliveryTarget table.
      /// Then, update all components in DeliveryTarget and Component
      /// with "non-immutable" values.
      /// </summary>
      /// <param name="newComponentList"></param>
      /// <param name="oldComponentList"></param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      private static String UpdateOrInsertComponents(String applicationId, String applicationName, Collection<ComponentDescriptor> newComponentList, 
         Collection<ComponentDescriptor> oldComponentList)
      {
         // Returns only SQL text, and it is empty when the new list is empty.
         String sqlStatement = "";
         Boolean insert; // Distinguish update from insert executing same loop

         foreach (ComponentDescriptor newComponent in newComponentList)
         {
            insert = false;

            foreach (ComponentDescriptor oldComponent in oldComponentList)
            {
               // A match means the component already has rows. Both its DeliveryTarget and
               // Component rows are rewritten with the new values, and its phase columns are kept.
               if (newComponent.GetComponentId().Equals(oldComponent.GetComponentId()))
               {
                  // Update
                  sqlStatement += "UPDATE DeliveryTarget " +
                     " SET Domain = " + SqlFormatter.FormatString(newComponent.Domain) + ", " +
                     " ParentName = " + SqlFormatter.FormatNonNullableString(applicationName) + ", " +
                     " Name = " + SqlFormatter.FormatString(newComponent.Name) + ", " +
                     " DisplayName = " + SqlFormatter.FormatString(newComponent.DisplayName) + ", " +
                     " Version = " + SqlFormatter.FormatString(newComponent.Version) + " " + 
                     " WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component " + 
                     "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
                     "    AND ComponentId = " + SqlFormatter.FormatString(newComponent.GetComponentId()) + ");";
                  sqlStatement +=
                     "UPDATE Component " +
                     " SET Enabled = " + SqlFormatter.FormatBoolean(newComponent.GetEnabled()) + ", " +
                     " AutomaticUpdateSetting = " + SqlFormatter.FormatString((newComponent.AutomaticUpdateSetting.HasValue) ? (newComponent.AutomaticUpdateSetting.ToString()) : (null)) +
                     "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
                     "    AND ComponentId = " + SqlFormatter.FormatString(newComponent.GetComponentId()) + ";"; 
                        
                  // True here means a match was found and updated, so the insert branch below is
                  // skipped for this component.
                  insert = true;
                  break;
               }
            }

            // If there is no match, we're inserting a new component with
            // its own row in both DeliveryTarget and Component tables.
            if (!insert)
            {
               // The new component gets the same default phases as a first registration. Its
               // Component insert has to follow its DeliveryTarget insert directly, for the same
               // last_insert_rowid() reason.
               sqlStatement +=
                  "INSERT INTO DeliveryTarget" +
                     "(Domain, ParentName, Name, DisplayName, " +
                     "    Version, AuthorPhase, TestPhase, VerifiedPhase, LivePhase) " + 
                     "VALUES(" +
                     SqlFormatter.FormatString(newComponent.Domain) + "," +
                     SqlFormatter.FormatNonNullableString(applicationName) + "," +
                     SqlFormatter.FormatString(newComponent.Name) + "," +
                     SqlFormatter.FormatString(newComponent.DisplayName) + "," +
                     SqlFormatter.FormatString(newComponent.Version) + "," +
                     DEFAULT_APPLICATION_AUTHOR_PHASE + "," +
                     DEFAULT_APPLICATION_TEST_PHASE + "," +
                     DEFAULT_APPLICATION_VERIFIED_PHASE + "," +
                     DEFAULT_APPLICATION_LIVE_PHASE +
                     ");" +
                  "INSERT INTO Component " +
                     "(DeliveryTargetId, ApplicationId, ComponentId, Enabled, " +
                     "AutomaticUpdateSetting) " +
                     "VALUES(last_insert_rowid()," +
                     SqlFormatter.FormatString(applicationId) + "," +
                     SqlFormatter.FormatString(newComponent.GetComponentId()) + "," +
                     SqlFormatter.FormatBoolean(newComponent.GetEnabled()) + "," +
                     SqlFormatter.FormatString((newComponent.AutomaticUpdateSetting.HasValue) ? (newComponent.AutomaticUpdateSetting.ToString()) : (null)) + 
                     ");";
            }
         }

         return sqlStatement;
      }

      /// <summary>
      /// Unregisters a delivery target.
      /// </summary>
      /// <param name="applicationId">The application ID of the application to unregister.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void UnregisterDeliveryTarget(String applicationId)               
      {
         // Both the application's own row and the rows of all its components are flagged, so none
         // of them counts as registered afterwards. The rows themselves stay in the store.
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL BEGIN

         /*** The "hidden" logic encapsulated here is that the application ID must also be unique across all components ***/
         String sqlStatement = 
            "UPDATE DeliveryTarget " +
            "SET Unregistered = 1 " +
            " WHERE (Id IN (SELECT DeliveryTargetId FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ") OR " +
            "        Id IN (SELECT DeliveryTargetId FROM Component " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + "));";
         #endregion

         #region SQL END

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);

         #endregion

      }

      /// <summary>
      /// Unregisters a component otherwise known as a delivery target.
      /// </summary>
      /// <example>
      /// <code>
      /// DeliveryTargetDataAccessor.UnregisterDeliveryTarget(applicationId, componentId);
      /// </code>
      /// </example>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void UnregisterDeliveryTarget(String applicationId, String componentId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         // This flags only the one component. The application and its other components stay
         // registered.
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         #region SQL BEGIN

         /*** The "hidden" logic encapsulated here is that the application ID must also be unique across all components ***/
         String sqlStatement = "" +
            "UPDATE DeliveryTarget " +
            "SET Unregistered = 1 " +
            " WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
            "    AND ComponentId = " + SqlFormatter.FormatString(componentId) +
            ");";

         #endregion

         #region SQL END

        mPersistenceHelper.ExecuteNonQuery(sqlStatement);

        #endregion
      }

      /// <summary>
      /// Determines whether a delivery target is registered.
      /// </summary>
      /// <param name="applicationId">The application ID of the delivery target.</param>
      /// <returns>True if the specified delivery target is registered; otherwise, false.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal Boolean IsDeliveryTargetRegistered(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         // When no store exists in the directory, the method answers false without running any
         // query.
         if (!ApplicationPersistenceManager.Instance.PersistentStoreExists(mDirectory)) return false;
         
         #region SQL

         String sqlStatement = "" +
            "SELECT a.ApplicationId FROM DeliveryTarget AS dt, Application AS a " +
            " WHERE dt.Id = a.DeliveryTargetId " +
            "   AND a.ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
            "    AND dt.Unregistered = 0;";

         #endregion

         // Any non-null scalar means at least one registered row matched. The value itself is not
         // used.
         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return (queryResult != null);
      }

      /// <summary>
      /// Determines whether a delivery target is registered.
      /// </summary>
      /// <param name="applicationId">The application ID of the delivery target.</param>
      /// <param name="componentId">The component ID of the delivery target.</param>
      /// <returns>True if the specified delivery target is registered; otherwise, false.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal Boolean IsDeliveryTargetRegistered(String applicationId, String componentId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         // When there is no store, the method answers false, the same as in the application
         // overload.
         if (!ApplicationPersistenceManager.Instance.PersistentStoreExists(mDirectory)) return false;

         #region SQL

         String sqlStatement = "" +
            "SELECT c.ApplicationId FROM DeliveryTarget AS dt, Component AS c " +
            " WHERE dt.Id = c.DeliveryTargetId " +
            "   AND c.ApplicationId = " + SqlFormatter.FormatString(applicationId) + 
            "    AND c.ComponentId = " + SqlFormatter.FormatString(componentId) + 
            "    AND dt.Unregistered = 0;";

         #endregion

         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return (queryResult != null);
      }

      /// <summary>
      /// Gets the registered applications.
      /// </summary>
      /// <returns>A collection of ApplicationDescriptor objects.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging.ApiLogger.Info(System.String,System.String)", Justification = "Not real user-facing message, just logging.")]
      [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging.ApiLogger.Info(System.String)", Justification = "Not real user-facing message, just logging.")]
      internal ApplicationDescriptor[] GetRegisteredApplications()
      {
         #region SQL

         String sqlStatement = "" +
            "SELECT dt.Domain, dt.Name, dt.DisplayName, dt.Version, a.ApplicationId, a.SharedDownloadsFeatureEnabled, a.InactiveIfNotUsedDays, a.InternetConnectionMethod " +
            " FROM DeliveryTarget AS dt, Application AS a " +
            " WHERE dt.Id = a.DeliveryTargetId " +
            "   AND dt.Unregistered = 0;";

         #endregion

         // Only applications whose DeliveryTarget row is not flagged as unregistered are returned.
         // An empty result gives an empty array, never null.
         List<object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);

         ApplicationDescriptor[] applications = new ApplicationDescriptor[queryResult.Count];
         for (Int32 i = 0; i < queryResult.Count; i++)
         {
            String domain = queryResult[i][0].ToString();
            String name = queryResult[i][1].ToString();
            String displayName = queryResult[i][2].ToString();
            String version = queryResult[i][3].ToString();
            String applicationId = queryResult[i][4].ToString();
            // This converts with the invariant culture, so the stored flag is read the same way on
            // every locale.
            Boolean sharedDownloadsFeatureEnabled = Convert.ToBoolean(queryResult[i][5], CultureInfo.InvariantCulture);

            // Reporter settings are read per application. GetReporterSettings takes the first row
            // it gets back, so every registered application is expected to have a ReporterSettings
            // row.
            ReporterSettingsDescriptor settings = GetReporterSettings(applicationId);

            ApplicationDescriptor application = new ApplicationDescriptor();
            application.Initialize(applicationId, domain, name, displayName, version, settings);
            // The direct cast needs the stored value to come back as an Int32 object. A value of
            // any other numeric type would throw here.
            application.SetInactiveIfNotUsedDays((Int32)queryResult[i][6]);
            // A NULL connection method leaves the descriptor's own default in place. The parse
            // ignores case.
            if (queryResult[i][7] != null)
            {
               application.SetInternetConnectionMethod((InternetConnectionMethod)Enum.Parse(typeof(InternetConnectionMethod), queryResult[i][7].ToString(), true));
            }            
            application.SetSharedDownloadsFeatureEnabled(sharedDownloadsFeatureEnabled);
            // The components come from a separate query, and they include only the ones that are
            // still registered.
            application.SetComponents(GetRegisteredComponents(applicationId));
            application.SetUXSettings(GetUXSettings(applicationId));
            
            applications[i] = application;
         }

         return applications;
      }


      /// <summary>
      /// Provides a collection containing all registered components of an application.
      /// </summary>
      /// <param name="applicationId">The application ID that the component belongs to.</param>
      /// <returns>A collection of components.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      private Collection<ComponentDescriptor> GetRegisteredComponents(String applicationId)
      {
         #region SQL

         // Only components with Unregistered = 0 are returned, so callers never see flagged
         // components.
         String sqlStatement = "" +
            "SELECT dt.Domain, dt.ParentName, dt.Name, dt.DisplayName, dt.Version, c.ComponentId, c.Enabled, c.AutomaticUpdateSetting " +
            " FROM DeliveryTarget AS dt, Component AS c " +
            " WHERE dt.Id = c.DeliveryTargetId " +
            "   AND dt.Unregistered = 0 " +
            "   AND c.ApplicationId = " + SqlFormatter.FormatString(applicationId);

         #endregion

         List<object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);

         Collection<ComponentDescriptor> components = new Collection<ComponentDescriptor>();
         for (Int32 i = 0; i < queryResult.Count; i++)
         {
            String domain = queryResult[i][0].ToString();
            String parentName = queryResult[i][1].ToString();
            String name = queryResult[i][2].ToString();
            String displayName = queryResult[i][3].ToString();
            String version = queryResult[i][4].ToString();
            String componentId = queryResult[i][5].ToString();

            ComponentDescriptor component = new ComponentDescriptor(componentId, domain, name, displayName, version);
            component.ParentName = parentName;
            // The direct cast needs the store to return the Enabled column as a Boolean.
            component.SetEnabled((Boolean)queryResult[i][6]);
            // A NULL setting leaves the component without its own automatic update setting. The
            // value is parsed ignoring case.
            if (queryResult[i][7] != null)
            {
               component.SetAutomaticUpdateSetting((AutomaticUpdateSetting)Enum.Parse(typeof(AutomaticUpdateSetting), queryResult[i][7].ToString(), true));
            }
            components.Add(component);
         }

         return components;
      }
           

      /// <summary>
      /// Determines whether the application supports the specified phase.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="phase">The phase.</param>
      /// <returns>True if the phase is supported; otherwise, false.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal Boolean IsPhaseSupported(String applicationId, DeliveryPackagePublishingPhase phase)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         // The column name comes from the enum member name. For example, a phase named Live reads
         // the LivePhase column, so the phase names and the column names must stay identical.
         String phaseColumn = phase.ToString() + "Phase";

         #region SQL

         String sqlStatement = "" +
            "SELECT dt." + phaseColumn + " FROM DeliveryTarget AS dt, Application AS a " +
            " WHERE dt.Id = a.DeliveryTargetId " +
            "   AND a.ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // Unlike the component overload, this query does not filter on Unregistered. Casting the
         // scalar assumes the application row exists.
         return (Boolean)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
      }

      /// <summary>
      /// Determines whether the component supports the specified phase.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="componentId">The component ID of the component.</param>
      /// <param name="phase">The phase.</param>
      /// <returns>True if the phase is supported; otherwise, false.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal Boolean IsPhaseSupported(String applicationId, String componentId, DeliveryPackagePublishingPhase phase)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");
         
         String phaseColumn = phase.ToString() + "Phase";

         #region SQL

         String sqlStatement = "" +
            "SELECT dt." + phaseColumn + " FROM DeliveryTarget AS dt, Component AS c " +
            " WHERE dt.Id = c.DeliveryTargetId " +
            "   AND dt.Unregistered = 0 " +
            "   AND c.ComponentId = " + SqlFormatter.FormatString(componentId) +
            "   AND c.ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // A null result means there is no registered component with these IDs, and that is
         // reported as an exception rather than as false.
         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         if (queryResult == null)
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         return (Boolean)queryResult;
      }

      /// <summary>
      /// Sets whether the application supports the specified phase.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="phase">The phase.</param>
      /// <param name="supported">Whether the phase is supported.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetPhaseSupported(String applicationId, DeliveryPackagePublishingPhase phase, Boolean supported)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         String phaseColumn = phase.ToString() + "Phase";

         #region SQL

         // This is the same name mapping as the getter, for example Test becomes TestPhase. The
         // row affected is the one linked to the application's Application row.
         String sqlStatement =
            "UPDATE DeliveryTarget " +
            " SET " + phaseColumn + " = " + SqlFormatter.FormatBoolean(supported) +
            "  WHERE Id = (SELECT DeliveryTargetId FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";

         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Sets whether the application supports the specified phase.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="componentId">The component ID of the component.</param>
      /// <param name="phase">The phase.</param>
      /// <param name="supported">Whether the phase is supported.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetPhaseSupported(String applicationId, String componentId, DeliveryPackagePublishingPhase phase, Boolean supported)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         String phaseColumn = phase.ToString() + "Phase";

         #region SQL

         String sqlStatement = "" +
            "UPDATE DeliveryTarget " +
            " SET " + phaseColumn + " = " + SqlFormatter.FormatBoolean(supported) +
            "  WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component " +
            "   WHERE ComponentId = " + SqlFormatter.FormatString(componentId) +
            "    AND ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";

         #endregion
                  
         Int32 rowsAffected = mPersistenceHelper.ExecuteNonQuery(sqlStatement);

         // Zero affected rows means no registered component matched, because the WHERE clause
         // excludes flagged rows.
         if (rowsAffected <= 0)
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }
      }

      /// <summary>
      /// Gets the last server check.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="componentId">The component ID.</param>
      /// <returns>The last server check.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal DateTime? GetLastServerCheck(String applicationId, String componentId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         #region SQL BEGIN

         // Only a registered component's row is read. The Id column is selected, but only column 0
         // is used.
         String sqlStatement = "" +
            "SELECT LastServerCheck, Id FROM DeliveryTarget " +
            " WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component " +
            "   WHERE ComponentId = " + SqlFormatter.FormatString(componentId) +
            "    AND ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";

         #endregion

         #region SQL END

         List<Object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);
         // An empty result is reported as a component that is not registered, which is different
         // from a component that has never been checked.
         if (queryResult.Count == 0)
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         #endregion

         const int LAST_SERVER_CHECK_COLUMN = 0;
         Object[] daoRecord = (Object[])queryResult[0];

         // A NULL value means the component has never been checked, and the method returns null
         // rather than a default date.
         if (daoRecord[LAST_SERVER_CHECK_COLUMN] != null)
         {
            // The stored value is converted to local time before it is returned.
            return ((DateTime)daoRecord[LAST_SERVER_CHECK_COLUMN]).ToLocalTime();
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Sets the last server check.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="componentId">The component ID.</param>
      /// <param name="lastServerCheck">The last server check.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetLastServerCheck(String applicationId, String componentId, DateTime lastServerCheck)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE DeliveryTarget "
            + " SET LastServerCheck = " + SqlFormatter.FormatDateTime(lastServerCheck)
            + "  WHERE Unregistered = 0 AND Id IN (SELECT DeliveryTargetId FROM Component "
            + "   WHERE ComponentId = " + SqlFormatter.FormatString(componentId)
            + "    AND ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";

         #endregion

         // The update is limited to rows with Unregistered = 0, so a flagged component gives zero
         // affected rows and throws.
         Int32 rowsAffected = mPersistenceHelper.ExecuteNonQuery(sqlStatement);

         #region Check For Success

         if (rowsAffected <= 0)
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         #endregion
      }

      /// <summary>
      /// Determines whether the automatic update setting is set for the application.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <returns>True if the setting is set; otherwise, false.</returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal Boolean IsAutomaticUpdateSettingSet(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = "" +
            "SELECT AutomaticUpdateSetting FROM Application " +
            " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // A null result covers both a missing application row and a NULL setting. Either way the
         // method returns false.
         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return (queryResult != null);
      }


      /// <summary>
      /// Gets the automatic update setting for a specified application.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <returns>The setting.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal AutomaticUpdateSetting GetAutomaticUpdateSetting(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = "" +
            "SELECT AutomaticUpdateSetting FROM Application " +
            " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         // A NULL or missing application setting reads as Disabled, so this overload always
         // returns a value.
         if (queryResult != null)
         {
            return (AutomaticUpdateSetting) Enum.Parse(typeof (AutomaticUpdateSetting), (String) queryResult, true);    
         }
         else
         {
            // Disabled is the application-level fallback. The component overload returns null
            // instead.
            return AutomaticUpdateSetting.Disabled;
         }
         
      }

       /// <summary>
      /// Gets the automatic update setting for a specified component.
      /// </summary>
      /// <param name="applicationId">The application ID of the component's parent application.</param>
      /// <param name="componentId">The component ID of the component.</param>
      /// <returns>The setting, if set; otherwise, null.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal AutomaticUpdateSetting? GetAutomaticUpdateSetting(String applicationId, String componentId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         // This check is needed because the query below does not filter on Unregistered. Without
         // it, a flagged component's old setting would still be returned.
         if (!IsDeliveryTargetRegistered(applicationId, componentId))
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         #region SQL

         String sqlStatement = "" +
            "SELECT AutomaticUpdateSetting FROM Component " +
            " WHERE ComponentId = " + SqlFormatter.FormatString(componentId) + 
            "  AND ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
         // A NULL value means the component has no setting of its own, and it is returned as null
         // rather than being mapped to Disabled.
         if (queryResult != null)
         {
            return (AutomaticUpdateSetting)Enum.Parse(typeof(AutomaticUpdateSetting), (String) queryResult, true);
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Sets the automatic update setting.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="setting">The setting.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetAutomaticUpdateSetting(String applicationId, AutomaticUpdateSetting setting)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET AutomaticUpdateSetting = " + SqlFormatter.FormatString(setting.ToString())
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Sets the automatic update setting.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="componentId">The component ID.</param>
      /// <param name="setting">The setting.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetAutomaticUpdateSetting(String applicationId, String componentId, AutomaticUpdateSetting? setting)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         // The same registration check is made first, because the UPDATE below would also change a
         // flagged component's row.
         if (!IsDeliveryTargetRegistered(applicationId, componentId))
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         // A null setting is written as NULL, which clears the component's own value.
         String settingString = null;
         if (setting.HasValue)
         {
            settingString = setting.Value.ToString();
         }

         #region SQL

         String sqlStatement = ""
            + "UPDATE Component "
            + " SET AutomaticUpdateSetting = " + SqlFormatter.FormatString(settingString)
            + "  WHERE ComponentId = " + SqlFormatter.FormatString(componentId) 
            + "  AND ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

       /// <summary>
      /// Gets the automatic update schedule.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <returns>The schedule.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal InstallSchedule GetAutomaticUpdateSchedule(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT TimeOfDay, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday "
            + " FROM Application " 
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // The method reads row 0 directly, so the application row must exist.
         List<object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);

         const int TIME_OF_DAY_COLUMN = 0;
         const int MONDAY_COLUMN      = 1;
         const int TUESDAY_COLUMN     = 2;
         const int WEDNESDAY_COLUMN   = 3;
         const int THURSDAY_COLUMN    = 4;
         const int FRIDAY_COLUMN      = 5;
         const int SATURDAY_COLUMN    = 6;
         const int SUNDAY_COLUMN      = 7;

         // A NULL TimeOfDay means no schedule has been stored, and the method returns null. The
         // day columns are only read when a time exists.
         if (queryResult[0][TIME_OF_DAY_COLUMN] != null)
         {
            // The text is parsed as four digits in the HHmm format. For example, "0730" gives
            // 07:30 on the current date, and only the time part is meaningful.
            DateTime timeOfDay = DateTime.ParseExact((String)queryResult[0][TIME_OF_DAY_COLUMN], TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
            // Each true day column adds that day's flag. For example, Monday and Friday set to
            // true give Monday | Friday, and all false gives None.
            DaysOfWeek daysOfWeek 
               = (((Boolean)queryResult[0][MONDAY_COLUMN])    ? DaysOfWeek.Monday    : DaysOfWeek.None)
               | (((Boolean)queryResult[0][TUESDAY_COLUMN])   ? DaysOfWeek.Tuesday   : DaysOfWeek.None)
               | (((Boolean)queryResult[0][WEDNESDAY_COLUMN]) ? DaysOfWeek.Wednesday : DaysOfWeek.None)
               | (((Boolean)queryResult[0][THURSDAY_COLUMN])  ? DaysOfWeek.Thursday  : DaysOfWeek.None)
               | (((Boolean)queryResult[0][FRIDAY_COLUMN])    ? DaysOfWeek.Friday    : DaysOfWeek.None)
               | (((Boolean)queryResult[0][SATURDAY_COLUMN])  ? DaysOfWeek.Saturday  : DaysOfWeek.None)
               | (((Boolean)queryResult[0][SUNDAY_COLUMN])    ? DaysOfWeek.Sunday    : DaysOfWeek.None);

            return new InstallSchedule(timeOfDay, daysOfWeek);
         }

         return null;
      }

      /// <summary>
      /// Sets the automatic update schedule.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="schedule">The schedule.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetAutomaticUpdateSchedule(String applicationId, InstallSchedule schedule)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNull(schedule, "schedule");
         
         #region SQL

         // The time is stored in HHmm form with the invariant format. For example, 19:05 is stored
         // as "1905". Each day is stored as its own flag: Monday | Friday writes true only for
         // Monday and Friday.
         String sqlStatement = ""
            + "UPDATE Application "
            + " SET TimeOfDay = " + SqlFormatter.FormatString(schedule.TimeOfDay.ToString(TIME_OF_DAY_FORMAT, DateTimeFormatInfo.InvariantInfo))
            + ",    Monday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Monday) == DaysOfWeek.Monday)
            + ",    Tuesday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Tuesday) == DaysOfWeek.Tuesday)
            + ",    Wednesday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Wednesday) == DaysOfWeek.Wednesday)
            + ",    Thursday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Thursday) == DaysOfWeek.Thursday)
            + ",    Friday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Friday) == DaysOfWeek.Friday)
            + ",    Saturday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Saturday) == DaysOfWeek.Saturday)
            + ",    Sunday = " + SqlFormatter.FormatBoolean((schedule.DaysOfWeek & DaysOfWeek.Sunday) == DaysOfWeek.Sunday)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets the install message server.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <returns></returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal String GetMessageServer(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT MessageServer FROM Application " 
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // A NULL column comes back as null, which is the cleared state written by
         // SetMessageServer.
         return (String)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
      }

      /// <summary>
      /// Sets the install message server.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="messageServer">The message server. Specify null to clear.</param>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal void SetMessageServer(String applicationId, String messageServer)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET MessageServer = " + SqlFormatter.FormatString(messageServer)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }



      /// <summary>
      /// Gets the metrics server.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <returns></returns>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal String GetMetricsServer(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT MetricsServer FROM Application " 
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // A NULL column comes back as null once the value has been cleared.
         return (String)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
      }

      /// <summary>
      /// Sets the metrics server.
      /// </summary>
      /// <param name="applicationId">The application ID of the application.</param>
      /// <param name="metricsServer">The metrics server. Specify null to clear.</param>
      ///   <exception cref="DataStoreAccessException">Thrown if there is a problem executing the SQL statement.</exception>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments.
      /// </remarks>
      internal void SetMetricsServer(String applicationId, String metricsServer)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET MetricsServer = " + SqlFormatter.FormatString(metricsServer)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets the install logging mode.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <returns>The mode.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal InstallLoggingMode GetInstallLoggingMode(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT InstallLoggingMode FROM Application "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // The mode is stored as the enum name, and registration writes Off at first. The value is
         // parsed ignoring case.
         String queryResult = (String)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return (InstallLoggingMode) Enum.Parse(typeof(InstallLoggingMode), queryResult, true);
      }

      /// <summary>
      /// Sets the install logging mode.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="mode">The mode.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetInstallLoggingMode(String applicationId, InstallLoggingMode mode)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET InstallLoggingMode = " + SqlFormatter.FormatString(mode.ToString())
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets whether diagnostic data upload is permitted.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <returns>True if permitted; otherwise, false.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal Boolean GetPermitDiagnosticDataUpload(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT PermitDiagnosticDataUpload FROM Application "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         // The direct cast needs a non-null Boolean from the store.
         return (Boolean)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
      }

      /// <summary>
      /// Sets whether diagnostic data upload is permitted.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="permit">Permit or not.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetPermitDiagnosticDataUpload(String applicationId, Boolean permit)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET PermitDiagnosticDataUpload = " + SqlFormatter.FormatBoolean(permit)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets the RemindMeLaterDate.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal DateTime? GetRemindMeLaterDate(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT RemindMeLaterDate FROM Application "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

         #endregion

         object queryResult = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);
         // A NULL value means no reminder date is set, and null is returned.
         if (queryResult != null)
         {
            // The stored value is converted to local time, the same as the other date getters.
            return ((DateTime)queryResult).ToLocalTime();
         }
         else
         {
            return null;
         }
      }

      /// <summary>
      /// Sets the RemindMeLaterDate.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="remindMeLaterDate">The new RemindMeLaterDate.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetRemindMeLaterDate(String applicationId, DateTime? remindMeLaterDate)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET RemindMeLaterDate = " + SqlFormatter.FormatNullableDateTime(remindMeLaterDate)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Overwrites an application's reporter settings. The ReporterSettings row is keyed by the
      /// Application row's numeric Id, not by the application ID string.
      /// </summary>
      internal void SetReporterSettings(String applicationId, ReporterSettingsDescriptor settings)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNull(settings, "settings");

         #region SQL

         // Diagnostics settings are optional. When they are absent, both diagnostics columns are
         // written as NULL, which GetReporterSettings reads back as no diagnostics settings.
         String diagnosticsReporterDestination = null;
         String diagnosticsReporterAlternateDestination = null;
         if (settings.DiagnosticsReporterSettings != null)
         {
            diagnosticsReporterDestination = settings.DiagnosticsReporterSettings.Destination;
            diagnosticsReporterAlternateDestination = settings.DiagnosticsReporterSettings.AlternateDestination;
         }               
         String sqlStatement = "" +
            "UPDATE ReporterSettings " +
            " SET ProblemReporterDestination = " + SqlFormatter.FormatString(settings.ProblemReporterSettings.Destination) + ", " +
            "   ProblemReporterAlternateDestination = " + SqlFormatter.FormatString(settings.ProblemReporterSettings.AlternateDestination) + ", " +
            "   DiagnosticsReporterDestination = " + SqlFormatter.FormatString(diagnosticsReporterDestination) + ", " +
            "   DiagnosticsReporterAlternateDestination = " + SqlFormatter.FormatString(diagnosticsReporterAlternateDestination) + ", " +
            "   ProductName = " + SqlFormatter.FormatString(settings.ProductName) + ", " +
            "   Version = " + SqlFormatter.FormatString(settings.Version) +
            "  WHERE ApplicationId = (SELECT Id FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Overwrites every UX column for an application. The row is keyed by the Application row's
      /// numeric Id.
      /// </summary>
      internal void SetUXSettings(String applicationId, UXSettingsDescriptor settings)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         // A null argument is replaced by a default descriptor, so every column is still written
         // and the previous values are cleared.
         if (settings == null) settings = new UXSettingsDescriptor();

         #region SQL

         String sqlStatement = "" +
            "UPDATE UXSettings " +
            " SET AppIconLocation = " + SqlFormatter.FormatString(settings.AppIconLocation) + ", " +
            "   BackgroundColor = " + SqlFormatter.FormatString(settings.BackgroundColor) + ", " +
            "   BackgroundImageLocation = " + SqlFormatter.FormatString(settings.BackgroundImageLocation) + ", " +
            "   BackgroundImageLayout = " + ((settings.BackgroundImageLayout.HasValue) ? (SqlFormatter.FormatString(settings.BackgroundImageLayout.Value.ToString())) : ("NULL")) + ", " +
            "   BannerImageLocation = " + SqlFormatter.FormatString(settings.BannerImageLocation) + ", " +
            "   BaseFlatStyle = " + ((settings.BaseFlatStyle.HasValue) ? (SqlFormatter.FormatString(settings.BaseFlatStyle.Value.ToString())) : ("NULL")) + ", " +
            "   BaseFontFamilyName = " + SqlFormatter.FormatString(settings.BaseFontFamilyName) + ", " +
            "   BaseFontSizeInPoints = " + ((settings.BaseFontSizeInPoints.HasValue) ? (settings.BaseFontSizeInPoints.Value.ToString(CultureInfo.InvariantCulture)) : ("NULL")) + ", " +
            "   ForegroundColor = " + SqlFormatter.FormatString(settings.ForegroundColor) + ", " +
            "   RecommendedAutomaticUpdateSetting = " + ((settings.RecommendedAutomaticUpdateSetting.HasValue) ? (SqlFormatter.FormatString(settings.RecommendedAutomaticUpdateSetting.Value.ToString())) : ("NULL")) + ", " +
            "   UpdateWebsiteUri = " + SqlFormatter.FormatUri(settings.UpdateWebsiteUri) + ", " +
            "   UpdatesByMailSupported = " + SqlFormatter.FormatBoolean(settings.UpdatesByMailSupported) + ", " +
            "   PrivacyStatementUri = " + SqlFormatter.FormatUri(settings.PrivacyStatementUri) + ", " +
            "   CustomerSupportWebsiteUri = " + SqlFormatter.FormatUri(settings.CustomerSupportWebsiteUri) + ", " +
            "   CustomerSupportPhoneNumber = " + SqlFormatter.FormatString(settings.CustomerSupportPhoneNumber) + ", " +
            "   UpdatesByMailPhoneNumber = " + SqlFormatter.FormatString(settings.UpdatesByMailPhoneNumber) + ", " +
            "   SupportedAutomaticUpdateSettings = " + SqlFormatter.FormatString(ConvertAutomaticUpdateSettingArrayToString(settings.SupportedAutomaticUpdateSettings)) + ", " +
            "   HighlightColor = " + SqlFormatter.FormatString(settings.HighlightColor) + ", " +            
            "   MaxDaysBetweenServerChecks = " + SqlFormatter.FormatNullableInt(settings.MaxDaysBetweenServerChecks) +
            "  WHERE ApplicationId = (SELECT Id FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Joins the enum names with commas, and returns null for a null array. For example, an array
      /// of A and B gives "A,B". An array with one item gives just that name, and an empty array
      /// gives an empty string rather than null.
      /// </summary>
      private static String ConvertAutomaticUpdateSettingArrayToString(AutomaticUpdateSetting[] array)
      {
         if (array == null)
         {
            return null;
         }

         String result = "";
         for (int i = 0; i < array.Length; i++)
         {
            result += array[i].ToString();
            if (i < (array.Length - 1))
            {
               result += ",";
            }
         }

         return result;
      }

      /// <summary>
      /// Reverses the comma-separated form, and returns null for null input. Names are parsed
      /// ignoring case, and a repeated name keeps only its first occurrence. For example, "A,B,A"
      /// gives an array of A and B.
      /// </summary>
      private static AutomaticUpdateSetting[] ConvertAutomaticUpdateSettingStringToArray(String s)
      {
         if (s == null)
         {
            return null;
         }

         List<AutomaticUpdateSetting> settings = new List<AutomaticUpdateSetting>();
         String[] stringArray = s.Split(new Char[] {','}, StringSplitOptions.RemoveEmptyEntries);
         for (Int32 i = 0; i < stringArray.Length; i++)
         {
            AutomaticUpdateSetting setting = (AutomaticUpdateSetting)Enum.Parse(typeof(AutomaticUpdateSetting), stringArray[i], true);

            if (!settings.Contains(setting))
            {
               settings.Add(setting);
            }
         }

         return settings.ToArray();
      }

      /// <summary>
      /// Reads the UX settings of an application. A missing row gives a default descriptor rather
      /// than null.
      /// </summary>
      internal UXSettingsDescriptor GetUXSettings(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = "" +
            "SELECT AppIconLocation, BackgroundColor, BackgroundImageLocation, BackgroundImageLayout, " +
            "   BannerImageLocation, BaseFlatStyle, BaseFontFamilyName, BaseFontSizeInPoints, ForegroundColor, " +
            "   RecommendedAutomaticUpdateSetting, UpdateWebsiteUri, UpdatesByMailSupported, " +
            "   PrivacyStatementUri, CustomerSupportWebsiteUri, CustomerSupportPhoneNumber, UpdatesByMailPhoneNumber, SupportedAutomaticUpdateSettings, " +
            "   HighlightColor, MaxDaysBetweenServerChecks " +
            " FROM UXSettings " +
            " WHERE ApplicationId = (SELECT Id FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";
         #endregion

         List<object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);

         // Only exactly one row is turned into settings. Any other count returns defaults.
         if (queryResult.Count == 1)
         {
            // Get the results
            object[] d = queryResult[0];

            const int APP_ICON_LOCATION_COLUMN = 0;
            const int BACKGROUND_COLOR_COLUMN = 1;
            const int BACKGROUND_IMAGE_LOCATION_COLUMN = 2;
            const int BACKGROUND_IMAGE_LAYOUT_COLUMN = 3;
            const int BANNER_IMAGE_LOCATION_COLUMN = 4;
            const int BASE_FLAT_STYLE_COLUMN = 5;
            const int BASE_FONT_FAMILY_NAME_COLUMN = 6;
            const int BASE_FONT_SIZE_IN_POINTS_COLUMN = 7;
            const int FOREGROUND_COLOR_COLUMN = 8;
            const int RECOMMENDED_AUTOMATIC_UPDATE_SETTING_COLUMN = 9;
            const int UPDATE_WEBSITE_URI_COLUMN = 10;
            const int UPDATES_BY_MAIL_SUPPORTED_COLUMN = 11;
            const int PRIVACY_STATEMENT_URI_COLUMN = 12;
            const int CUSTOMER_SUPPORT_WEBSITE_URI_COLUMN = 13;
            const int CUSTOMER_SUPPORT_PHONE_NUMBER_COLUMN = 14;
            const int UPDATES_BY_MAIL_PHONE_NUMBER_COLUMN = 15;
            const int SUPPORTED_AUTOMATIC_UPDATE_SETTINGS_COLUMN = 16;
            const int HIGHLIGHT_COLOR_COLUMN = 17;
            const int MAX_DAYS_BETWEEN_SERVER_CHECKS_COLUMN = 18;

            // Build a UXSettingsDescriptor
            UXSettingsDescriptor settings = new UXSettingsDescriptor();

            // The location setters may throw on a bad stored value. Each such value is logged and
            // skipped so that the remaining settings still load. The other setters are not
            // guarded.
            try
            {
               settings.SetAppIconLocation((String)d[APP_ICON_LOCATION_COLUMN]);
            }
            catch (Exception ex)
            {
               mLog.Warning("Invalid app icon location", ex);
            }
            
            settings.SetBackgroundColor((String)d[BACKGROUND_COLOR_COLUMN]);
            try
            {
               settings.SetBackgroundImageLocation((String)d[BACKGROUND_IMAGE_LOCATION_COLUMN]);
            }
            catch (Exception ex)
            {
               mLog.Warning("Invalid background image location", ex);
            }
            // A NULL value leaves the layout unset. Stored names are parsed ignoring case.
            if (d[BACKGROUND_IMAGE_LAYOUT_COLUMN] != null)
            {
               settings.SetBackgroundImageLayout((System.Windows.Forms.ImageLayout?)Enum.Parse(typeof(System.Windows.Forms.ImageLayout), ((String)d[BACKGROUND_IMAGE_LAYOUT_COLUMN]), true));
            }
            try
            {
               settings.SetBannerImageLocation((String)d[BANNER_IMAGE_LOCATION_COLUMN]);
            }
            catch (Exception ex)
            {
               mLog.Warning("Invalid banner image location", ex);
            }
            if (d[BASE_FLAT_STYLE_COLUMN] != null)
            {
               settings.SetBaseFlatStyle((System.Windows.Forms.FlatStyle?)Enum.Parse(typeof(System.Windows.Forms.FlatStyle), ((String)d[BASE_FLAT_STYLE_COLUMN]), true));
            }
            settings.SetBaseFontFamilyName((String)d[BASE_FONT_FAMILY_NAME_COLUMN]);
            if (d[BASE_FONT_SIZE_IN_POINTS_COLUMN] != null)
            {
               // The value is converted to double with the invariant culture and then narrowed to
               // Single, whatever numeric type the store returns.
               settings.SetBaseFontSizeInPoints((Single)Convert.ToDouble(d[BASE_FONT_SIZE_IN_POINTS_COLUMN], CultureInfo.InvariantCulture));
            }
            settings.SetForegroundColor((String)d[FOREGROUND_COLOR_COLUMN]);
            if (d[RECOMMENDED_AUTOMATIC_UPDATE_SETTING_COLUMN] != null)
            {
               settings.SetRecommendedAutomaticUpdateSetting((AutomaticUpdateSetting?)Enum.Parse(typeof(AutomaticUpdateSetting), ((String)d[RECOMMENDED_AUTOMATIC_UPDATE_SETTING_COLUMN]), true));
            }
            // A NULL URI column leaves the property unset. A non-null value must be an absolute
            // URI for this Uri constructor.
            if (d[UPDATE_WEBSITE_URI_COLUMN] != null)
            {
               settings.SetUpdateWebsiteUri(new Uri((String)d[UPDATE_WEBSITE_URI_COLUMN]));
            }
            // The direct cast needs UpdatesByMailSupported to come back as a non-null Boolean.
            settings.SetUpdatesByMailSupported((Boolean)d[UPDATES_BY_MAIL_SUPPORTED_COLUMN]);
            if (d[PRIVACY_STATEMENT_URI_COLUMN] != null)
            {
               settings.SetPrivacyStatementUri(new Uri((String)d[PRIVACY_STATEMENT_URI_COLUMN]));
            }
            if (d[CUSTOMER_SUPPORT_WEBSITE_URI_COLUMN] != null)
            {
               settings.SetCustomerSupportWebsiteUri(new Uri((String)d[CUSTOMER_SUPPORT_WEBSITE_URI_COLUMN]));
            }
            settings.SetCustomerSupportPhoneNumber((String)d[CUSTOMER_SUPPORT_PHONE_NUMBER_COLUMN]);
            settings.SetUpdatesByMailPhoneNumber((String)d[UPDATES_BY_MAIL_PHONE_NUMBER_COLUMN]);
            settings.SetSupportedAutomaticUpdateSettings(ConvertAutomaticUpdateSettingStringToArray((String)d[SUPPORTED_AUTOMATIC_UPDATE_SETTINGS_COLUMN]));
            settings.SetHighlightColor((String)d[HIGHLIGHT_COLOR_COLUMN]);
            
            // A NULL value leaves MaxDaysBetweenServerChecks at the descriptor's default.
            if (d[MAX_DAYS_BETWEEN_SERVER_CHECKS_COLUMN] != null)
            {
               settings.MaxDaysBetweenServerChecks = Convert.ToInt32(d[MAX_DAYS_BETWEEN_SERVER_CHECKS_COLUMN], CultureInfo.InvariantCulture);
            }

            return settings;
         }
         else
         {
            return new UXSettingsDescriptor();
         }
      }

      /// <summary>
      /// Reads an application's reporter settings from the ReporterSettings row that is linked by
      /// the Application row's numeric Id.
      /// </summary>
      internal ReporterSettingsDescriptor GetReporterSettings(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = "" +
            "SELECT ProblemReporterDestination, ProblemReporterAlternateDestination, DiagnosticsReporterDestination, DiagnosticsReporterAlternateDestination, ProductName, Version " +
            " FROM ReporterSettings " +
            " WHERE ApplicationId = (SELECT Id FROM Application " +
            "   WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ");";
         #endregion

         List<object[]> queryResult = mPersistenceHelper.ExecuteNonTransactedReader(sqlStatement);

         const int PROBLEM_REPORTER_DESTINATION_COLUMN = 0;
         const int PROBLEM_REPORTER_ALTERNATE_DESTINATION_COLUMN = 1;
         const int DIAGNOSTICS_REPORTER_DESTINATION_COLUMN = 2;
         const int DIAGNOSTICS_REPORTER_ALTERNATE_DESTINATION_COLUMN = 3;
         const int PRODUCT_NAME_COLUMN = 4;
         const int VERSION_COLUMN = 5;

         // Only the first row is used, and the code expects at least one to exist.
         object[] queryRow = queryResult[0];

         ProblemReporterSettingsDescriptor problemReporterSettings
            = new ProblemReporterSettingsDescriptor(
                  (String)queryRow[PROBLEM_REPORTER_DESTINATION_COLUMN],
                  (String)queryRow[PROBLEM_REPORTER_ALTERNATE_DESTINATION_COLUMN]
            );

         DiagnosticsReporterSettingsDescriptor diagnosticsReporterSettings = null;
         // A NULL diagnostics destination means there are no diagnostics settings, so null is
         // passed on. This mirrors what SetReporterSettings writes when they are absent.
         if (queryRow[DIAGNOSTICS_REPORTER_DESTINATION_COLUMN] != null)
         {
            diagnosticsReporterSettings
               = new DiagnosticsReporterSettingsDescriptor(
                     (String)queryRow[DIAGNOSTICS_REPORTER_DESTINATION_COLUMN],
                     (String)queryRow[DIAGNOSTICS_REPORTER_ALTERNATE_DESTINATION_COLUMN]
               );
         }

         ReporterSettingsDescriptor reporterSettings = new ReporterSettingsDescriptor(
            problemReporterSettings,
            diagnosticsReporterSettings,
            (String)queryRow[PRODUCT_NAME_COLUMN],
            (String)queryRow[VERSION_COLUMN]
         );

         return reporterSettings;
      }

      /// <summary>
      /// Gets or sets whether auto-update check is in progress.
      /// </summary>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal Boolean IsCheckingForUpdates 
      { 
         // The State table is expected to hold one row. The scalar takes the first row, and the
         // cast needs a non-null Boolean.
         get
         {
            #region SQL

            String sqlStatement = ""
               + "SELECT CheckingForUpdates FROM State";
            #endregion

            Object result = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

            return (Boolean)result;
         }
         set
         {
            #region SQL

            // The UPDATE has no WHERE clause, so it sets the flag on every State row.
            String sqlStatement = ""
               + "UPDATE State "
               + "SET CheckingForUpdates = " + SqlFormatter.FormatBoolean(value) + ";";
            #endregion

            mPersistenceHelper.ExecuteNonQuery(sqlStatement);
         }
      }

      /// <summary>
      /// Gets the time of the last reminder to check for updates to an app.
      /// </summary>
      /// <param name="applicationId">The application ID of the app.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal DateTime GetLastCheckForUpdatesReminder(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT LastCheckForUpdatesReminder FROM Application "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         // The cast needs a non-null date, so the application row and its value must already
         // exist. The value is returned in local time.
         DateTime result = (DateTime)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return result.ToLocalTime();
      }

      /// <summary>
      /// Sets the time of the last reminder to check for updates to an app.
      /// </summary>
      /// <param name="applicationId">The application ID of the app.</param>
      /// <param name="lastCheckForUpdatesReminder">The new time of the last check for updates reminder.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetLastCheckForUpdatesReminder(String applicationId, DateTime lastCheckForUpdatesReminder)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET LastCheckForUpdatesReminder = " + SqlFormatter.FormatDateTime(lastCheckForUpdatesReminder)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets whether a component is enabled.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="componentId">The component ID.</param>
      /// <returns>True if the component is enabled.</returns>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal Boolean IsComponentEnabled(String applicationId, String componentId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         // The registration check comes first, because the query below does not filter on
         // Unregistered.
         if (!IsDeliveryTargetRegistered(applicationId, componentId))
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         #region SQL

         String sqlStatement = ""
            + "SELECT Enabled FROM Component "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId)
            + "    AND ComponentId = " + SqlFormatter.FormatString(componentId);
         #endregion

         Object result = mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return (Boolean)result;
      }

      /// <summary>
      /// Sets whether a component is enabled.
      /// </summary>
      /// <param name="applicationId">The application ID.</param>
      /// <param name="componentId">The component ID.</param>
      /// <param name="enabled">Whether the component is enabled.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetComponentEnabled(String applicationId, String componentId, Boolean enabled)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
         ParamValidator.CheckIsNotNullOrEmptyString(componentId, "componentId");

         // The same check applies to the setter, so a flagged component's Enabled value is never
         // changed.
         if (!IsDeliveryTargetRegistered(applicationId, componentId))
         {
            throw new ComponentNotRegisteredException(applicationId, componentId);
         }

         #region SQL

         String sqlStatement = ""
            + "UPDATE Component "
            + "SET Enabled = " + SqlFormatter.FormatBoolean(enabled)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId)
            + "    AND ComponentId = " + SqlFormatter.FormatString(componentId);
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      /// <summary>
      /// Gets the last used date and time.
      /// </summary>
      /// <param name="applicationId">The application ID of the app.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal DateTime GetLastUsedDateTime(String applicationId)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "SELECT LastUsedDateTime FROM Application "
            + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         // The cast needs a non-null LastUsedDateTime for the application. The result is converted
         // to local time.
         DateTime result = (DateTime)mPersistenceHelper.ExecuteNonTransactedScalar(sqlStatement);

         return result.ToLocalTime();
      }

      /// <summary>
      /// Sets the last used date and time.
      /// </summary>
      /// <param name="applicationId">The application ID of the app.</param>
      /// <param name="lastUsedDateTime">The new last used date and time.</param>
      /// <remarks>
      /// Documentation for this member is generated from the associated XML comments. The names of important data containers
      /// and UI will need to be updated to reflect naming in resp. client project.
      /// </remarks>
      internal void SetLastUsedDateTime(String applicationId, DateTime lastUsedDateTime)
      {
         ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

         #region SQL

         String sqlStatement = ""
            + "UPDATE Application "
            + " SET LastUsedDateTime = " + SqlFormatter.FormatDateTime(lastUsedDateTime)
            + "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
         #endregion

         mPersistenceHelper.ExecuteNonQuery(sqlStatement);
      }

      ///
      /// <summary>
      /// Returns the flag indicating whether the application is a shared downloads server.
      /// </summary>
      /// <param name="applicationId">The application ID of the app.</param>
      /// <returns>True if the application running is a shared download server; otherwise false.</returns>
      ///
      internal Boolean GetSharedDownloadsServer(String applicationId)
      {
         // Each call creates a new ApplicationDataAccessor on the same directory and passes the
         // work to it. Nothing is cached in this class.
         ApplicationDataAccessor dataAccessor = new ApplicationDataAccessor(mDirectory);

         return dataAccessor.GetSharedDownloadsServer(applicationId);
      }

      internal void SetSharedDownloadsServer(String applicationId, Boolean sharedDownloadsServer)
      {
         ApplicationDataAccessor dataAccessor = new ApplicationDataAccessor(mDirectory);
         
         dataAccessor.SetSharedDownloadsServer(applicationId, sharedDownloadsServer);
      }

      /// <summary>
      /// A flag that indicates whether the application is sharing its downloads.
      /// </summary>
      public Boolean GetSharedDownloadsClient(String applicationId)
      {
         // This delegates to a new ApplicationDataAccessor in the same way as the shared-downloads
         // server accessors.
         ApplicationDataAccessor dataAccessor = new ApplicationDataAccessor(mDirectory);

         return dataAccessor.GetSharedDownloadsClient(applicationId);
      }
      /// <summary>
      /// A flag that is set in the Application table when the client application obtains
      /// one its downloads from an NAU server.
      /// </summary>
      /// <param name="sharedDownloadsClient"></param>
      public void SetSharedDownloadsClient(String applicationId, Boolean sharedDownloadsClient)
      {
         ApplicationDataAccessor dataAccessor = new ApplicationDataAccessor(mDirectory);

         dataAccessor.SetSharedDownloadsClient(applicationId, sharedDownloadsClient);
      }

      #endregion
   }
}
