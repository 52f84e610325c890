-- Schema of an application's persistent store, run once when the store is made.
-- Declared types give the values that the data accessors expect when they read them:
-- INTEGER -> Int64, INT -> Int32, BOOLEAN -> Boolean, DATETIME -> DateTime (stored in UTC), REAL -> Single.

CREATE TABLE DeliveryTarget (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   Domain TEXT NOT NULL,
   ParentName TEXT NOT NULL DEFAULT '',
   Name TEXT NOT NULL,
   DisplayName TEXT,
   Version TEXT NOT NULL,
   AuthorPhase BOOLEAN NOT NULL DEFAULT 0,
   TestPhase BOOLEAN NOT NULL DEFAULT 0,
   VerifiedPhase BOOLEAN NOT NULL DEFAULT 0,
   LivePhase BOOLEAN NOT NULL DEFAULT 1,
   Unregistered BOOLEAN NOT NULL DEFAULT 0,
   LastServerCheck DATETIME);

CREATE TABLE Application (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryTargetId INTEGER NOT NULL REFERENCES DeliveryTarget(Id),
   ApplicationId TEXT NOT NULL,
   SharedDownloadsFeatureEnabled BOOLEAN NOT NULL DEFAULT 0,
   InactiveIfNotUsedDays INT NOT NULL DEFAULT 0,
   InternetConnectionMethod TEXT,
   InstallLoggingMode TEXT,
   ServerLoggingMode TEXT,
   AutomaticUpdateSetting TEXT,
   TimeOfDay TEXT,
   Monday BOOLEAN NOT NULL DEFAULT 0,
   Tuesday BOOLEAN NOT NULL DEFAULT 0,
   Wednesday BOOLEAN NOT NULL DEFAULT 0,
   Thursday BOOLEAN NOT NULL DEFAULT 0,
   Friday BOOLEAN NOT NULL DEFAULT 0,
   Saturday BOOLEAN NOT NULL DEFAULT 0,
   Sunday BOOLEAN NOT NULL DEFAULT 0,
   LastCheckForUpdatesReminder DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
   LastUsedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
   RemindMeLaterDate DATETIME,
   MessageServer TEXT,
   MetricsServer TEXT,
   PermitDiagnosticDataUpload BOOLEAN NOT NULL DEFAULT 0,
   SharedDownloadsClient BOOLEAN NOT NULL DEFAULT 0,
   SharedDownloadsServer BOOLEAN NOT NULL DEFAULT 0,
   IsMetricsSender BOOLEAN,
   IsSendingEnabled BOOLEAN NOT NULL DEFAULT 1,
   SendAllFailures BOOLEAN NOT NULL DEFAULT 0,
   SamplePercent INT NOT NULL DEFAULT 100);

CREATE TABLE Component (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryTargetId INTEGER NOT NULL REFERENCES DeliveryTarget(Id),
   ApplicationId TEXT NOT NULL,
   ComponentId TEXT NOT NULL,
   Enabled BOOLEAN NOT NULL DEFAULT 1,
   AutomaticUpdateSetting TEXT);

-- ApplicationId here is Application.Id; the rows come with the Application row.
CREATE TABLE UXSettings (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ApplicationId INTEGER NOT NULL REFERENCES Application(Id),
   AppIconLocation TEXT,
   BackgroundColor TEXT,
   BackgroundImageLocation TEXT,
   BackgroundImageLayout TEXT,
   BannerImageLocation TEXT,
   BaseFlatStyle TEXT,
   BaseFontFamilyName TEXT,
   BaseFontSizeInPoints DOUBLE,
   ForegroundColor TEXT,
   RecommendedAutomaticUpdateSetting TEXT,
   UpdateWebsiteUri TEXT,
   UpdatesByMailSupported BOOLEAN NOT NULL DEFAULT 0,
   PrivacyStatementUri TEXT,
   CustomerSupportWebsiteUri TEXT,
   CustomerSupportPhoneNumber TEXT,
   UpdatesByMailPhoneNumber TEXT,
   SupportedAutomaticUpdateSettings TEXT,
   HighlightColor TEXT,
   MaxDaysBetweenServerChecks INT);

CREATE TABLE ReporterSettings (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ApplicationId INTEGER NOT NULL REFERENCES Application(Id),
   ProblemReporterDestination TEXT,
   ProblemReporterAlternateDestination TEXT,
   DiagnosticsReporterDestination TEXT,
   DiagnosticsReporterAlternateDestination TEXT,
   ProductName TEXT,
   Version TEXT);

CREATE TRIGGER ApplicationSettingsRows AFTER INSERT ON Application
BEGIN
   INSERT INTO UXSettings (ApplicationId) VALUES (NEW.Id);
   INSERT INTO ReporterSettings (ApplicationId) VALUES (NEW.Id);
END;

CREATE TABLE State (
   CheckingForUpdates BOOLEAN NOT NULL DEFAULT 0,
   ClientVersion TEXT);
INSERT INTO State (CheckingForUpdates) VALUES (0);

-- Catalog packages; Xml holds the serialized DeliveryPackageData, UniqueId is
-- Domain~ParentName~Name~Version~Platform~InternalName~Major~Minor.
CREATE TABLE DeliveryPackage (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryTargetId INTEGER NOT NULL REFERENCES DeliveryTarget(Id),
   UniqueId TEXT NOT NULL UNIQUE,
   DeliveryPackageType TEXT NOT NULL,
   Domain TEXT NOT NULL,
   InternalName TEXT NOT NULL,
   MajorVersion INT NOT NULL,
   MinorVersion INT NOT NULL,
   ValidFromDateTime DATETIME,
   ValidToDateTime DATETIME,
   Enabled BOOLEAN NOT NULL DEFAULT 1,
   Xml TEXT NOT NULL,
   EndUserLicenseAgreementDeclined BOOLEAN NOT NULL DEFAULT 0);

CREATE TABLE DownloadJob (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryPackageId INTEGER NOT NULL REFERENCES DeliveryPackage(Id),
   JobId TEXT NOT NULL,
   StartDateTime DATETIME NOT NULL,
   FinishDateTime DATETIME);

CREATE TABLE NotificationPackageUsage (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryPackageId INTEGER NOT NULL REFERENCES DeliveryPackage(Id),
   UserName TEXT,
   UserFullName TEXT,
   UserUniqueId TEXT NOT NULL,
   LastReadDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
   Read BOOLEAN NOT NULL DEFAULT 1);

CREATE TABLE UpdatePackageUsage (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   DeliveryPackageId INTEGER NOT NULL REFERENCES DeliveryPackage(Id),
   Hidden BOOLEAN NOT NULL DEFAULT 0);

CREATE TABLE ActivityLog (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ActivityType TEXT NOT NULL,
   StartDateTime DATETIME NOT NULL,
   EndDateTime DATETIME,
   ResultCode INT,
   ErrorMessage TEXT,
   ErrorDetails TEXT,
   SerializedError TEXT,
   ClientAssemblyVersion TEXT,
   ClientFileVersion TEXT,
   AutomaticUpdateSetting TEXT,
   InstallScheduleDaysOfWeek TEXT,
   InstallScheduleTimeOfDay TEXT,
   OSVersion TEXT,
   OSServicePack TEXT,
   UserSolicited BOOLEAN NOT NULL DEFAULT 0,
   MetricsStatus TEXT NOT NULL,
   ApplicationId TEXT,
   DeliveryTargetParentName TEXT,
   DeliveryTargetName TEXT,
   DeliveryTargetDomain TEXT,
   DeliveryTargetVersion TEXT,
   SharedDownloadsClient BOOLEAN NOT NULL DEFAULT 0,
   SharedDownloadsServer BOOLEAN NOT NULL DEFAULT 0,
   SharedDownloadsFeatureEnabled BOOLEAN NOT NULL DEFAULT 0,
   IsMetricsSender BOOLEAN);

CREATE TABLE InstallActivityLog (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ActivityLogId INTEGER NOT NULL REFERENCES ActivityLog(Id),
   DeliveryPackageId INTEGER REFERENCES DeliveryPackage(Id),
   RequiredRestartType TEXT NOT NULL,
   AcknowledgedByUser BOOLEAN NOT NULL DEFAULT 0,
   FallbackMode BOOLEAN NOT NULL DEFAULT 0,
   FallbackTrigger INT);

CREATE TABLE DownloadActivityLog (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ActivityLogId INTEGER NOT NULL REFERENCES ActivityLog(Id),
   DeliveryPackageId INTEGER REFERENCES DeliveryPackage(Id),
   BytesTransferred INTEGER,
   FailedFileUrl TEXT,
   FailedFileLocalName TEXT);

CREATE TABLE RegistrationActivityLog (
   Id INTEGER PRIMARY KEY AUTOINCREMENT,
   ActivityLogId INTEGER NOT NULL REFERENCES ActivityLog(Id),
   OSEdition TEXT,
   OSArchitecture TEXT,
   Locale TEXT,
   ProcessorType TEXT,
   ProcessorCount INT,
   PhysicalRamInMB INTEGER,
   DiskSpaceInGB INTEGER,
   NetworkSpeedInBytesPerSecond INTEGER,
   ScreenResolution TEXT,
   WindowsExperienceIndex REAL);
