/*
 * Converts between data models in two directions. Convert(DeliveryPackageData) chooses a builder
 * by package type to create a DeliveryPackage. Convert(List<ActivityBase>) turns recorded client
 * activities into metrics application and system events. Each event gets a fresh Context made from
 * the application, client and OS details carried on the activity, plus one metrics source that is
 * read once for the whole batch. Every timestamp is formatted with one ISO-8601 pattern under the
 * en-US culture, so the output does not depend on the machine's regional settings.
 */
using System;
using System.Globalization;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion.Builders;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using OperatingSystem=Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.OperatingSystem;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion
{
   using Application = Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.Application;
   using DeliveryTarget = Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.DeliveryTarget;
   using InstallSchedule = Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.InstallSchedule;
   using Settings = Intuit.Jalrato.Esd.Core.Portable.Definitions.Metrics.Settings;

   internal class DataConverter
   {
      private static readonly ApiLogger sLogger = ApiLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      /// <summary>
      /// The zzz specifier adds the local UTC offset, such as -08:00, so timestamps keep their time
      /// zone when they are sent.
      /// </summary>
      private const string ISO_8601_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";

      /// <summary>
      /// Each supported DeliveryPackageType maps to exactly one builder, and the builder turns the
      /// raw data into the matching DeliveryPackage subtype.
      /// </summary>
      internal static DeliveryPackage Convert(DeliveryPackageData data, string applicationId)
      {
         // Assign the correct builder for parsing DeliveryPackageData into appropriate DeliveryPackage.
         IDeliveryPackageBuilder builder = null;

         if (data.DeliveryPackageType == DeliveryPackageType.NotificationPackage)
         {
            builder = new NotificationBuilder();
         }

         else if (data.DeliveryPackageType == DeliveryPackageType.MicrosoftPatchSetUpdatePackage)
         {
            builder = new MicrosoftPatchSetUpdatePackageBuilder();
         }
         else if (data.DeliveryPackageType == DeliveryPackageType.MicrosoftInstallerSetUpdatePackage)
         {
            builder = new MicrosoftInstallerSetUpdatePackageBuilder();
         }

         else
         {
            // Any type outside the three handled here throws before a builder is used, so no
            // partly built package is returned.
            throw new UnsupportedDeliveryPackageTypeException(data.DeliveryPackageType);
         }

         DeliveryPackage dp = builder.Build(data);
         // The builders receive only the package data, so the application id is stamped on
         // afterwards.
         dp.ApplicationId = applicationId;

         return dp;
      }

      /// <summary>
      /// Activities are split into application events and system events. With an empty list, the
      /// returned Events object never has its ApplicationEvents or SystemEvents assigned.
      /// </summary>
      internal static Core.Portable.Definitions.Metrics.Events Convert(System.Collections.Generic.List<ActivityBase> activities)
      {
         Core.Portable.Definitions.Metrics.Events esdEvents = new Core.Portable.Definitions.Metrics.Events();
         if (activities.Count > 0)
         {
            // The source is read once for the whole batch. If reading it fails, every event's
            // Context carries a null MetricsSource.
            var metricsSource = GetMetricsSource();

            System.Collections.Generic.List<ApplicationEvent> applicationEvents = new System.Collections.Generic.List<ApplicationEvent>();
            System.Collections.Generic.List<SystemEvent> systemEvents = new System.Collections.Generic.List<SystemEvent>();

            foreach (ActivityBase activity in activities)
            {
               // Handle InstallUpdateActivity.
               InstallUpdateActivity installUpdateActivity = activity as InstallUpdateActivity;
               // The type checks run in order and stop at the first match, so install activities
               // are handled before the other types.
               if (installUpdateActivity != null)
               {
                  // Success and failure events record the same context, times, package and
                  // fallback data. Only the failure event also gets an ErrorResult.
                  if (installUpdateActivity.IsSuccessful)
                  {
                     var installPackageSuccessEvent = new InstallPackageSuccessEvent();
                     installPackageSuccessEvent.Context = GetContext(metricsSource, installUpdateActivity);
                     installPackageSuccessEvent.StartTime = GetStartDateTime(installUpdateActivity);
                     installPackageSuccessEvent.EndTime = GetEndDateTime(installUpdateActivity);

                     // The package identifier is optional: GetPackageIdentifier reads
                     // UpdatePackage without checking it, so it is called only when a package is
                     // present.
                     if (installUpdateActivity.UpdatePackage != null)
                        installPackageSuccessEvent.PackageIdentifier = GetPackageIdentifier(installUpdateActivity);

                     installPackageSuccessEvent.FallbackMode = installUpdateActivity.FallbackMode;
                     installPackageSuccessEvent.FallbackTrigger = installUpdateActivity.FallbackTrigger;

                     applicationEvents.Add(installPackageSuccessEvent);
                  }
                  else
                  {
                     var installPackageFailureEvent = new InstallPackageFailureEvent();
                     installPackageFailureEvent.Context = GetContext(metricsSource, installUpdateActivity);
                     installPackageFailureEvent.StartTime = GetStartDateTime(installUpdateActivity);
                     installPackageFailureEvent.EndTime = GetEndDateTime(installUpdateActivity);
                     installPackageFailureEvent.ErrorResult = GetErrorResult(installUpdateActivity);

                     if (installUpdateActivity.UpdatePackage != null)
                        installPackageFailureEvent.PackageIdentifier = GetPackageIdentifier(installUpdateActivity);

                     installPackageFailureEvent.FallbackMode = installUpdateActivity.FallbackMode;
                     installPackageFailureEvent.FallbackTrigger = installUpdateActivity.FallbackTrigger;

                     applicationEvents.Add(installPackageFailureEvent);
                  }
               }

               // Handle DownloadUpdateActivity.
               else if (activity is DownloadUpdateActivity)
               {
                  var downloadUpdateActivity = (DownloadUpdateActivity)activity;
                  if (downloadUpdateActivity.IsSuccessful)
                  {
                     var downloadPackageSuccessEvent = new DownloadPackageSuccessEvent();
                     downloadPackageSuccessEvent.Context = GetContext(metricsSource, downloadUpdateActivity);
                     downloadPackageSuccessEvent.StartTime = GetStartDateTime(downloadUpdateActivity);
                     downloadPackageSuccessEvent.EndTime = GetEndDateTime(downloadUpdateActivity);

                     if (downloadUpdateActivity.UpdatePackage != null)
                        downloadPackageSuccessEvent.PackageIdentifier = GetPackageIdentifier(downloadUpdateActivity);

                     applicationEvents.Add(downloadPackageSuccessEvent);
                  }
                  else
                  {
                     var downloadPackageFailureEvent = new DownloadPackageFailureEvent();
                     downloadPackageFailureEvent.Context = GetContext(metricsSource, downloadUpdateActivity);
                     downloadPackageFailureEvent.StartTime = GetStartDateTime(downloadUpdateActivity);
                     downloadPackageFailureEvent.EndTime = GetEndDateTime(downloadUpdateActivity);
                     downloadPackageFailureEvent.ErrorResult = GetErrorResult(downloadUpdateActivity);

                     if (downloadUpdateActivity.UpdatePackage != null)
                        downloadPackageFailureEvent.PackageIdentifier = GetPackageIdentifier(downloadUpdateActivity);

                     // On a failed download the event also records how many bytes arrived and
                     // which file failed, by local name and URL.
                     downloadPackageFailureEvent.BytesTransferred = downloadUpdateActivity.BytesTransferred;

                     var failedFile = new Core.Portable.Definitions.Metrics.File();
                     failedFile.LocalName = downloadUpdateActivity.FailedFileLocalName;
                     failedFile.Url = downloadUpdateActivity.FailedFileUrl;
                     downloadPackageFailureEvent.FailedFile = failedFile;

                     applicationEvents.Add(downloadPackageFailureEvent);
                  }
               }
               // Handle CheckForUpdatesActivity.
               else if (activity is CheckForUpdatesActivity)
               {
                  // Every CheckForUpdatesActivity becomes a failure event, whatever its
                  // IsSuccessful value. If the check succeeded, GetErrorResult returns null. No
                  // package identifier is read here, because that type's UpdatePackage getter
                  // throws.
                  var checkForUpdatesActivity = (CheckForUpdatesActivity)activity;
                  var checkForUpdatesFailureEvent = new CheckForUpdatesFailureEvent();
                  checkForUpdatesFailureEvent.Context = GetContext(metricsSource, checkForUpdatesActivity);
                  checkForUpdatesFailureEvent.StartTime = GetStartDateTime(checkForUpdatesActivity);
                  checkForUpdatesFailureEvent.EndTime = GetEndDateTime(checkForUpdatesActivity);
                  checkForUpdatesFailureEvent.ErrorResult = GetErrorResult(checkForUpdatesActivity);

                  applicationEvents.Add(checkForUpdatesFailureEvent);
               }

               // Handle SystemActivity.
               else if (activity is SystemActivity)
               {
                  // System activities go to the separate SystemEvents list, and their single
                  // DateTime is taken from the start time.
                  var systemActivity = (SystemActivity)activity;
                  var errorEvent = new ErrorEvent();
                  errorEvent.Context = GetContext(metricsSource, systemActivity);
                  errorEvent.DateTime = GetStartDateTime(systemActivity);
                  errorEvent.ErrorResult = GetErrorResult(systemActivity);
                  systemEvents.Add(errorEvent);
               }

               // Handle RegistrationActivity.
               else if (activity is RegistrationActivity)
               {
                  var regActivity = activity as RegistrationActivity;
                  // The type check above already guarantees a non-null cast, so this branch always
                  // runs. An activity that matches none of these types produces no event.
                  if (regActivity != null)
                  {
                     var regEvent = new RegistrationEvent();
                     regEvent.Context = GetContext(metricsSource, regActivity);
                     regEvent.StartTime = GetStartDateTime(regActivity);
                     regEvent.EndTime = GetEndDateTime(regActivity);
                     regEvent.ComputerInfo = GetComputerInfo(regActivity);

                     applicationEvents.Add(regEvent);
                  }
               }
            }

            // Populate the Events object with our converted events.
            esdEvents.ApplicationEvents = applicationEvents.ToArray();

            // Both arrays are set, even when one of them is empty.
            esdEvents.SystemEvents = systemEvents.ToArray();
         }
         return esdEvents;
      }

      /// <summary>
      /// Builds the client part of the metrics context: automatic-update and schedule settings,
      /// assembly and file versions, user-solicited flag, metrics-sender flag and shared-download
      /// settings.
      /// </summary>
      internal static EsdClient GetClient(ActivityBase activity)
      {
         var settings = new Settings();
         AutomaticUpdateSetting? automaticUpdateSetting = activity.AutomaticUpdateSetting;
         if (automaticUpdateSetting.HasValue)
         {
            // The setting is sent as its enum name text, and it is left unset when the activity
            // has no value.
            settings.AutomaticUpdateSettings = activity.AutomaticUpdateSetting.Value.ToString();
         }
         if (activity.AutoInstallSchedule != null)
         {
            var installSchedule = new InstallSchedule();
            // The schedule time uses the same ISO-8601 pattern and en-US culture as the event
            // timestamps.
            installSchedule.Time = activity.AutoInstallSchedule.TimeOfDay.ToString(ISO_8601_DATE_TIME_FORMAT, new CultureInfo("en-US"));
            installSchedule.Day = activity.AutoInstallSchedule.DaysOfWeek.ToString();
            settings.InstallSchedule = installSchedule;
         }

         var version = new Core.Portable.Definitions.Metrics.Version();
         version.Assembly = activity.ClientAssemblyVersion;
         version.File = activity.ClientFileVersion;

         var esdClient = new EsdClient();
         esdClient.Settings = settings;

         // Check if the ActivityBase is of type UpdateActivity.
         var updateActivity = activity as UpdateActivity;
         if (updateActivity != null)
         {
            // Only UpdateActivity carries UserSolicited. Every other activity type reports the
            // literal "Unknown".
            esdClient.UserSolicited = updateActivity.UserSolicited.ToString();
         }
         else
         {
            esdClient.UserSolicited = "Unknown";
         }

         // Client Metrics Sender is either true or false
         bool? isMetricsSender = activity.IsMetricsSender;
         if (isMetricsSender != null)
         {
            // A missing value is reported as false rather than left out.
            esdClient.IsMetricsSender = activity.IsMetricsSender.Value;
         }
         else
         {
            esdClient.IsMetricsSender = false;
         }

         esdClient.Version = version;
         // This must come after settings is assigned to esdClient, because it writes through
         // esdClient.Settings.
         esdClient.Settings.SharedDownloadsSettings = new SharedDownloadsSettings();
         esdClient.Settings.SharedDownloadsSettings.Client = activity.SharedDownloadsClient;
         esdClient.Settings.SharedDownloadsSettings.Server = activity.SharedDownloadsServer;
         esdClient.Settings.SharedDownloadsSettings.IsFeatureEnabled = activity.SharedDownloadsFeatureEnabled;
         return esdClient;
      }

      /// <summary>
      /// The application id and delivery target are copied straight from the activity.
      /// </summary>
      internal static Application GetApplication(ActivityBase activity)
      {
         return new Application
         {
            ApplicationId = activity.ApplicationId,
            DeliveryTarget = GetDeliveryTarget(activity)
         };
      }

      internal static DeliveryTarget GetDeliveryTarget(ActivityBase activity)
      {
         return new DeliveryTarget
         {
            ParentName = activity.DeliveryTargetParentName,
            Name = activity.DeliveryTargetName,
            Domain = activity.DeliveryTargetDomain,
            Platform = "Windows",
            Version = activity.DeliveryTargetVersion
         };
      }

      internal static OperatingSystem GetOS(ActivityBase activity)
      {
         return new OperatingSystem
         {
            ServicePack = activity.OSServicePack,
            Version = activity.OSVersion,
            Platform = "Windows"
         };
      }

      /// <summary>
      /// Each call builds new Application, EsdClient and OS objects, so events never share one
      /// context instance.
      /// </summary>
      internal static Context GetContext(String metricsSource, ActivityBase activity)
      {
         return new Context
         {
            MetricsSource = metricsSource,
            Application = GetApplication(activity),
            EsdClient = GetClient(activity),
            OS = GetOS(activity)
         };
      }

      /// <summary>
      /// Builds the registration payload of hardware, locale, network and screen details, plus a
      /// nested OSInfo that adds edition and architecture to the version and service pack.
      /// </summary>
      private static ComputerInfo GetComputerInfo(RegistrationActivity regActivity)
      {
         var registrationEventPayload = new ComputerInfo();
         registrationEventPayload.Locale = regActivity.Locale;
         registrationEventPayload.ProcessorType = regActivity.ProcessorType;
         registrationEventPayload.ProcessorCount = regActivity.ProcessorCount;
         registrationEventPayload.PhysicalRamInMB = regActivity.PhysicalRamInMB;
         registrationEventPayload.DiskSpaceInGB = regActivity.DiskSpaceInGB;
         registrationEventPayload.NetworkSpeedInBytesPerSecond = regActivity.NetworkSpeedInBytesPerSecond;
         registrationEventPayload.ScreenResolution = regActivity.ScreenResolution;
         registrationEventPayload.WindowsExperienceIndex = regActivity.WindowsExperienceIndex;
         registrationEventPayload.OSInfo = new OSInfo();
         registrationEventPayload.OSInfo.Platform = "Windows";
         registrationEventPayload.OSInfo.Version = regActivity.OSVersion;
         registrationEventPayload.OSInfo.ServicePack = regActivity.OSServicePack;
         registrationEventPayload.OSInfo.Edition = regActivity.OSEdition;
         registrationEventPayload.OSInfo.Architecture = regActivity.OSArchitecture;
         return registrationEventPayload;
      }

      /// <summary>
      /// Returns null for a successful activity. A failed activity without a ResultCode is reported
      /// with -1. For example, a failure with ResultCode 5 reports 5, and a failure with no code
      /// reports -1.
      /// </summary>
      internal static ErrorResult GetErrorResult(ActivityBase activity)
      {
         ErrorResult errorResult = null;
         if (!activity.IsSuccessful)
         {
            errorResult = new ErrorResult();
            errorResult.Details = activity.ErrorDetails;
            errorResult.Message = activity.ErrorMessage;
            if (activity.Error != null)
            {
               // A stack trace is included only when an exception object was recorded. Otherwise
               // only the details and message are sent.
               errorResult.StackTrace = activity.Error.StackTrace;
            }
            if (activity.ResultCode != null)
            {
               errorResult.ResultCode = activity.ResultCode;
            }
            else
            {
               errorResult.ResultCode = -1;
            }
         }
         return errorResult;
      }

      /// <summary>
      /// The caller must ensure UpdatePackage is not null, since it is read four times without a
      /// check.
      /// </summary>
      internal static PackageIdentifier GetPackageIdentifier(UpdateActivity activity)
      {
         var packageIdentifier = new PackageIdentifier();

         packageIdentifier.PackageName = activity.UpdatePackage.InternalName;
         packageIdentifier.MajorVersion = activity.UpdatePackage.MajorVersion;
         packageIdentifier.MinorVersion = activity.UpdatePackage.MinorVersion;
         packageIdentifier.Domain = activity.UpdatePackage.Domain;

         return packageIdentifier;
      }

      internal static string GetStartDateTime(ActivityBase activity)
      {
         // A fixed en-US culture keeps the date and time separators independent of the machine's
         // culture.
         return activity.StartDateTime.ToString(ISO_8601_DATE_TIME_FORMAT, new CultureInfo("en-US"));
      }

      internal static string GetEndDateTime(ActivityBase activity)
      {
         return activity.EndDateTime.ToString(ISO_8601_DATE_TIME_FORMAT, new CultureInfo("en-US"));
      }

      /// <summary>
      /// Any failure while reading the setting is logged as a warning and turned into null, so
      /// building metrics does not stop when the source is unavailable.
      /// </summary>
      private static String GetMetricsSource()
      {
         try
         {
            SettingsDataAccessor settingsDataAccessor = new SettingsDataAccessor();
            var metricsSource = settingsDataAccessor.GetMetricsSource();
            return metricsSource;
         }
         catch (Exception e)
         {
            sLogger.Warning("Failed to get the Metrics Source.", e);
            return null;
         }
      }
   }
}
