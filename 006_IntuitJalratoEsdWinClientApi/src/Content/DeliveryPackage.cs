/*
 * Describes one downloadable content package and drives the foreground download of its files.
 * Internal Set methods fill in identity, versions, locales, localized texts and validity dates;
 * public getters log each call and return them, and most public members log any failure and
 * rethrow it, wrapped in GeneralException when it is not a BaseException. Download chooses one of
 * three paths: stop when the FileManager reports the files present, resume a job the DataAccessor
 * has recorded as started, or start a new job. A failed new job falls back from the job-based
 * downloader to HttpClient, and each outcome is recorded with LogDownloadActivity. CancelAsync
 * works with the running download through a flag and a callback that are both guarded by one lock.
 * Titles, summaries, release notes and EULAs choose a locale by exact culture, then by
 * three-letter language, then the same two steps for the default locale.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Api.Content
{
    public abstract partial class DeliveryPackage : IDeliveryPackage
    {
        #region Member variables

        // Logger
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        // It can get under the .NET limit pretty quickly if we're not careful with DataAccessor instantiations
        private Dictionary<string, DeliveryPackageDataAccessor> mDataAccessorCache = new Dictionary<string, DeliveryPackageDataAccessor>();
        /// <summary>
        /// Maps an application id to its persistent store directory, so the several
        /// ApplicationPersistenceStore reads made during one download resolve the directory once
        /// per id. Like the accessor cache, it is per instance, so each new package starts with
        /// both caches empty.
        /// </summary>
        private Dictionary<string, string> mApplicationPersistenceStoreCache = new Dictionary<string, string>();

        // Manifest-file-set attributes
        private System.Version mMinimumSupportedClientVersion;
        /// <summary>
        /// Scopes the settings lookups, the content directory, the data accessor and every
        /// FileManager this class creates. It stays null until the ApplicationId setter runs, and
        /// most download members need it set first.
        /// </summary>
        private string mApplicationId;
        /// <summary>
        /// Its Domain, ParentName, Name, Version and Platform form the leading parts of UniqueId
        /// and VersionIndependentId, and it is passed to ClientDirectoryUtilities to pick the
        /// content directory.
        /// </summary>
        private DeliveryTargetData mDeliveryTarget;
        /// <summary>
        /// Nullable so that UniqueId can detect a missing version. The package root path appends it
        /// after "v", and a null value concatenates as empty text, giving a folder named just "v".
        /// </summary>
        private int? mMajorVersion = null;
        /// <summary>
        /// Part of UniqueId only; the minor version does not appear in any directory path built
        /// here.
        /// </summary>
        private int? mMinorVersion = null;
        private string mInternalName;
        private string mDomain;
        /// <summary>
        /// Stored as a name and checked against SupportedLocales on every DefaultLocale read, not
        /// when it is set.
        /// </summary>
        private string mDefaultLocale;
        /// <summary>
        /// Starts as the thread's UI culture when the instance is created and is not checked
        /// against SupportedLocales until the setter is used. GetLocalizedText tries it first.
        /// </summary>
        private CultureInfo mCurrentLocale = CultureInfo.CurrentUICulture;
        private DeliveryPackagePublishingPhase mPublishingPhase;
        /// <summary>
        /// Both the DefaultLocale getter and the CurrentLocale setter iterate this collection, so
        /// it must be set before either is used.
        /// </summary>
        private ReadOnlyCollection<CultureInfo> mSupportedLocales;
        /// <summary>
        /// A null array makes DisplayTitle return an empty string; any array, even an empty one,
        /// goes through locale matching.
        /// </summary>
        private LocalizedText[] mDisplayTitle;
        /// <summary>
        /// Stored and returned as given; DisplayTitle does not consult it.
        /// </summary>
        private string mOverriddenDisplayTitle;
        /// <summary>
        /// Internal, so code elsewhere in the assembly can read it directly as well as through
        /// LocalizedSummary.
        /// </summary>
        internal LocalizedText[] mSummary;
        /// <summary>
        /// Stored and returned as given; Summary does not consult it.
        /// </summary>
        private string mOverriddenSummary;
        private DateTime mPublishDateTime;
        /// <summary>
        /// Null until SetValidFromDateTime runs. The setter takes a non-nullable DateTime, so once
        /// set it cannot be returned to null through this class.
        /// </summary>
        private DateTime? mValidFromDateTime = null;
        /// <summary>
        /// Null until SetValidToDateTime runs, and just as with the from date the setter cannot
        /// clear it.
        /// </summary>
        private DateTime? mValidToDateTime = null;
        private bool mReleaseNotesLinkVisible;
        private Icon mIcon;
        /// <summary>
        /// The declared file list. ContentSizeInBytes sums it, and GetFileManager(null) wraps it as
        /// the single FileGroup aimed at the F subdirectory.
        /// </summary>
        private FileContentData mFileContent;

        // Cancellation handling
        private object mCancelSyncRoot = new object();
        /// <summary>
        /// Set to true by CancelAsync and never reset in this class. After that, every
        /// SetOnCancelAsync call returns false and HasUserCanceled stays true for the life of the
        /// instance.
        /// </summary>
        private bool mCancelCurrentAction;
        /// <summary>
        /// Invoked by CancelAsync while it holds the lock. SetOnCancelAsync registers the current
        /// FileManager's CancelAsync here, and Download's finally block clears it unless a cancel
        /// has already been recorded.
        /// </summary>
        private GenericEventHandler OnCancelAsync;

        #endregion

        #region Constructors & initialization

        /// <summary>
        /// Internal, so only types in this assembly can derive from the class. Fields are populated
        /// afterwards through the internal setters.
        /// </summary>
        internal DeliveryPackage()
        {
        }

        #endregion

        #region Properties & methods

        internal System.Version MinimumSupportedClientVersion
        {
            get { return mMinimumSupportedClientVersion; }
            set { mMinimumSupportedClientVersion = value; }
        }

        /// <summary>
        /// The getter returns null until set. The setter rejects null or empty text through
        /// ParamValidator and routes the failure through the usual log-and-wrap handler.
        /// </summary>
        internal string ApplicationId
        {
            // This is POSTDATED by initialization, so can't just be set in the constructor
            get { return mApplicationId; }
            set 
            {
                try
                {
                    ParamValidator.CheckIsNotNullOrEmptyString(value, "ApplicationId");
                    mApplicationId = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    // Exceptions that are already BaseException are rethrown with `throw;`, which
                    // keeps their stack. Anything else is logged and replaced by a
                    // GeneralException that is given the message and the original exception.
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the application settings on every access, with no caching. In HttpClient mode,
        /// Download ignores recorded jobs and ProcessNewJobInForeground starts straight with
        /// HttpClient.
        /// </summary>
        private ServerLoggingMode LoggingMode
        {
            get
            {
                ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

                return settings.ServerLoggingMode;
            }
        }

        internal DeliveryTargetData DeliveryTarget
        {
            get { return mDeliveryTarget; }
            set { mDeliveryTarget = value; }
        }

        /// <summary>
        /// Builds &lt;content dir&gt;\&lt;InternalName&gt;\v&lt;MajorVersion&gt;. For example,
        /// InternalName "pkg" with major 3 gives contentDir\pkg\v3, so every minor version of one
        /// major version shares a directory.
        /// </summary>
        private string GetPackageRootDirectory()
        {
            string contentDir = ClientDirectoryUtilities.GetContentFileDirectory(mApplicationId, mDeliveryTarget);
            return Path.Combine(contentDir, Path.Combine(mInternalName, "v" + mMajorVersion));
        }

        /// <summary>
        /// The download target directory that GetFileManager(null) hands to its FileGroup.
        /// </summary>
        internal string GetFilesSubDirectory()
        {
            // the root directory + "F"
            return GetSubDirectory("F");
        }

        /// <summary>
        /// Appends one segment to the package root; GetFilesSubDirectory passes "F".
        /// </summary>
        internal string GetSubDirectory(string subDir)
        {
            string root = GetPackageRootDirectory();
            return Path.Combine(root, subDir);
        }

        /// <summary>
        /// Gets the path to files that are localized to a specified culture.
        /// </summary>
        /// <param name="subRoot">A subdirectory under the root delivery package directory.</param>
        /// <param name="locale">Is a locale that is supported by this delivery package.</param>
        /// <returns>The path to files that are localized to a specified culture.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected string GetLocalizedSubdirectory(string subRoot, string locale)
        {
            // Appends the subroot and then the locale. For example, ("E", "en-US") gives
            // root\E\en-US, the form GetEndUserLicenseAgreement uses.
            string localizedSubDirectory = Path.Combine(GetPackageRootDirectory(), subRoot);
            localizedSubDirectory = Path.Combine(localizedSubDirectory, locale);

            return localizedSubDirectory;
        }

        /// <summary>
        /// Caches one accessor per ApplicationId. If the id changes, a different accessor is
        /// created and kept; an accessor once created is reused for the instance's lifetime.
        /// ApplicationId must be set, because Dictionary rejects a null key.
        /// </summary>
        internal DeliveryPackageDataAccessor DataAccessor
        {
            get
            {
                if (mDataAccessorCache.ContainsKey(ApplicationId))
                {
                    return mDataAccessorCache[ApplicationId];
                }
                // The same directory lookup as ApplicationPersistenceStore, so the accessor and
                // the store path refer to one location.
                string storeDir = ApplicationDescriptor.GetExistingPersistentStoreDirectory(ApplicationId);
                DeliveryPackageDataAccessor result = new DeliveryPackageDataAccessor(storeDir);
                mDataAccessorCache.Add(ApplicationId, result);
                return result;
            }
        }

        /// <summary>
        /// Follows the same cache-per-id pattern as DataAccessor but keeps only the directory
        /// string, which is passed to the FileManager job calls.
        /// </summary>
        internal string ApplicationPersistenceStore
        {
            get
            {
                if (mApplicationPersistenceStoreCache.ContainsKey(ApplicationId))
                {
                    return mApplicationPersistenceStoreCache[ApplicationId];
                }

                string result = ApplicationDescriptor.GetExistingPersistentStoreDirectory(ApplicationId);
                mApplicationPersistenceStoreCache.Add(ApplicationId, result);
                return result;
            }
        }

        /// <summary>
        /// Joins eight parts with "~" and checks none of them. For example, Domain "d", ParentName
        /// null, Name "n", Version "1", Platform "win", InternalName "pkg", major 2 and minor 0
        /// give "d~~n~1~win~pkg~2~0". The download code calls it directly inside log messages.
        /// </summary>
        internal string GetUniqueId()
        {
            string result =
                mDeliveryTarget.Domain + "~" +
                mDeliveryTarget.ParentName + "~" +
                mDeliveryTarget.Name + "~" +
                mDeliveryTarget.Version + "~" +
                mDeliveryTarget.Platform + "~" +
                mInternalName + "~" +
                mMajorVersion + "~" +
                mMinorVersion;
            return result;
        }

        /// <summary>
        /// Checks every part except ParentName, which may be empty, and then delegates to
        /// GetUniqueId. Any failed check goes through the log-and-wrap handler instead of returning
        /// a partial id.
        /// </summary>
        public string UniqueId
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Domain, "Domain");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Name, "Name");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Version, "Version");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Platform, "Platform");
                    ParamValidator.CheckIsNotNullOrEmptyString(mInternalName, "InternalName");
                    ParamValidator.CheckIsNotNull(mMajorVersion, "MajorVersion");
                    ParamValidator.CheckIsNotNull(mMinorVersion, "MinorVersion");

                    return GetUniqueId();
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The UniqueId parts without the two package version numbers, so all versions of one
        /// package share this value. The delivery target's own Version is still included, so with
        /// the example above it gives "d~~n~1~win~pkg".
        /// </summary>
        public string VersionIndependentId
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Domain, "Domain");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Name, "Name");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Version, "Version");
                    ParamValidator.CheckIsNotNullOrEmptyString(mDeliveryTarget.Platform, "Platform");
                    ParamValidator.CheckIsNotNullOrEmptyString(mInternalName, "InternalName");

                    string result = mDeliveryTarget.Domain + "~" +
                        mDeliveryTarget.ParentName + "~" +
                        mDeliveryTarget.Name + "~" +
                        mDeliveryTarget.Version + "~" +
                        mDeliveryTarget.Platform + "~" +
                        mInternalName;

                    return result;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the field as set by SetInternalName, and null before that.
        /// </summary>
        public string InternalName
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mInternalName;
            }
        }

        /// <summary>
        /// Rejects null or empty text; SetMajorVersion and SetMinorVersion, by contrast, do no
        /// checks.
        /// </summary>
        internal void SetInternalName(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "InternalName");
            mInternalName = value;
        }

        public string Domain
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mDomain;
            }
        }

        internal void SetDomain(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "Domain");
            mDomain = value;
        }

        /// <summary>
        /// Casting the nullable field throws InvalidOperationException when no major version was
        /// set, and the handler below turns that into a GeneralException.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return (int)mMajorVersion;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        internal void SetMajorVersion(int value)
        {
            mMajorVersion = value;
        }

        /// <summary>
        /// Same as MajorVersion: an unset minor version surfaces as a GeneralException.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return (int)mMinorVersion;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        internal void SetMinorVersion(int value)
        {
            mMinorVersion = value;
        }

        /// <summary>
        /// Builds a CultureInfo from the stored name, which throws for a name CultureInfo does not
        /// know, and compares it with each supported locale. It returns the stored string on the
        /// first match. With no match it throws ApplicationException, which the handler wraps;
        /// GetLocalizedText reads this property, so these errors also reach callers there.
        /// </summary>
        public string DefaultLocale
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    CultureInfo cultureInfo = new CultureInfo(mDefaultLocale);

                    foreach (CultureInfo supportedLocale in this.SupportedLocales)
                    {
                        // CultureInfo.Equals compares cultures, so for example a stored "en-US"
                        // matches a supported en-US but not en-GB.
                        if (supportedLocale.Equals(cultureInfo))
                        {
                            return mDefaultLocale;
                        }
                    }

                    throw new ApplicationException("The DefaultLocale: " + mDefaultLocale + " is not supported.");
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        internal void SetDefaultLocale(string value)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(value, "DefaultLocale");
            mDefaultLocale = value;
        }

        /// <summary>
        /// Returns whatever SetPublishingPhase stored, or the enum's default before that.
        /// </summary>
        public DeliveryPackagePublishingPhase PublishingPhase
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mPublishingPhase;
            }
        }

        internal void SetPublishingPhase(DeliveryPackagePublishingPhase value)
        {
            mPublishingPhase = value;
        }

        public ReadOnlyCollection<CultureInfo> SupportedLocales
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mSupportedLocales;
            }
        }

        internal void SetSupportedLocales(ReadOnlyCollection<CultureInfo> value)
        {
            mSupportedLocales = value;
        }

        /// <summary>
        /// Gets or sets currently used locale for returning the user prompt values. This locale must be in the returned by the <see cref="SupportedLocales"/>.
        /// </summary>
        public CultureInfo CurrentLocale
        {
            get
            {
                return mCurrentLocale;
            }

            // Accepts only a value equal to one of the SupportedLocales; otherwise it throws
            // GeneralException and leaves the current locale as it was. Equals returns false for
            // null, so a null value also throws.
            set
            {
                foreach (CultureInfo supportedLocale in this.SupportedLocales)
                {
                    if (supportedLocale.Equals(value))
                    {
                        mCurrentLocale = value;
                        return;
                    }
                }

                throw new GeneralException("The value to be set in current locale is not supported.");
            }
        }

        /// <summary>
        /// Gets or sets the display titles for this delivery package
        /// </summary>
        /// <value>The display titles for this delivery package</value>
        internal LocalizedText[] LocalizedDisplayTitle
        {
            get { return mDisplayTitle; }
            set { mDisplayTitle = value; }
        }

        /// <summary>
        /// A null array returns an empty string. Otherwise GetLocalizedText resolves the text, and
        /// when no locale matches, including for an empty array, its ApplicationException comes
        /// back wrapped as GeneralException.
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    if (mDisplayTitle == null)
                    {
                        return "";
                    }
                    return GetLocalizedText(mDisplayTitle);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Plain storage with logging of both reads and writes; nothing else in this class reads
        /// the override.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string OverriddenDisplayTitle
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return mOverriddenDisplayTitle;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    mOverriddenDisplayTitle = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the field without the method-log entry that the public PublishDateTime getter
        /// writes.
        /// </summary>
        internal DateTime GetPublishDateTime()
        {
            return mPublishDateTime;
        }

        public DateTime PublishDateTime
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return GetPublishDateTime();
            }
        }

        internal void SetPublishDateTime(DateTime value)
        {
            mPublishDateTime = value;
        }

        /// <summary>
        /// Null when SetValidFromDateTime was never called.
        /// </summary>
        public DateTime? ValidFromDateTime
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mValidFromDateTime;
            }
        }

        internal void SetValidFromDateTime(DateTime value)
        {
            mValidFromDateTime = value;
        }

        public DateTime? ValidToDateTime
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                return mValidToDateTime;
            }
        }

        internal void SetValidToDateTime(DateTime value)
        {
            mValidToDateTime = value;
        }

        /// <summary>
        /// Gets or sets the summaries for this delivery package
        /// </summary>
        /// <value>The summaries for this delivery package</value>
        [CLSCompliant(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal LocalizedText[] LocalizedSummary
        {
            get { return mSummary; }
            set { mSummary = value; }
        }

        /// <summary>
        /// An empty array returns an empty string. A non-empty array goes through GetLocalizedText,
        /// and because there is no try/catch here its ApplicationException reaches the caller
        /// unwrapped.
        /// </summary>
        public string Summary
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                // backwards compatibility - in previous version, the summaries parameter was optional
                if (mSummary.Length > 0)
                    return GetLocalizedText(mSummary);
                else
                    return "";
            }
        }

        /// <summary>
        /// Stored as given and logged on both get and set.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string OverriddenSummary
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return mOverriddenSummary;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    mOverriddenSummary = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Plain flag storage with logging.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ReleaseNotesLinkVisible
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return mReleaseNotesLinkVisible;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    mReleaseNotesLinkVisible = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the Icon reference as given and logs reads and writes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Icon Icon
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return mIcon;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            set
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod(), value);
                    mIcon = value;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        // CancelAsync should act similarly to the predefined .NET CancelAsync 
        //   in asynchronous patterns
        public void CancelAsync()
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                // Setting the flag and calling the callback happen under the same lock
                // SetOnCancelAsync uses. So either a registration comes first and its handler is
                // called here, or the registration sees the flag and refuses, and a cancel is not
                // lost between the two. A cancel made before any download leaves nothing to call,
                // but the next download then returns userCanceled true at once.
                lock (mCancelSyncRoot)
                {
                    mCancelCurrentAction = true; // we don't handle multiple concurrent actions, so there's no need to be more picky

                    if (OnCancelAsync != null)
                    {
                        // The callback runs while the lock is held, so HasUserCanceled and
                        // SetOnCancelAsync on other threads wait until it returns.
                        OnCancelAsync();
                    }
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
                if ((e is BaseException) == false)
                {
                    throw new GeneralException(e.Message, e);
                }
                else
                {
                    throw;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool HasUserCanceled
        {
            get
            {
                bool result;
                mLog.Method(MethodBase.GetCurrentMethod());
                lock (mCancelSyncRoot)
                {
                    result = mCancelCurrentAction;
                }
                return result;
            }
        }

        /// <summary>
        /// Signature of the callback that SetOnCancelAsync stores and CancelAsync invokes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected delegate void GenericEventHandler();

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool SetOnCancelAsync(GenericEventHandler handler)
        {
            bool result;
            lock (mCancelSyncRoot)
            {
                if (mCancelCurrentAction)
                {
                    result = false;
                }
                else
                {
                    OnCancelAsync = handler;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Raised with this package as the sender, once for each progress report the attached
        /// FileManager gives during a download.
        /// </summary>
        public event EventHandler<DeliveryPackageDownloadProgressChangedEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Logs the percentage with invariant formatting and raises DownloadProgressChanged with
        /// this package as the sender, replacing the FileManager sender it received.
        /// </summary>
        private void OnDownloadProgressChanged(object sender, DeliveryPackageDownloadProgressChangedEventArgs e)
        {
            mLog.Debug("Package Download Progress %: " + e.ProgressPercentage.ToString(NumberFormatInfo.InvariantInfo));
            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Raised once for each Download call, on success, cancel or failure.
        /// </summary>
        public event EventHandler<DeliveryPackageDownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// Raises DownloadCompleted with this package as the sender.
        /// </summary>
        private void OnDownloadCompleted(object sender, DeliveryPackageDownloadCompletedEventArgs e)
        {
            mLog.Debug("Download completed ");
            if (DownloadCompleted != null)
            {
                DownloadCompleted(this, e);
            }
        }

        /// <summary>
        /// Checks the files on disk first. It resumes a recorded job only when not in HttpClient
        /// mode, and otherwise starts a new job. A failure raises DownloadCompleted carrying the
        /// exception and is then rethrown unchanged, with no wrapping here.
        /// </summary>
        internal void Download(out bool userCanceled)
        {
            try
            {
                String currentJobId;
                // A manager built from FileContent for the F directory; its IsDownloadNeeded
                // decides whether any work is done.
                FileManager fileManager = GetFileManager(null);

                // If the files don't need downloading, don't bother going further
                if (!fileManager.IsDownloadNeeded)
                {
                    mLog.Debug("The files don't need downloading");
                    userCanceled = false;

                    // bail here
                }
                // If still downloaded, then see if there's a download job that's still in progress
                else if (DataAccessor.IsDownloadJobStarted(this, out currentJobId) && LoggingMode != ServerLoggingMode.HttpClient)
                {
                    // This branch runs only when IsDownloadJobStarted found a job (it is evaluated
                    // first and yields currentJobId) and the mode is not HttpClient. In HttpClient
                    // mode a recorded job is ignored and the final branch downloads anew.
                    mLog.Debug("An existing job exists:" + currentJobId);
                    ProcessExistingJobInForeground(currentJobId, out userCanceled);
                    // Re-checks the files through the manager built at the start, whichever path
                    // the resume took. Any remaining need starts one more new job, and its cancel
                    // result replaces userCanceled. If the user canceled during the resume, that
                    // new job's SetOnCancelAsync fails and it returns userCanceled true without
                    // downloading.
                    if (fileManager.IsDownloadNeeded)
                    {
                        mLog.Warning("Downloading again via new job");
                        ProcessNewJobInForeground(fileManager, out userCanceled);
                    }
                }
                else
                {
                    mLog.Debug("Downloading via new job");
                    ProcessNewJobInForeground(fileManager, out userCanceled);
                }
                // The success and cancel paths both report a null error here, with userCanceled
                // telling them apart.
                OnDownloadCompleted(this, new DeliveryPackageDownloadCompletedEventArgs(null, userCanceled));
            }
            catch (Exception e)
            {
                // The failure is reported with canceled false before the exception propagates.
                OnDownloadCompleted(this, new DeliveryPackageDownloadCompletedEventArgs(e, false));
                throw;
            }
            finally
            {
                // cleanup
                SetOnCancelAsync(null);
            }
        }

        /// <summary>
        /// Builds a fresh manager from FileContent, for the existing-job paths that need to start
        /// over.
        /// </summary>
        internal void ProcessNewJobInForeground(out bool userCanceled)
        {
            FileManager fileManager = GetFileManager(null);
            ProcessNewJobInForeground(fileManager, out userCanceled);
        }

        internal void ProcessNewJobInForeground(FileManager fileManager, out bool userCanceled)
        {
            // Transfer down the local events from the FileManager
            fileManager.DownloadProgressChanged += delegate(object sender, DownloadContentProgressChangedEventArgs e)
            {
                // Converts each FileManager progress report into package event args and passes it
                // to OnDownloadProgressChanged. The handler is attached to the manager given to
                // this call.
                OnDownloadProgressChanged(sender, new DeliveryPackageDownloadProgressChangedEventArgs(e.ProgressPercentage, e.EstimatedTimeRemaining, e.Description));
            };

            // Registration fails only when a cancel was already recorded; the download is then
            // skipped and userCanceled is reported as true.
            if (!SetOnCancelAsync(fileManager.CancelAsync))
            {
                mLog.Info("Canceling download");
                userCanceled = true;
                return;
            }

            // HttpClient mode starts directly with HttpClient; any other mode tries the job-based
            // downloader first.
            bool useHttpClient = false;

            if (LoggingMode == ServerLoggingMode.HttpClient)
            {
                useHttpClient = true;
            }

            // Runs at most two passes. A job-based failure switches to HttpClient and loops once
            // more. An HttpClient pass either breaks on success or cancel, or rethrows on failure.
            while (true)
            {
                // Captured on each pass, so an HttpClient retry logs its own start time rather
                // than the failed job's.
                DateTime startDateTime = DateTime.Now;

                if (useHttpClient)
                {
                    // HTTP Client download implementation
                    try
                    {
                        mLog.Info("Downloading " + GetUniqueId() + " using HttpClient");
                        // The out parameter is assigned by the call; a cancel is logged but no
                        // activity record is written for it.
                        fileManager.DownloadFileGroupsUsingHttpClient(out userCanceled);

                        if (userCanceled == true)
                        {// handle user cancel
                            mLog.Debug("Content download was canceled while using HttpClient.");
                        }
                        else // DONE
                        {
                            mLog.Info("Finished downloading " + GetUniqueId() + " using HttpClient");



                            // Read for IsMetricsSender, which is passed through to the activity
                            // log.
                            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

                            // The success record has error code 0 and no exception, message, stack
                            // or file names. Its byte count is the declared ContentSizeInBytes,
                            // not a measured transfer, and userSolicited is true.
                            DataAccessor.LogDownloadActivity(
                                this,
                                startDateTime,
                                DateTime.Now,
                                0,
                                null,
                                null,
                                null,
                                this.ContentSizeInBytes,
                                null,
                                null,
                                true,
                                settings.IsMetricsSender
                                );
                        }
                    }
                    catch (Exception downloadException)
                    {
                        // An HttpClient failure is recorded as error activity and rethrown, with
                        // no further fallback.
                        mLog.Error("Error downloading " + GetUniqueId() + " using HttpClient", downloadException);
                        CaptureDownloadErrorActivity(startDateTime, downloadException, true);
                        throw;
                    }
                }
                else // Start by using the OIP BITS download implementation
                {
                    // Stays null until a job id exists; the catch block uses it to decide whether
                    // a job row needs closing.
                    String newJobId = null;
                    try
                    {
                        newJobId = fileManager.GenerateNewJobId();

                        // Recording the job before downloading lets a later Download or
                        // DownloadPhase find it through IsDownloadJobStarted.
                        DataAccessor.StartDownloadJob(this, newJobId);

                        // Downloads into the files directory as a job tied to the persistent
                        // store, with the demote-on-cancel choice taken from the automatic update
                        // setting.
                        fileManager.DownloadContentInForeground(ApplicationPersistenceStore, newJobId, DetermineDemoteOnCancel(), out userCanceled);
                        // On cancel, FinishDownloadJob is not called, so the job keeps the state
                        // StartDownloadJob gave it.
                        if (userCanceled)
                        {
                            mLog.Debug("Content download was canceled.");
                        }
                        else
                        {
                            // Clearing newJobId after finishing keeps the catch block from
                            // finishing the same job again if the activity logging below throws.
                            DataAccessor.FinishDownloadJob(newJobId, DateTime.Now);
                            newJobId = null;

                            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

                            DataAccessor.LogDownloadActivity(
                                this,
                                startDateTime,
                                DateTime.Now,
                                0,
                                null,
                                null,
                                null,
                                this.ContentSizeInBytes,
                                null,
                                null,
                                true,
                                settings.IsMetricsSender
                                );
                        }
                    }
                    catch (Exception downloadException)
                    {
                        // Job-based failures are logged as warnings only; no error activity is
                        // recorded for them before the HttpClient retry.
                        mLog.Warning("Error foreground downloading new job for " + GetUniqueId(), downloadException);
                        if (newJobId != null)
                        {
                            DataAccessor.FinishDownloadJob(newJobId, DateTime.Now);
                        }

                        // Switch here to HTTP Client based download implementation
                        useHttpClient = true;
                        mLog.Info("Retrying download using HttpClient");

                        // Goes back to the top of the loop with useHttpClient now true, so the
                        // next pass downloads through HttpClient.
                        continue; // Note: this is very important, as it allows execution to retry the content download.
                    }
                }

                // The download was successful, so break out of the while loop.
                break;
            }
        }

        /// <summary>
        /// Attaches a manager to the recorded job and asks it to finalize. The three-state result
        /// chooses the path: null (status unknown) starts a new job, true goes to the finished-job
        /// handling, and false resumes the ongoing job.
        /// </summary>
        private void ProcessExistingJobInForeground(string jobId, out bool userCanceled)
        {
            FileManager fileManager = GetFileManager(jobId);

            Exception downloadException;
            // Also yields the error, if any, that the background job ended with; only the finished
            // branch uses it.
            bool? jobFinished = fileManager.FinalizeBackgroundJob(this.ApplicationPersistenceStore, out downloadException);

            // If the downloader doesn't have a status on the background job, then kick off a new job
            if (!jobFinished.HasValue)
            {
                mLog.Debug("The filemanager doesn't know the status of the job, so we're just kicking off a new one");
                ProcessNewJobInForeground(out userCanceled);
            }
            // Fix up the existing download job in the database, download if necessary, etc.
            else if (jobFinished.Value)
            {
                mLog.Debug("The job is finished");
                ProcessFinishedJobInForeground(jobId, downloadException, out userCanceled);
            }
            else // still in progress
            {
                mLog.Debug("The job is not finished");
                ProcessOngoingJobInForeground(jobId, out userCanceled);
            }
        }

        /// <summary>
        /// Resumes an existing job in the foreground. On failure it closes the job row, records
        /// error activity using the row's start time and rethrows; unlike new jobs, there is no
        /// HttpClient fallback here.
        /// </summary>
        private void ProcessOngoingJobInForeground(string jobId, out bool userCanceled)
        {
            try
            {
                // Built by job id rather than from FileContent, so it continues the recorded job.
                FileManager fileManager = GetFileManager(jobId);

                fileManager.DownloadProgressChanged += delegate(object sender, DownloadContentProgressChangedEventArgs e)
                {
                    OnDownloadProgressChanged(sender, new DeliveryPackageDownloadProgressChangedEventArgs(e.ProgressPercentage, e.EstimatedTimeRemaining, e.Description));
                };

                // As for new jobs, a cancel recorded earlier ends the call before any download
                // with userCanceled true.
                if (!SetOnCancelAsync(fileManager.CancelAsync))
                {
                    mLog.Info("Canceling download");
                    userCanceled = true;
                    return;
                }

                // The task has started, but is not running.
                fileManager.DownloadExistingJobInForeground(this.ApplicationPersistenceStore, DetermineDemoteOnCancel(), out userCanceled);
                // The out value comes from DownloadExistingJobInForeground.
                if (userCanceled)
                {
                    mLog.Debug("Canceled downloading of job in foreground:" + jobId);
                }
                else
                {
                    mLog.Debug("Successfully downloaded job in foreground:" + jobId);
                    // Logs activity only when FinishDownloadJob returns true, the same guard
                    // ProcessFinishedJobInForeground uses. The start and finish times come from
                    // the stored job row, not from the current attempt.
                    if (DataAccessor.FinishDownloadJob(jobId, DateTime.Now))
                    {
                        ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);
                        DownloadJob downloadJob = DataAccessor.GetDownloadJobById(jobId, mApplicationId);
                        DataAccessor.LogDownloadActivity(
                            this,
                            downloadJob.StartDateTime,
                            downloadJob.FinishDateTime,
                            0,
                            null,
                            null,
                            null,
                            this.ContentSizeInBytes,
                            null,
                            null,
                            true,
                            settings.IsMetricsSender
                            );
                    }
                }
            }
            catch (Exception e)
            {
                // Closes the job before reading it back, so the row reflects the finish time and
                // supplies the start time for the error record.
                DataAccessor.FinishDownloadJob(jobId, DateTime.Now);
                DownloadJob downloadJob = DataAccessor.GetDownloadJobById(jobId, mApplicationId);
                mLog.Error("Error foreground downloading existing job for " + GetUniqueId(), e);
                CaptureDownloadErrorActivity(downloadJob.StartDateTime, e, true);
                throw;
            }
        }

        /// <summary>
        /// Handles a job the downloader reports as finished. It closes the job row, then either
        /// restarts (after a job error or missing files) or logs success. Activity is recorded only
        /// when this call's FinishDownloadJob returned true.
        /// </summary>
        private void ProcessFinishedJobInForeground(string jobId, Exception downloadException, out bool userCanceled)
        {
            // Defaults to false because only the two restart branches assign it.
            userCanceled = false;
            // A single timestamp serves as both the job's finish time and the logged end time.
            DateTime now = DateTime.Now;

            // Read up front for its StartDateTime, which every record written below uses.
            DownloadJob downloadJob = DataAccessor.GetDownloadJobById(jobId, mApplicationId);

            // Going in, we don't know whether or not the job is already marked finished in the database.
            bool jobDatabaseFinished = DataAccessor.FinishDownloadJob(jobId, now);

            // If the downloader tells us there's an error, we need to re-kick off the download.
            if (downloadException != null)
            {
                // On a job error the error activity is recorded, with userSolicited false, only if
                // this call closed the row; a new foreground job follows in every case.
                mLog.Debug("Finishing errored job: " + jobId);
                if (jobDatabaseFinished)
                {
                    CaptureDownloadErrorActivity(downloadJob.StartDateTime, downloadException, false);
                }

                ProcessNewJobInForeground(out userCanceled);
            }
            else // the download finished alright, but that doesn't mean all the downloads were successful / the files are there
            {
                mLog.Debug("Finished job according to file manager: " + jobId);
                // A fresh manager built from FileContent checks the actual files, since a finished
                // job does not guarantee that they are present.
                FileManager newFileManager = GetFileManager(null);
                if (newFileManager.IsDownloadNeeded)
                {
                    mLog.Warning("We were told the job was finished, but the files still need downloading");
                    if (jobDatabaseFinished)
                    {
                        try
                        {
                            // Throwing and catching at once gives the exception a populated
                            // StackTrace, which CaptureDownloadErrorActivity records; a
                            // never-thrown exception has a null StackTrace.
                            throw new UnknownDownloadException("The downloaded files no longer exist");
                        }
                        catch (Exception e)
                        {
                            CaptureDownloadErrorActivity(downloadJob.StartDateTime, e, false);
                        }
                    }
                    ProcessNewJobInForeground(out userCanceled);
                }
                else
                {
                    mLog.Debug("Verified presence of files");
                    if (jobDatabaseFinished)
                    {
                        ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

                        // The success record marks userSolicited false and ends at the shared
                        // timestamp.
                        DataAccessor.LogDownloadActivity(
                            this,
                            downloadJob.StartDateTime,
                            now,
                            0,
                            null,
                            null,
                            null,
                            this.ContentSizeInBytes,
                            null,
                            null,
                            false,
                            settings.IsMetricsSender
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Does the the cleanup and logging for an exception while downloading a job.
        /// </summary>
        /// <param name="startDateTime">The <see cref="DateTime"/> that the attempt to download started.</param>
        /// <param name="ex">The unexpected exception that occurred during the download.</param>
        private void CaptureDownloadErrorActivity(DateTime startDateTime, Exception ex, bool userSolicited)
        {
            // Defaults for exceptions that are not DownloadException. For example, a plain
            // IOException is logged with 0 bytes, no file names and a null error code.
            long bytesTransferred = 0;
            string localFilename = null;
            string remoteFilename = null;
            // Creates an empty nullable int, so the error code stays null unless a
            // DownloadException supplies one.
            int? oipErrorCode = new int?();

            DownloadException downloadException = ex as DownloadException;

            if (downloadException != null)
            {
                bytesTransferred = downloadException.BytesTransferred;
                localFilename = downloadException.LocalName;
                remoteFilename = downloadException.RemoteName;
                oipErrorCode = downloadException.ErrorCode;
            }

            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

            // Records the exception, its message and its stack trace together with whatever
            // transfer details could be extracted, under the settings' metrics flag.
            DataAccessor.LogDownloadActivity(
                this,
                startDateTime,
                DateTime.Now,
                oipErrorCode,
                ex,
                ex.Message,
                ex.StackTrace,
                bytesTransferred,
                remoteFilename,
                localFilename,
                userSolicited,
                settings.IsMetricsSender
                );
        }

        /// <summary>
        /// Returns true for AutoDownload or AutoInstall and false for every other setting. Both
        /// foreground download calls receive the result.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool DetermineDemoteOnCancel()
        {
            ApplicationSettings settings = ConfigurationManager.GetSettings(mApplicationId);

            AutomaticUpdateSetting autoSetting = settings.AutoUpdateSetting;

            // In this new automatic setting, we know that we're going to attempt to install
            // the package, so we should put the task back at a lower priority on cancel.
            if (autoSetting == AutomaticUpdateSetting.AutoDownload
                || autoSetting == AutomaticUpdateSetting.AutoInstall)
            {
                return true;
            }

            // The default for the enum is ask
            return false;
        }

        /// <summary>
        /// Without a job id, it builds a manager for one FileGroup, FileContent into the F
        /// subdirectory; a data-driven check of IsDownloadNeeded uses this form. With an id, it
        /// attaches to that recorded job.
        /// </summary>
        private FileManager GetFileManager(string jobId)
        {
            FileManager result;

            if (jobId == null)
            {
                List<FileGroup> fileGroups = new List<FileGroup>();
                string downloadDir = GetFilesSubDirectory();
                fileGroups.Add(new FileGroup(downloadDir, this.FileContent));
                result = new FileManager(ApplicationId, fileGroups);
            }
            else
            {
                result = new FileManager(ApplicationId, jobId);
            }

            return result;
        }

        /// <summary>
        /// Returns DownloadCompleted when the files are present, Downloading when the data accessor
        /// has a started job, and ReadyToDownload otherwise. The HttpClient logging mode is not
        /// consulted here.
        /// </summary>
        public DeliveryPackageDownloadPhase DownloadPhase
        {
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                FileManager fileManager = GetFileManager(null);

                // If the files don't need downloading, don't bother going further
                if (fileManager.IsDownloadNeeded == false)
                {
                    return DeliveryPackageDownloadPhase.DownloadCompleted;
                }

                string jobId;
                bool isStarted = DataAccessor.IsDownloadJobStarted(this, out jobId);
                if (isStarted == true)
                {
                    return DeliveryPackageDownloadPhase.Downloading;
                }
                else
                {
                    return DeliveryPackageDownloadPhase.ReadyToDownload;
                }
            }
        }

        /// <summary>
        /// Gets the size of the downloaded content.
        /// </summary>
        public long ContentSizeInBytes
        {
            // Sums the declared FileSize of every file reference; for example, files of 100, 250
            // and 0 bytes give 350. A null FileContent gives 0.
            get
            {
                mLog.Method(MethodBase.GetCurrentMethod());
                if (this.FileContent == null)
                {
                    return 0;
                }

                long result = 0;
                foreach (FileReferenceData file in this.FileContent.FileReferences)
                {
                    result += file.FileSize;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the size displayable on windows of the downloaded content.
        /// </summary>
        public string DisplayableContentSize
        {
            // Formats ContentSizeInBytes through WindowsUtilities.GetDisplayableSize.
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return WindowsUtilities.GetDisplayableSize(this.ContentSizeInBytes);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Formats DownloadedContentSizeInBytes the same way as DisplayableContentSize.
        /// </summary>
        public string DisplayableDownloadedContentSize
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    return WindowsUtilities.GetDisplayableSize(this.DownloadedContentSizeInBytes);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the percentage of the completed content download being performed at the moment.
        /// </summary>
        public int PercentDownloadedContent
        {
            // Uses only the percentage from GetDownloadProgress and discards the time estimate.
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    int result;
                    TimeSpan? time;
                    GetDownloadProgress(out result, out time);
                    return result;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the estimated amount of time remaining for the content to be downloaded.
        /// </summary>        
        public TimeSpan EstimatedDownloadTime
        {
            get
            {
                try
                {
                    mLog.Method(MethodBase.GetCurrentMethod());
                    int percentDownloadedContent;
                    TimeSpan? estimatedDownloadTime;
                    GetDownloadProgress(out percentDownloadedContent, out estimatedDownloadTime);
                    // A null estimate is reported as TimeSpan.Zero.
                    return estimatedDownloadTime.HasValue? estimatedDownloadTime.Value : TimeSpan.Zero;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    if ((e is BaseException) == false)
                    {
                        throw new GeneralException(e.Message, e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A started job is queried by its id against the persistent store; otherwise a fresh
        /// manager built from FileContent supplies an estimate.
        /// </summary>
        internal void GetDownloadProgress(out int percentDownloadedContent, out TimeSpan? estimatedTimeRemaining)
        {
            mLog.Method(MethodBase.GetCurrentMethod());
            string jobId;

            bool isStarted = DataAccessor.IsDownloadJobStarted(this, out jobId);
            if (isStarted)
            {
                FileManager fileManager = new FileManager(mApplicationId, jobId);
                fileManager.GetJobProgress(ApplicationPersistenceStore, out percentDownloadedContent, out estimatedTimeRemaining);
            }
            else
            {
                FileManager fileManager = GetFileManager(null);
                fileManager.GetDownloadEstimate(out percentDownloadedContent, out estimatedTimeRemaining);
            }
        }

        /// <summary>
        /// Virtual, so a derived package can supply its file list differently; every size and
        /// FileManager computation in this class reads it.
        /// </summary>
        internal virtual FileContentData FileContent
        {
            get { return mFileContent; }
            set { mFileContent = value; }
        }

        /// <summary>
        /// Tries four steps in order: an exact match on CurrentLocale, a language match on it, an
        /// exact match on DefaultLocale, and a language match on that. For example, with texts for
        /// en-US and fr-FR, a current locale of fr-CA fails the exact step and matches fr-FR by
        /// language "fra". With de-DE and default en-US, it falls through to the en-US text.
        /// </summary>
        private string GetLocalizedText(LocalizedText[] localizedText)
        {
            // Rebuilds the culture from the current locale's name before matching.
            CultureInfo configuredCultureInfo = new CultureInfo(this.CurrentLocale.Name);

            // attempt a perfect match
            string result = FindPerfectMatch(localizedText, configuredCultureInfo);

            // attempt a partial match
            if (result == null)
            {
                result = FindPartialMatch(localizedText, configuredCultureInfo);

                // If the locale read in from configuration is not found, use the default as specified in the metadata file.
                if (result == null)
                {
                    // Reads DefaultLocale, which throws if the default is not among
                    // SupportedLocales, and builds a new CultureInfo from it.
                    result = FindPerfectMatch(localizedText, new CultureInfo(this.DefaultLocale));
                    if (result == null)
                    {
                        result = FindPartialMatch(localizedText, new CultureInfo(this.DefaultLocale));
                        if (result == null)
                        {
                            // No step matched; DisplayTitle wraps this exception, while Summary
                            // lets it through.
                            throw new ApplicationException("Could not find a locale match.");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first entry, in array order, whose culture equals the requested one, so with
        /// duplicates the earlier entry wins. Each Locale string is turned into a CultureInfo,
        /// which throws for a name it cannot create.
        /// </summary>
        private static string FindPerfectMatch(LocalizedText[] localizedText, CultureInfo culture)
        {
            for (int i = 0; i < localizedText.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedText[i].Locale);
                if (currentCultureInfo.Equals(culture))
                {
                    return localizedText[i].Text;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry with the same three-letter ISO language name, ignoring region;
        /// for example, a request for en-GB matches an en-US entry.
        /// </summary>
        private static string FindPartialMatch(LocalizedText[] localizedText, CultureInfo culture)
        {
            for (int i = 0; i < localizedText.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedText[i].Locale);
                if (culture.ThreeLetterISOLanguageName.Equals(currentCultureInfo.ThreeLetterISOLanguageName))
                {
                    return localizedText[i].Text;
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same four-step locale search as GetLocalizedText but returns the whole
        /// release-notes entry, with its own error message.
        /// </summary>
        [CLSCompliant(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal LocalizedReleaseNotes GetLocalizedReleaseNotes(LocalizedReleaseNotes[] localizedReleaseNotes)
        {
            CultureInfo configuredCultureInfo = new CultureInfo(this.CurrentLocale.Name);

            // attempt a perfect match
            LocalizedReleaseNotes result = FindPerfectMatch(localizedReleaseNotes, configuredCultureInfo);

            // attempt a partial match
            if (result == null)
            {
                result = FindPartialMatch(localizedReleaseNotes, configuredCultureInfo);

                // If the locale read in from configuration is not found, use the default as specified in the metadata file.
                if (result == null)
                {
                    result = FindPerfectMatch(localizedReleaseNotes, new CultureInfo(this.DefaultLocale));
                    if (result == null)
                    {
                        result = FindPartialMatch(localizedReleaseNotes, new CultureInfo(this.DefaultLocale));
                        if (result == null)
                        {
                            throw new ApplicationException("Could not find a locale match for Release Notes.");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The exact-culture step for release notes, taking the first equal entry.
        /// </summary>
        private static LocalizedReleaseNotes FindPerfectMatch(LocalizedReleaseNotes[] localizedReleaseNotes, CultureInfo culture)
        {
            for (int i = 0; i < localizedReleaseNotes.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedReleaseNotes[i].Locale);
                if (currentCultureInfo.Equals(culture))
                {
                    return localizedReleaseNotes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The language-only step for release notes, comparing three-letter ISO names.
        /// </summary>
        private static LocalizedReleaseNotes FindPartialMatch(LocalizedReleaseNotes[] localizedReleaseNotes, CultureInfo culture)
        {
            for (int i = 0; i < localizedReleaseNotes.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedReleaseNotes[i].Locale);
                if (culture.ThreeLetterISOLanguageName.Equals(currentCultureInfo.ThreeLetterISOLanguageName))
                {
                    return localizedReleaseNotes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the same four-step locale search to EULA entries; GetEndUserLicenseAgreement
        /// uses the chosen entry's Locale and MainFile.
        /// </summary>
        [CLSCompliant(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal LocalizedEndUserLicenseAgreement GetLocalizedEula(LocalizedEndUserLicenseAgreement[] localizedEula)
        {
            CultureInfo configuredCultureInfo = new CultureInfo(this.CurrentLocale.Name);

            // attempt a perfect match
            LocalizedEndUserLicenseAgreement result = FindPerfectMatch(localizedEula, configuredCultureInfo);

            // attempt a partial match
            if (result == null)
            {
                result = FindPartialMatch(localizedEula, configuredCultureInfo);

                // If the locale read in from configuration is not found, use the default as specified in the metadata file.
                if (result == null)
                {
                    result = FindPerfectMatch(localizedEula, new CultureInfo(this.DefaultLocale));
                    if (result == null)
                    {
                        result = FindPartialMatch(localizedEula, new CultureInfo(this.DefaultLocale));
                        if (result == null)
                        {
                            throw new ApplicationException("Could not find a locale match for EndUserLicenseAgreement.");
                        }
                    }
                }
            }
            return result;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Uri GetEndUserLicenseAgreement(LocalizedEndUserLicenseAgreement[] localizedEulas)
        {
            // Selects the EULA entry for the current or default locale, and throws when neither
            // matches.
            LocalizedEndUserLicenseAgreement localizedEula = GetLocalizedEula(localizedEulas);
            // The localized directory takes the form root\E\<locale>.
            string localizedDir = GetLocalizedSubdirectory("E", localizedEula.Locale);
            // For example, Locale "en-US" and MainFile "eula.rtf" give root\E\en-US\eula.rtf.
            string result = Combine(localizedDir, localizedEula.MainFile);

            // if the file doesn't exist, return gracefully
            if (File.Exists(result) == false)
            {
                // A missing file yields null rather than an exception.
                return null;
            }

            return new Uri(result);
        }        

        /// <summary>
        /// Trims both parts and uses "/" as the separator if the root contains one, otherwise "\".
        /// It adds a separator only when neither side already has one at the join. For example,
        /// ("a/b", "c") gives "a/b/c", ("C:\x\", "y") gives "C:\x\y", and ("C:\x", "\y") gives
        /// "C:\x\y".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static string Combine(string root, string subroot)
        {
            // strip
            root = root.Trim();
            subroot = subroot.Trim();

            // if root contains '/' assumes the entire path contains '/'
            string separator = "\\";
            if (root.Contains("/")) separator = "/";

            // if subroot already contains the separator
            if (root.EndsWith(separator) || subroot.StartsWith(separator))
                return root + subroot;

            return root + separator + subroot;
        }

        /// <summary>
        /// The exact-culture step for EULA entries, taking the first equal entry.
        /// </summary>
        private static LocalizedEndUserLicenseAgreement FindPerfectMatch(LocalizedEndUserLicenseAgreement[] localizedEula, CultureInfo culture)
        {
            for (int i = 0; i < localizedEula.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedEula[i].Locale);
                if (currentCultureInfo.Equals(culture))
                {
                    return localizedEula[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The language-only step for EULA entries, comparing three-letter ISO names.
        /// </summary>
        private static LocalizedEndUserLicenseAgreement FindPartialMatch(LocalizedEndUserLicenseAgreement[] localizedEula, CultureInfo culture)
        {
            for (int i = 0; i < localizedEula.Length; ++i)
            {
                CultureInfo currentCultureInfo = new CultureInfo(localizedEula[i].Locale);
                if (culture.ThreeLetterISOLanguageName.Equals(currentCultureInfo.ThreeLetterISOLanguageName))
                {
                    return localizedEula[i];
                }
            }

            return null;
        }

        #endregion
    }
}
