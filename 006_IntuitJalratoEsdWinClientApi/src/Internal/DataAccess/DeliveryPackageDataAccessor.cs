using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Text;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;
using Intuit.Jalrato.Esd.WinClient.Api.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Content;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataConversion;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Notifications;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess
{
    internal partial class DeliveryPackageDataAccessor : Client.DataAccess.Portable.DeliveryPackageBaseDataAccessor
    {
        //------------------------------------ CONST ------------------------------------

        private const string ISO_8601_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";
        /// <summary>
        /// Twenty-four-hour time with no separator: a schedule at 9:05 PM is written as "2105" and
        /// one at 7:30 AM as "0730". The Log methods format InstallSchedule.TimeOfDay with it and
        /// the four activity readers parse InstallScheduleTimeOfDay back with the same pattern and
        /// en-US culture, so changing it makes rows already stored unreadable by
        /// DateTime.ParseExact.
        /// </summary>
        private const string TIME_OF_DAY_FORMAT = "HHmm";

        //----------------------------------- STATIC ------------------------------------

        private static readonly ApiLogger sLogger = ApiLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type is initialized and reused by every Log method as the
        /// ClientFileVersion column, whereas ClientAssemblyVersion is taken from the executing
        /// assembly's name on each call.
        /// </summary>
        private static readonly string sAssemblyFileVersion = AssemblyUtilities.GetFileVersion(Assembly.GetExecutingAssembly());

        //---------------------------------- MEMBERS ------------------------------------

        private string mMockCurrentUserUniqueId = null;

        //---------------------------------- METHODS ------------------------------------

        internal DeliveryPackageDataAccessor(string directory)
            : base(directory)
        {
        }

        /// <summary>
        /// Records that the current Windows user has read the notification with an
        /// update-then-insert: it first rewrites an existing NotificationPackageUsage row for the
        /// package with the user's identity, a fresh timestamp and Read = 1, and only if that
        /// touches no row does it add a new usage row. The package is found by its UniqueId in a
        /// subselect, so a UniqueId missing from DeliveryPackage updates nothing and the insert's
        /// subselect then yields NULL for the package id.
        /// </summary>
        internal void MarkAsRead(NotificationPackage notification)
        {
            ParamValidator.CheckIsNotNull(notification, "notification");

            // The three identity values are fetched once so the UPDATE, its user filter and the
            // fallback INSERT all store the same user; GetCurrentUserName and
            // GetCurrentUserFullName return the same account name, and GetCurrentUserUniqueId
            // honours the value set by SetMockCurrentUserUniqueId.
            string userName = GetCurrentUserName();
            string userFullName = GetCurrentUserFullName();
            string userUniqueId = GetCurrentUserUniqueId();

            //-- If notification is already marked as read by this user, update it

            string command =
                "UPDATE NotificationPackageUsage "
                + " SET UserName = " + SqlFormatter.FormatString(userName) + ","
                + "    UserFullName = " + SqlFormatter.FormatString(userFullName) + ","
                + "    UserUniqueId = " + SqlFormatter.FormatString(userUniqueId) + ","
                + "    LastReadDateTime = CURRENT_TIMESTAMP,"
                // Need to do this in case the client local time and either server/machine local time
                // are not synchronized
                + "    Read = 1 "
            //-- End
                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(notification.GetUniqueId()) + ")";

            // User-level notifications are read per user, so the update is narrowed to the current
            // user's row; another user's row for the same package stays untouched, and when the
            // current user has none a new row is added below. For any other recipient type the
            // UPDATE rewrites every usage row of the package, so one user's read marks it read for
            // the whole machine.
            if (notification.RecipientType == NotificationRecipientType.User)
            {
                command += "    AND UserUniqueId = " + SqlFormatter.FormatString(userUniqueId);
            }

            // ExecuteNonQuery returns the number of rows changed; zero means no matching usage row
            // existed yet (the first read by this user for a user-level notification, or the first
            // read by anyone otherwise), and only then is a row inserted. A count of one or more
            // ends the method without an insert.
            if (mPersistenceHelper.ExecuteNonQuery(command) == 0)
            {
                //-- Otherwise insert it as read

                command =
                    "INSERT INTO NotificationPackageUsage(DeliveryPackageId, UserName, "
                    + "   UserFullName, UserUniqueId) "
                    + "VALUES( "
                    + " (SELECT Id FROM DeliveryPackage "
                    + "   WHERE UniqueId = " + SqlFormatter.FormatString(notification.GetUniqueId()) + "),"
                    + SqlFormatter.FormatString(userName) + ","
                    + SqlFormatter.FormatString(userFullName) + ","
                    + SqlFormatter.FormatString(userUniqueId) + ");";

                // The INSERT names only the package id and the three user columns, so Read and
                // LastReadDateTime on the new row take whatever the table supplies for omitted
                // columns.
                mPersistenceHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Reverses MarkAsRead by setting Read = 0 on the matching usage rows and refreshing the
        /// stored user name columns. The UniqueId lookup and the recipient-type scoping match
        /// MarkAsRead, so for a machine-level notification every usage row of the package is reset
        /// and it reads as unread for all users.
        /// </summary>
        internal void MarkAsUnread(NotificationPackage notification)
        {
            ParamValidator.CheckIsNotNull(notification, "notification");

            //-- If notification is already marked as read by this user, update it

            //-- NOTE: In this case LastReadDateTime is not changed

            string command =
                "UPDATE NotificationPackageUsage "
                + " SET UserName = " + SqlFormatter.FormatString(GetCurrentUserName()) + ","
                + "    UserFullName = " + SqlFormatter.FormatString(GetCurrentUserFullName()) + ","
                + "    Read = 0 "
            //-- End
                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(notification.GetUniqueId()) + ")";

            // Narrowing to the current user's row for user-level notifications leaves other users'
            // read state intact; without it one user's unread action would clear everyone's.
            if (notification.RecipientType == NotificationRecipientType.User)
            {
                command += "    AND UserUniqueId = " + SqlFormatter.FormatString(GetCurrentUserUniqueId());
            }

            mPersistenceHelper.ExecuteNonQuery(command);

            //-- NOTE: There is no need to check if <= 0 rows were updated because this situation
            //-- should never happen since the notification has been marked as read already.
        }

        /// <summary>
        /// Answers whether a usage row with Read = 1 exists for the package: true when the scalar
        /// query yields any Id, false when it returns null. User-level notifications consider only
        /// the current user's row; for other recipient types any user's read row is enough.
        /// GetNotifications applies the same rule in code over joined rows instead of one query per
        /// package.
        /// </summary>
        internal bool IsNotificationRead(NotificationPackage notification)
        {
            ParamValidator.CheckIsNotNull(notification, "notification");

            string command = 
                "SELECT Id FROM NotificationPackageUsage "
                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(notification.GetUniqueId()) + ")"
                + "    AND Read = 1";

            if (notification.RecipientType == NotificationRecipientType.User)
            {
                command += "    AND UserUniqueId = " + SqlFormatter.FormatString(GetCurrentUserUniqueId());
            }

            return mPersistenceHelper.ExecuteNonTransactedScalar(command) != null;
        }

        /// <summary>
        /// Returns the newest enabled notification package per domain, internal name and delivery
        /// target, keeping only those inside their validity window and matching the requested read
        /// state, up to limit entries (-1 for no limit). The SQL joins each package to its usage
        /// rows and sorts so the newest revision comes first; the loop then deduplicates, applies
        /// the date window, parses the recipient type from the package XML and decides read state,
        /// through IsNotificationReadByUser for user-level packages and from the single row's Read
        /// column otherwise.
        /// </summary>
        internal DeliveryPackageData[] GetNotifications(
            DeliveryTarget[] deliveryTargets,
            NotificationReadStatus readStatus,
            int limit)
        {
            // A null array means no target filter; an empty one is refused because
            // GetDeliveryTargetCriteria would otherwise put an empty pair of parentheses into the
            // WHERE clause.
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }
            
            // -1 is the only allowed value below 1 and means unlimited; 0, -2 or any other value
            // under 1 throws. With limit 3 the loop stops as soon as the third package is
            // accepted.
            if (limit != -1 && limit < 1)
            {
                throw new ArgumentOutOfRangeException("limit");
            }

            List<DeliveryPackageData> packages = new List<DeliveryPackageData>();
            // Keys of the form domain~internal name~target id already seen; a key is recorded the
            // first time any row of that package appears, whether or not the package is then
            // accepted.
            List<string> addedPackages = new List<String>();

            // Looked up once before the loop, so every user-level read check compares usage rows
            // with the same id, which may be the value set through SetMockCurrentUserUniqueId.
            string currentUserUniqueId = GetCurrentUserUniqueId();

            // The LEFT OUTER JOIN keeps packages that have no usage row at all; their npu columns
            // come back as null, which the machine-level branch treats as unread and
            // IsNotificationReadByUser treats as not read by the user. The ORDER BY groups rows of
            // one target and internal name with the highest major and minor version first, which
            // the first-seen deduplication below depends on. Disabled packages and other package
            // types are excluded in SQL; the date window and read state are filtered in code.
            string command =
                "SELECT dp.Id, dp.Xml, npu.UserUniqueId, npu.Read, dp.DeliveryTargetId "

                + " FROM DeliveryPackage AS dp LEFT OUTER JOIN NotificationPackageUsage AS npu "
                + "    ON dp.Id = npu.DeliveryPackageId "

                + " WHERE dp.DeliveryPackageType = "
                    + SqlFormatter.FormatString(Intuit.Jalrato.Esd.Core.Portable.Definitions.DeliveryPackageType.NotificationPackage)
                + "    AND dp.Enabled = " + SqlFormatter.FormatBoolean(true)
                + GetDeliveryTargetANDCriteria(deliveryTargets)

                // this ensures we get the most recent revision and iteration of a
                // notification package
                + "  ORDER BY dp.DeliveryTargetId, dp.InternalName, dp.MajorVersion DESC, dp.MinorVersion DESC";

            //-- Indexes
            const int INDEX_ID                      = 0;
            // Column positions in the SELECT list above; IsNotificationReadByUser hard-codes
            // positions 2 and 3 with its own constants, so a change to the SELECT order has to be
            // made there too.
            const int INDEX_XML                     = 1;
            const int INDEX_NPU_USER_UNIQUE_ID      = 2;
            const int INDEX_NPU_READ                = 3;
            const int INDEX_DP_DELIVERY_TARGET_ID   = 4;
            //-- End

            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            // The index i is also advanced inside the user-level branch to consume the extra join
            // rows of the current package, so one pass of this loop can cover several rows.
            for (int i = 0; i < rows.Count; i++)
            {
                // A row whose XML will not deserialize, whose validity dates do not match the ISO
                // pattern, or whose recipient type is not a NotificationRecipientType name is
                // logged in the catch below and skipped; the loop and the limit check carry on
                // with the next row.
                try
                {
                    //-- Since this query is doing a left outer join, there can be more than one 
                    //-- row per notification package.  The difference will be the
                    //-- NotificationPackageUsage.UserUniqueId field.  (Note that this is never 
                    //-- NULL because it is controlled via a trigger).
                    //--
                    //-- For user level messages, there will be one DeliveryPackage row for each 
                    //-- user who registered the app. 
                    //--
                    //-- For machine level messages, there will be just one row per notification package.
                    //--
                    //-- Because of this, the behavior of the results will depend on the recipient type.
                    //-- For user level, we need to filter to the user level records related to
                    //-- the current user.  For machine level, the ids are unique for all records.

                    long dpId = (long)rows[i][INDEX_ID];

                    // Taken from the table rather than the XML and folded into the key, so the
                    // same notification published for two delivery targets is kept once per
                    // target.
                    long dpDeliveryTargetId = (long)rows[i][INDEX_DP_DELIVERY_TARGET_ID];

                    //-- Convert xml to object
                    DeliveryPackageData package =
                        (DeliveryPackageData)XmlSerializer.FromXml(new DeliveryPackageData(), (string)rows[i][INDEX_XML]);

                    // For example domain "D", internal name "N" and target id 7 give the key
                    // "D~N~7". Because of the ORDER BY, the first row seen for a key belongs to
                    // the highest version; older revisions and the remaining join rows with that
                    // key are skipped by the Contains check. The domain and internal name in the
                    // key come from the XML, while the sort uses the table's columns.
                    string appKey = package.Domain
                                    + "~" + package.InternalName 
                                    + "~" + dpDeliveryTargetId;

                    //-- If not already added...
                    if (!addedPackages.Contains(appKey))
                    {
                        // The key is stored before the date checks, so when the newest revision
                        // lies outside its validity window the older revisions with the same key
                        // are skipped as well instead of being returned in its place.
                        addedPackages.Add(appKey);

                        //-- Perform package specific filtering...
                        
                        //-- Filtering some packages is done in SQL, some in code.
                        
                        //-- Check for date range
                        DateTime? validFrom = ConvertToDateTime(package.ValidFromDateTime);
                        // ConvertToDateTime returns null for a missing bound, which leaves that
                        // side of the window open; a start time later than now hides the package
                        // for this call.
                        if (validFrom.HasValue && DateTime.Compare(DateTime.Now, validFrom.Value) < 0)
                        {
                            continue;
                        }

                        DateTime? validTo = ConvertToDateTime(package.ValidToDateTime);
                        // An end time earlier than now hides the package; both comparisons use
                        // local time, which ConvertToDateTime yields because the stored strings
                        // carry an offset.
                        if (validTo.HasValue && DateTime.Compare(DateTime.Now, validTo.Value) > 0)
                        {
                            continue;
                        }

                        //-- Check read / unread state...
                        NotificationRecipientType recipientType = (NotificationRecipientType)Enum.Parse(
                            typeof(NotificationRecipientType), package.Notification.RecipientType, true);

                        // The recipient type is parsed from the package XML with case ignored; an
                        // unknown name throws and the row is logged and skipped. User-level
                        // packages need all their usage rows, one per user, to decide read state,
                        // while other types are judged from the current row alone.
                        if (recipientType == NotificationRecipientType.User)
                        {
                            //-- Collect the rows for this package
                            //-- (these rows will depend on the recipient type of the notification, 
                            //-- i.e. user level notifications will have a row per user, machine level
                            //-- will only have a single row).
                            List<object[]> packageRows = new List<object[]>();

                            packageRows.Add(rows[i]);
                            // Pulls in every following row with the same dp.Id and leaves i on the
                            // last of them, so the outer i++ moves to the next package. For rows
                            // with ids 4, 4, 4, 9 starting at i = 0, packageRows gets three rows,
                            // i ends at 2 and the next pass starts at the row with id 9. The bound
                            // rows.Count - 1 keeps rows[i + 1] inside the list, and the collection
                            // relies on rows of one package being adjacent in the result.
                            for (; i < rows.Count - 1 && (long)rows[i + 1][INDEX_ID] == dpId; i++)
                            {
                                packageRows.Add(rows[i + 1]);
                            }

                            // Read keeps the package only if the current user has a usage row with
                            // Read true; Unread keeps it when no such row exists, which includes a
                            // package nobody has opened; any other status keeps it regardless.
                            if (readStatus == NotificationReadStatus.Read)
                            {
                                if (IsNotificationReadByUser(packageRows, currentUserUniqueId))
                                {
                                    packages.Add(package);
                                }
                            }
                            else if (readStatus == NotificationReadStatus.Unread)
                            {
                                if (!IsNotificationReadByUser(packageRows, currentUserUniqueId))
                                {
                                    packages.Add(package);
                                }
                            }
                            else
                            {
                                packages.Add(package);
                            }
                        }
                        else
                        {
                            if (readStatus == NotificationReadStatus.Read)
                            {
                                // Only the row at i is looked at: null in the Read column means
                                // the left join found no usage row, which counts as unread, so
                                // Read status requires a non-null true.
                                if (rows[i][INDEX_NPU_READ] != null && (bool)rows[i][INDEX_NPU_READ])
                                {
                                    packages.Add(package);
                                }
                            }
                            else if (readStatus == NotificationReadStatus.Unread)
                            {
                                // Null (no usage row) or false both count as unread; the ||
                                // short-circuits so the bool cast never sees null.
                                if (rows[i][INDEX_NPU_READ] == null || (!(bool)rows[i][INDEX_NPU_READ]))
                                {
                                    packages.Add(package);
                                }
                            }
                            else
                            {
                                packages.Add(package);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Per-row failures end up here; packages gathered so far are kept and the loop
                    // proceeds, so a damaged row shrinks the result rather than failing the whole
                    // call.
                    sLogger.Error("Failed to get delivery package.", e);
                }

                //-- Check limit, break out if reached
                if (limit != -1 && packages.Count == limit)
                {
                    // Each pass adds at most one package, so the equality test is hit exactly;
                    // with limit -1 the first condition is false and the loop runs through all
                    // rows.
                    break;
                }
            }

            // Packages come back in the SQL sort order, by delivery target id and then internal
            // name.
            return packages.ToArray();
        }

        /// <summary>
        /// Same query without a delivery-target filter, so notifications for every target are
        /// considered.
        /// </summary>
        internal DeliveryPackageData[] GetNotifications(
            NotificationReadStatus readStatus, int limit)
        {
            return GetNotifications(null, readStatus, limit);
        }

        /// <summary>
        /// Delegates to GetUpdates with no target filter, so the result holds both the patch-set
        /// and the installer-set package types, not only patch sets.
        /// </summary>
        internal DeliveryPackageData[] GetMicrosoftPatchSetUpdates()
        {
            return GetUpdates(null);
        }

        /// <summary>
        /// Returns the newest enabled, not hidden update package of the two Microsoft package types
        /// per domain, internal name and delivery target, inside its validity window. Unlike
        /// GetNotifications it reads the domain, name and validity dates from table columns and
        /// deserializes the XML only for packages that pass the date checks; it takes no limit and
        /// reads no user state.
        /// </summary>
        internal DeliveryPackageData[] GetUpdates(DeliveryTarget[] deliveryTargets)
        {
            // null means all targets; an empty array would leave an empty condition group in the
            // WHERE clause and is refused.
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }

            List<DeliveryPackageData> packages = new List<DeliveryPackageData>();
            List<string> addedPackages = new List<string>();

            // The LEFT OUTER JOIN with UpdatePackageUsage admits packages that have never been
            // hidden, through a NULL Hidden column, while HideUpdate's Hidden = 1 excludes a
            // package and UnhideAllUpdates' reset to false brings it back. The ORDER BY places the
            // highest major and minor version of each target and internal name first for the
            // deduplication below.
            string command =
                "SELECT dp.Id, dp.Domain, dp.InternalName, dp.MajorVersion, dp.MinorVersion, "
                + "   dp.ValidFromDateTime, dp.ValidToDateTime, dp.Xml, dp.DeliveryTargetId "

                + " FROM DeliveryPackage dp LEFT OUTER JOIN UpdatePackageUsage upu "
                + "   ON dp.Id = upu.DeliveryPackageId "

                + " WHERE (" // Begin

                    // Windows Update
                + "         DeliveryPackageType = "
                    + SqlFormatter.FormatString(Intuit.Jalrato.Esd.Core.Portable.Definitions.DeliveryPackageType.MicrosoftPatchSetUpdatePackage)
                
                // Installer
                + "      OR "
                + "   DeliveryPackageType = "
                    + SqlFormatter.FormatString(Intuit.Jalrato.Esd.Core.Portable.Definitions.DeliveryPackageType.MicrosoftInstallerSetUpdatePackage)
                
                // End
                + "         ) "

                + "   AND (upu.Hidden IS NULL OR upu.HIDDEN = " 
                + SqlFormatter.FormatBoolean(false) + ")"
                + "   AND dp.Enabled = " + SqlFormatter.FormatBoolean(true)
                + GetDeliveryTargetANDCriteria(deliveryTargets)

                // Order is important!  This ensures we get the most recent revision and iteration
                // of a package if there are more than one row for same delivery package.
                + "  ORDER BY dp.DeliveryTargetId, dp.InternalName, dp.MajorVersion DESC, dp.MinorVersion DESC";
            //-- Indexes
            const int INDEX_ID                      = 0;
            // Positions in the SELECT list above; the loop reads domain, internal name, the two
            // validity dates, the XML and the target id.
            const int INDEX_DOMAIN                  = 1;
            const int INDEX_INTERNAL_NAME           = 2;
            const int INDEX_MAJOR_VERSION           = 3;
            const int INDEX_MINOR_VERSION           = 4;
            const int INDEX_VALID_FROM_DATE_TIME    = 5;
            const int INDEX_VALID_TO_DATE_TIME      = 6;
            const int INDEX_XML                     = 7;
            const int INDEX_DELIVERY_TARGET_ID      = 8;
            //-- End

            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            for (int i = 0; i < rows.Count; i++)
            {
                try
                {
                    string uniqueId;

                    string domain = (string)rows[i][INDEX_DOMAIN];

                    string internalName = (string)rows[i][INDEX_INTERNAL_NAME];

                    DateTime? validFromDateTime;
                    validFromDateTime = null;
                    // A NULL ValidFromDateTime leaves the window open at the start. ToLocalTime
                    // converts the stored value to local time, treating a value of unspecified
                    // kind as UTC, so it can be compared with DateTime.Now.
                    if (rows[i][INDEX_VALID_FROM_DATE_TIME] != null)
                    {
                        DateTime local = (DateTime)rows[i][INDEX_VALID_FROM_DATE_TIME];
                        validFromDateTime = local.ToLocalTime();
                    }

                    DateTime? validToDateTime;
                    validToDateTime = null;
                    // Same treatment for the end of the window: NULL means no end.
                    if (rows[i][INDEX_VALID_TO_DATE_TIME] != null)
                    {
                        DateTime local = (DateTime)rows[i][INDEX_VALID_TO_DATE_TIME];
                        validToDateTime = local.ToLocalTime();
                    }

                    string xml = (string)rows[i][INDEX_XML];

                    long deliveryTargetId = (long)rows[i][INDEX_DELIVERY_TARGET_ID];

                    // Key of the same domain~internal name~target id form used in
                    // GetNotifications, built here from table columns, so given the ORDER BY the
                    // first row per key is the highest revision.
                    uniqueId = domain + "~" + internalName + "~" + deliveryTargetId;

                    //-- If not already added...
                    if (!addedPackages.Contains(uniqueId))
                    {
                        // Recorded before the date checks, so an out-of-window newest revision
                        // also suppresses its older revisions.
                        addedPackages.Add(uniqueId);

                        //-- Check date range
                        if (validFromDateTime.HasValue
                            && DateTime.Compare(DateTime.Now, validFromDateTime.Value) < 0)
                        {
                            // A package whose window has not opened yet is left out of this call's
                            // result.
                            continue;
                        }

                        if (validToDateTime.HasValue
                            && DateTime.Compare(DateTime.Now, validToDateTime.Value) > 0)
                        {
                            continue;
                        }

                        // Deserialization happens only after both date checks pass; an XML failure
                        // is logged below and that package is missing from the result.
                        DeliveryPackageData package =
                            (DeliveryPackageData)XmlSerializer.FromXml(new DeliveryPackageData(), xml);

                        packages.Add(package);
                    }
                }
                catch (Exception e)
                {
                    sLogger.Error("Failed to get delivery package.", e);
                }
            }

            return packages.ToArray();
        }

        /// <summary>
        /// Wraps GetDeliveryTargetCriteria with a leading AND so it can be appended to an existing
        /// WHERE; null targets give an empty string, leaving the query unfiltered by target.
        /// </summary>
        private static string GetDeliveryTargetANDCriteria(DeliveryTarget[] targets)
        {
            StringBuilder command = new StringBuilder("");

            if (targets != null)
            {
                command.Append("     AND ");
                command.Append(GetDeliveryTargetCriteria(targets));
                command.Append("");
            }

            return command.ToString();
        }

        /// <summary>
        /// Filters ActivityLog rows that carry no package link by their ApplicationId: an activity
        /// matches when its application belongs to one of the targets, each target matched on
        /// domain, parent name, name and version. The clause is appended to the given command and
        /// the result returned; null targets return the command unchanged. GetAllActivities appends
        /// it after the date range and before LIMIT, which must stay last.
        /// </summary>
        private static string GetDeliveryTargetANDCriteriaForNonPackageSpecificQuery(
            DeliveryTarget[] deliveryTargets, string command)
        {
            if (deliveryTargets != null)
            {
                command += "  AND (al.ApplicationId IN";
                command += "    (SELECT ApplicationId FROM Application WHERE DeliveryTargetId IN";
                command += "      (SELECT Id FROM DeliveryTarget WHERE";

                // Two targets produce (Domain = … AND ParentName = … AND Name = … AND Version = …)
                // OR (…); no OR follows the last target.
                for (int i = 0; i < deliveryTargets.Length; i++)
                {
                    command += "  (Domain = " + SqlFormatter.FormatString(deliveryTargets[i].Domain);
                    command += "    AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryTargets[i].ParentName);
                    command += "    AND Name = " + SqlFormatter.FormatString(deliveryTargets[i].Name);
                    command += "    AND Version = " + SqlFormatter.FormatString(deliveryTargets[i].Version) + ")";

                    if (i != deliveryTargets.Length - 1)
                    {
                        command += "  OR";
                    }
                }

                // Closes the DeliveryTarget subquery, the Application subquery and the parenthesis
                // opened before al.ApplicationId.
                command += ")))";
            }

            return command;
        }

        /// <summary>
        /// Builds a parenthesized OR list with one term per target, each comparing
        /// dp.DeliveryTargetId with the Id of the DeliveryTarget row whose domain, parent name,
        /// name and version equal the target's. Two targets give ( dp.DeliveryTargetId = (SELECT …)
        /// OR dp.DeliveryTargetId = (SELECT …) ). Only queries that alias DeliveryPackage as dp can
        /// use it.
        /// </summary>
        private static string GetDeliveryTargetCriteria(DeliveryTarget[] targets)
        {
            StringBuilder command = new StringBuilder("");

            if (targets != null)
            {
                command.Append(" (");

                for (int i = 0; i < targets.Length; i++)
                {
                    command.Append("    dp.DeliveryTargetId = ");

                    command.Append("   (SELECT Id FROM DeliveryTarget");
                    command.Append("  WHERE Domain = " + SqlFormatter.FormatString(targets[i].Domain));
                    command.Append("    AND ParentName = " + SqlFormatter.FormatNonNullableString(targets[i].ParentName));
                    command.Append("    AND Name = " + SqlFormatter.FormatString(targets[i].Name));
                    command.Append("    AND Version = " + SqlFormatter.FormatString(targets[i].Version));

                    command.Append("    )");

                    if (i != targets.Length - 1)
                    {
                        command.Append("    OR");
                    }
                }

                command.Append(") ");
            }

            return command.ToString();
        }

        /// <summary>
        /// Writes one install attempt for the installer's package into ActivityLog and
        /// InstallActivityLog, together with the application's automatic-update setting and
        /// schedule, its shared-downloads flags, the client versions and the OS version, marked
        /// Unsent so GetUnsentActivities reports it. Any failure, from the database or from the
        /// lookups, is logged and swallowed, so callers never see an exception from this method.
        /// </summary>
        internal void LogInstallActivity(Installer installer, DateTime startDateTime, DateTime endDateTime,
            int? resultCode, Exception error, string errorMessage, string errorDetails,
            RestartType requiredRestartType, bool acknowledgedByUser, bool userSolicited, bool fallbackMode,
            int? fallbackTrigger, bool? isMetricsSender)
        {
            // The null check sits inside the try, so a null installer is logged as a failed write
            // instead of reaching the caller as an exception.
            try
            {
                ParamValidator.CheckIsNotNull(installer, "installer");

                string applicationId = installer.ApplicationId;

                // The application descriptor supplies only SharedDownloadsFeatureEnabled here; a
                // DeliveryTargetDataAccessor on mDirectory supplies the update setting, the
                // schedule and the two shared-downloads roles.
                ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(applicationId);
                DeliveryTargetDataAccessor dtda = new DeliveryTargetDataAccessor(mDirectory);

                // Stays null when no setting has been stored, which writes a NULL
                // AutomaticUpdateSetting; the activity readers then leave the activity's setting
                // unset instead of parsing.
                AutomaticUpdateSetting? automaticUpdateSetting = null;

                if (dtda.IsAutomaticUpdateSettingSet(applicationId))
                {
                    automaticUpdateSetting = dtda.GetAutomaticUpdateSetting(applicationId);
                }

                bool sharedDownloadsClient = dtda.GetSharedDownloadsClient(applicationId);
                bool sharedDownloadsServer = dtda.GetSharedDownloadsServer(applicationId);
                bool sharedDownloadsFeatureEnabled = app.SharedDownloadsFeatureEnabled;

                string installScheduleDaysOfWeek = null;
                string installScheduleTimeOffDay = null;

                // A schedule is recorded only for AutoInstall with a stored schedule; in every
                // other case both schedule columns are NULL, and the readers rebuild an
                // InstallSchedule only when both are present.
                if (automaticUpdateSetting.HasValue
                    && automaticUpdateSetting.Value == AutomaticUpdateSetting.AutoInstall)
                {
                    InstallSchedule schedule = dtda.GetAutomaticUpdateSchedule(applicationId);

                    if (schedule != null)
                    {
                        installScheduleDaysOfWeek = schedule.DaysOfWeek.ToString();
                        // TimeOfDay becomes four digits via TIME_OF_DAY_FORMAT with a fixed en-US
                        // culture, so the text does not depend on the machine's culture and the
                        // readers can parse it back exactly; DaysOfWeek is stored as its enum name
                        // text.
                        installScheduleTimeOffDay =
                            schedule.TimeOfDay.ToString(
                                TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
                    }
                }

                // Two statements in one command: the ActivityLog row first, then the
                // InstallActivityLog row whose ActivityLogId comes from last_insert_rowid(), the
                // rowid of the row just inserted on that connection. Swapping them or sending them
                // in separate calls could link the detail row to a different ActivityLog row. The
                // DeliveryPackageId is found by the installer's UniqueId, and the delivery target
                // fields are copied from the installer into ActivityLog, where the readers take
                // them from.
                string command =
                "INSERT INTO ActivityLog (ActivityType, StartDateTime, EndDateTime,"
                + "   ResultCode, ErrorMessage, ErrorDetails, SerializedError, ClientAssemblyVersion, "
                + "   ClientFileVersion, AutomaticUpdateSetting, InstallScheduleDaysOfWeek,"
                + "   InstallScheduleTimeOfDay, OSVersion, OSServicePack, UserSolicited,"
                + "   MetricsStatus, ApplicationId, DeliveryTargetParentName, DeliveryTargetName, DeliveryTargetDomain,"
                + "   DeliveryTargetVersion, SharedDownloadsClient, SharedDownloadsServer, SharedDownloadsFeatureEnabled, IsMetricsSender) VALUES("
                + SqlFormatter.FormatString(ActivityType.Install.ToString()) + ","
                + SqlFormatter.FormatDateTime(startDateTime) + ","
                + SqlFormatter.FormatDateTime(endDateTime) + ","
                + SqlFormatter.FormatNullableInt(resultCode) + ","
                + SqlFormatter.FormatString(errorMessage) + ","
                + SqlFormatter.FormatString(errorDetails) + ","
                + SqlFormatter.FormatString(error != null ? GetSerializedError(error) : null) + ","
                + SqlFormatter.FormatString(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + ","
                + SqlFormatter.FormatString(sAssemblyFileVersion) + ","
                + SqlFormatter.FormatString(
                    automaticUpdateSetting.HasValue ? automaticUpdateSetting.ToString() : null) + ","
                + SqlFormatter.FormatString(installScheduleDaysOfWeek) + ","
                + SqlFormatter.FormatString(installScheduleTimeOffDay) + ","
                + SqlFormatter.FormatString(Environment.OSVersion.Version.ToString()) + ","
                + SqlFormatter.FormatString(Environment.OSVersion.ServicePack) + ","
                + SqlFormatter.FormatBoolean(userSolicited) + ","
                + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) + ","
                + SqlFormatter.FormatString(applicationId) + ","
                + SqlFormatter.FormatString(installer.DeliveryTarget.ParentName) + ","
                + SqlFormatter.FormatString(installer.DeliveryTarget.Name) + ","
                + SqlFormatter.FormatString(installer.DeliveryTarget.Domain) + ","
                + SqlFormatter.FormatString(installer.DeliveryTarget.Version) + ","
                + SqlFormatter.FormatBoolean(sharedDownloadsClient) + ","
                + SqlFormatter.FormatBoolean(sharedDownloadsServer) + ","
                + SqlFormatter.FormatBoolean(sharedDownloadsFeatureEnabled) + ","
                + SqlFormatter.FormatNullableBoolean(isMetricsSender)
                + ");"
                +
                "INSERT INTO InstallActivityLog (ActivityLogId, DeliveryPackageId,"
                + "   RequiredRestartType, AcknowledgedByUser, FallbackMode, FallbackTrigger) VALUES("
                + "last_insert_rowid(),"
                + " (SELECT Id FROM DeliveryPackage "
                + "   WHERE UniqueId = " + SqlFormatter.FormatString(installer.GetUniqueId()) + "),"
                + SqlFormatter.FormatString(requiredRestartType.ToString()) + ","
                + SqlFormatter.FormatBoolean(acknowledgedByUser) + ","
                + SqlFormatter.FormatBoolean(fallbackMode) + ","
                + SqlFormatter.FormatNullableInt(fallbackTrigger) + ");";

                // Install rows written here come back from GetUnsentActivities until their status
                // changes, from GetAllActivities and GetInstallActivitiesForPackage, and from
                // GetUnacknowledgedInstallActivities while AcknowledgedByUser is 0.
                mPersistenceHelper.ExecuteNonQuery(command);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to log install updates activity", e);
            }
        }

        /// <summary>
        /// Writes one download attempt the same way LogInstallActivity writes an install, but into
        /// DownloadActivityLog with the bytes transferred and the URL and local name of a failed
        /// file. Unlike the install log, the end time may be null and is written through
        /// FormatNullableDateTime.
        /// </summary>
        internal void LogDownloadActivity(
            DeliveryPackage deliveryPackage, 
            DateTime startDateTime, 
            DateTime? endDateTime,
            int? resultCode, 
            Exception error, 
            string errorMessage, 
            string errorDetails, 
            long bytesTransferred,
            string failedFileUrl, 
            string failedFileLocalname, 
            bool userSolicited, 
            bool? isMetricsSender)
        {
            try
            {
                // Checked inside the try, so a null package is logged rather than thrown.
                ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");
                
                string applicationId = deliveryPackage.ApplicationId;

                ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(applicationId);

                DeliveryTargetDataAccessor dtda = new DeliveryTargetDataAccessor(mDirectory);

                AutomaticUpdateSetting? automaticUpdateSetting = null;

                // Reads the same per-application settings as the other Log methods, so every
                // ActivityLog row carries the configuration as it stood when the activity was
                // logged.
                if (dtda.IsAutomaticUpdateSettingSet(applicationId))
                {
                    automaticUpdateSetting = dtda.GetAutomaticUpdateSetting(applicationId);
                }

                bool sharedDownloadsClient = dtda.GetSharedDownloadsClient(applicationId);
                bool sharedDownloadsServer = dtda.GetSharedDownloadsServer(applicationId);
                bool sharedDownloadsFeatureEnabled = app.SharedDownloadsFeatureEnabled;

                string installScheduleDaysOfWeek = null;
                string installScheduleTimeOffDay = null;
                // As in LogInstallActivity, the schedule columns are filled only under AutoInstall
                // with a stored schedule.
                if (automaticUpdateSetting.HasValue
                    && automaticUpdateSetting.Value == AutomaticUpdateSetting.AutoInstall)
                {
                    InstallSchedule schedule = dtda.GetAutomaticUpdateSchedule(applicationId);

                    if (schedule != null)
                    {
                        installScheduleDaysOfWeek = schedule.DaysOfWeek.ToString();
                        installScheduleTimeOffDay =
                            schedule.TimeOfDay.ToString(TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
                    }
                }

                // The detail INSERT follows the ActivityLog INSERT in the same command and takes
                // its ActivityLogId from last_insert_rowid(). BytesTransferred is concatenated as
                // a plain number, so 1048576 appears literally in the SQL text; the failed-file
                // strings go through FormatString and may be null.
                string command =
                    "INSERT INTO ActivityLog (ActivityType, StartDateTime, EndDateTime,"
                    + "   ResultCode, ErrorMessage, ErrorDetails, SerializedError, ClientAssemblyVersion, "
                    + "   ClientFileVersion, AutomaticUpdateSetting, InstallScheduleDaysOfWeek,"
                    + "   InstallScheduleTimeOfDay, OSVersion, OSServicePack, UserSolicited,"
                    + "   MetricsStatus, ApplicationId, DeliveryTargetParentName, DeliveryTargetName, DeliveryTargetDomain,"
                    + "   DeliveryTargetVersion, SharedDownloadsClient, SharedDownloadsServer, SharedDownloadsFeatureEnabled, IsMetricsSender) VALUES("
                    + SqlFormatter.FormatString(ActivityType.Download.ToString()) + ","
                    + SqlFormatter.FormatDateTime(startDateTime) + ","
                    + SqlFormatter.FormatNullableDateTime(endDateTime) + ","
                    + SqlFormatter.FormatNullableInt(resultCode) + ","
                    + SqlFormatter.FormatString(errorMessage) + ","
                    + SqlFormatter.FormatString(errorDetails) + ","
                    + SqlFormatter.FormatString(error != null ? GetSerializedError(error) : null) + ","
                    + SqlFormatter.FormatString(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + ","
                    + SqlFormatter.FormatString(sAssemblyFileVersion) + ","
                    + SqlFormatter.FormatString(
                        automaticUpdateSetting.HasValue ? automaticUpdateSetting.ToString() : null) + ","
                    + SqlFormatter.FormatString(installScheduleDaysOfWeek) + ","
                    + SqlFormatter.FormatString(installScheduleTimeOffDay) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.Version.ToString()) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.ServicePack) + ","
                    + SqlFormatter.FormatBoolean(userSolicited) + ","
                    + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) + ","
                    + SqlFormatter.FormatString(applicationId) + ","
                    + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.ParentName) + ","
                    + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Name) + ","
                    + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Domain) + ","
                    + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Version) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsClient) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsServer) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsFeatureEnabled) + ","
                    + SqlFormatter.FormatNullableBoolean(isMetricsSender) 
                    + ");"
                    +
                    "INSERT INTO DownloadActivityLog (ActivityLogId, DeliveryPackageId,"
                    + "   BytesTransferred, FailedFileUrl, FailedFileLocalname) VALUES("
                    + "last_insert_rowid(),"
                    + " (SELECT Id FROM DeliveryPackage "
                    + "   WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + "),"
                    + bytesTransferred + ","
                    + SqlFormatter.FormatString(failedFileUrl) + ","
                    + SqlFormatter.FormatString(failedFileLocalname) + ");";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to log download updates activity", e);
            }
        }

        /// <summary>
        /// Writes a registration of the application with fixed values for the parts that do not
        /// apply: ResultCode 0, no error message, details or serialized error, and UserSolicited
        /// true. The delivery target fields, including ParentName, come from the application
        /// descriptor rather than a package, and a RegistrationActivityLog row adds a snapshot of
        /// the machine taken from OSUtilities and Environment.
        /// </summary>
        internal void LogRegistrationActivity(string applicationId, DateTime startDateTime,
            DateTime? endDateTime, bool? isMetricsSender)
        {
            try
            {
                // applicationId goes straight to ApplicationDescriptor.FromDatabase without a null
                // check here; any failure of that lookup is logged by the catch below.
                ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(applicationId);

                DeliveryTargetDataAccessor dtda = new DeliveryTargetDataAccessor(mDirectory);

                AutomaticUpdateSetting? automaticUpdateSetting = null;

                if (dtda.IsAutomaticUpdateSettingSet(applicationId))
                {
                    automaticUpdateSetting = dtda.GetAutomaticUpdateSetting(applicationId);
                }

                bool sharedDownloadsClient = dtda.GetSharedDownloadsClient(applicationId);
                bool sharedDownloadsServer = dtda.GetSharedDownloadsServer(applicationId);
                bool sharedDownloadsFeatureEnabled = app.SharedDownloadsFeatureEnabled;

                string installScheduleDaysOfWeek = null;
                string installScheduleTimeOffDay = null;
                if (automaticUpdateSetting.HasValue
                    && automaticUpdateSetting.Value == AutomaticUpdateSetting.AutoInstall)
                {
                    InstallSchedule schedule = dtda.GetAutomaticUpdateSchedule(applicationId);

                    if (schedule != null)
                    {
                        installScheduleDaysOfWeek = schedule.DaysOfWeek.ToString();
                        installScheduleTimeOffDay =
                            schedule.TimeOfDay.ToString(TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
                    }
                }

                // The detail row links to the ActivityLog row through last_insert_rowid(), so the
                // ActivityLog INSERT must precede it in this command. ProcessorCount,
                // PhysicalRamInMB, DiskSpaceInGB and NetworkSpeedInBytesPerSecond are concatenated
                // as bare numbers, while WindowsExperienceIndex goes through FormatNullableFloat
                // and may be NULL; GetRegistrationActivities reads these back by position.
                string command =
                    "INSERT INTO ActivityLog (ActivityType, StartDateTime, EndDateTime,"
                    + "   ResultCode, ErrorMessage, ErrorDetails, SerializedError, ClientAssemblyVersion, "
                    + "   ClientFileVersion, AutomaticUpdateSetting, InstallScheduleDaysOfWeek,"
                    + "   InstallScheduleTimeOfDay, OSVersion, OSServicePack, UserSolicited,"
                    + "   MetricsStatus, ApplicationId, DeliveryTargetParentName, DeliveryTargetName, DeliveryTargetDomain,"
                    + "   DeliveryTargetVersion, SharedDownloadsClient, SharedDownloadsServer, SharedDownloadsFeatureEnabled, IsMetricsSender) VALUES("
                    + SqlFormatter.FormatString(ActivityType.Registration.ToString()) + ","
                    + SqlFormatter.FormatDateTime(startDateTime) + ","
                    + SqlFormatter.FormatNullableDateTime(endDateTime) + ","
                    + SqlFormatter.FormatNullableInt(0) + ","
                    + SqlFormatter.FormatString(null) + ","
                    + SqlFormatter.FormatString(null) + ","
                    + SqlFormatter.FormatString(null) + ","
                    + SqlFormatter.FormatString(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + ","
                    + SqlFormatter.FormatString(sAssemblyFileVersion) + ","
                    + SqlFormatter.FormatString(
                        automaticUpdateSetting.HasValue ? automaticUpdateSetting.ToString() : null) + ","
                    + SqlFormatter.FormatString(installScheduleDaysOfWeek) + ","
                    + SqlFormatter.FormatString(installScheduleTimeOffDay) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.Version.ToString()) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.ServicePack) + ","
                    + SqlFormatter.FormatBoolean(true) + ","
                    + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) + ","
                    + SqlFormatter.FormatString(applicationId) + ","
                    + SqlFormatter.FormatString(app.ParentName) + ","
                    + SqlFormatter.FormatString(app.Name) + ","
                    + SqlFormatter.FormatString(app.Domain) + ","
                    + SqlFormatter.FormatString(app.Version) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsClient) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsServer) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsFeatureEnabled) + ","
                    + SqlFormatter.FormatNullableBoolean(isMetricsSender) 
                    + ");"
                    +
                    "INSERT INTO RegistrationActivityLog (ActivityLogId, " +
                    "    OSEdition, OSArchitecture, Locale, ProcessorType, ProcessorCount, " +
                    " PhysicalRamInMB, DiskSpaceInGB, NetworkSpeedInBytesPerSecond, ScreenResolution, " +
                    " WindowsExperienceIndex) VALUES("
                    + "last_insert_rowid()," 

                    + SqlFormatter.FormatString(OSUtilities.OSEdition) + ","
                    + SqlFormatter.FormatString(OSUtilities.OSArchitecture) + ","
                    + SqlFormatter.FormatString(OSUtilities.Locale) + ","
                    + SqlFormatter.FormatString(OSUtilities.ProcessorType) + ","
                    + Environment.ProcessorCount + ","
                    + OSUtilities.PhysicalRamInMB + ","
                    + OSUtilities.DiskSpaceInGB + ","
                    + OSUtilities.NetworkSpeedInBytesPerSecond + ","
                    + SqlFormatter.FormatString(OSUtilities.ScreenResolution) + ","
                    + SqlFormatter.FormatNullableFloat(OSUtilities.WindowsExperienceIndex) 

                    + ");";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to log registration activity", e);
            }
        }

        /// <summary>
        /// Writes an update check as a single ActivityLog row with no detail table. The column list
        /// leaves out DeliveryTargetParentName, and GetUnsentActivities matches check-for-updates
        /// rows only where that column IS NULL; the target name, domain and version come from the
        /// application descriptor.
        /// </summary>
        internal void LogCheckForUpdatesActivity(
            string applicationId, 
            DateTime startDateTime,
            DateTime endDateTime, 
            int? resultCode, 
            Exception error, 
            string errorMessage,
            string errorDetails, 
            bool userSolicited,
            bool? isMetricsSender)
        {
            try
            {
                ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(applicationId);

                DeliveryTargetDataAccessor dtda = new DeliveryTargetDataAccessor(mDirectory);

                AutomaticUpdateSetting? automaticUpdateSetting = null;

                if (dtda.IsAutomaticUpdateSettingSet(applicationId))
                {
                    automaticUpdateSetting = dtda.GetAutomaticUpdateSetting(applicationId);
                }

                bool sharedDownloadsClient = dtda.GetSharedDownloadsClient(applicationId);
                bool sharedDownloadsServer = dtda.GetSharedDownloadsServer(applicationId);
                bool sharedDownloadsFeatureEnabled = app.SharedDownloadsFeatureEnabled;

                string installScheduleDaysOfWeek = null;
                string installScheduleTimeOffDay = null;
                if (automaticUpdateSetting.HasValue
                    && automaticUpdateSetting.Value == AutomaticUpdateSetting.AutoInstall)
                {
                    InstallSchedule schedule = dtda.GetAutomaticUpdateSchedule(applicationId);

                    if (schedule != null)
                    {
                        installScheduleDaysOfWeek = schedule.DaysOfWeek.ToString();
                        installScheduleTimeOffDay =
                            schedule.TimeOfDay.ToString(TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
                    }
                }

                // Only one statement, so no last_insert_rowid() link is needed; the readers find
                // the row again by the copied target name, domain and version.
                string command =
                    "INSERT INTO ActivityLog (ActivityType, StartDateTime, EndDateTime,"
                    + "   ResultCode, ErrorMessage, ErrorDetails, SerializedError, ClientAssemblyVersion, "
                    + "   ClientFileVersion, AutomaticUpdateSetting, InstallScheduleDaysOfWeek,"
                    + "   InstallScheduleTimeOfDay, OSVersion, OSServicePack, UserSolicited,"
                    + "   MetricsStatus, ApplicationId, DeliveryTargetName, DeliveryTargetDomain,"
                    + "   DeliveryTargetVersion, SharedDownloadsClient, SharedDownloadsServer, SharedDownloadsFeatureEnabled, IsMetricsSender) VALUES("
                    + SqlFormatter.FormatString(ActivityType.CheckForUpdates.ToString()) + ","
                    + SqlFormatter.FormatDateTime(startDateTime) + ","
                    + SqlFormatter.FormatDateTime(endDateTime) + ","
                    + SqlFormatter.FormatNullableInt(resultCode) + ","
                    + SqlFormatter.FormatString(errorMessage) + ","
                    + SqlFormatter.FormatString(errorDetails) + ","
                    + SqlFormatter.FormatString(error != null ? GetSerializedError(error) : null) + ","
                    + SqlFormatter.FormatString(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + ","
                    + SqlFormatter.FormatString(sAssemblyFileVersion) + ","
                    + SqlFormatter.FormatString(
                        automaticUpdateSetting.HasValue ? automaticUpdateSetting.ToString() : null) + ","
                    + SqlFormatter.FormatString(installScheduleDaysOfWeek) + ","
                    + SqlFormatter.FormatString(installScheduleTimeOffDay) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.Version.ToString()) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.ServicePack) + ","
                    + SqlFormatter.FormatBoolean(userSolicited) + ","
                    + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) + ","
                    + SqlFormatter.FormatString(applicationId) + ","
                    + SqlFormatter.FormatString(app.Name) + ","
                    + SqlFormatter.FormatString(app.Domain) + ","
                    + SqlFormatter.FormatString(app.Version) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsClient) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsServer) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsFeatureEnabled) + ","
                    + SqlFormatter.FormatNullableBoolean(isMetricsSender)
                    + ");";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to log check for updates activity", e);
            }
        }

        /// <summary>
        /// Looks for an earlier System activity with the same result code and error message;
        /// returns true with the start time of the most recent one in local time, or false with a
        /// null time. errorMessage must not be null.
        /// </summary>
        internal bool HasSystemActivityBeenLogged(int? resultCode, string errorMessage,
            out DateTime? lastStartDateTime)
        {
            ParamValidator.CheckIsNotNull(errorMessage, "errorMessage");

            // A missing result code becomes ResultCode IS NULL because an = comparison with NULL
            // never matches in SQL; a code of 5 becomes ResultCode = 5. ORDER BY StartDateTime
            // DESC puts the latest occurrence first.
            string command =
                "SELECT StartDateTime FROM ActivityLog "
                + " WHERE ActivityType = " + SqlFormatter.FormatString(ActivityType.System.ToString())
                + "    AND ResultCode" + (resultCode.HasValue
                                          ? " = " + SqlFormatter.FormatNullableInt(resultCode)
                                          : " IS NULL")
                + "    AND ErrorMessage = " + SqlFormatter.FormatString(errorMessage) 
                + "  ORDER BY StartDateTime DESC";

            // The scalar is the first column of the first row, the newest StartDateTime, or null
            // when no such activity exists.
            object obj = mPersistenceHelper.ExecuteNonTransactedScalar(command);

            if (obj != null)
            {
                // Converted to local time the same way the activity readers convert stored times.
                lastStartDateTime = ((DateTime)obj).ToLocalTime();

                return true;
            }
            else
            {
                lastStartDateTime = null;

                return false;
            }
        }

        /// <summary>
        /// Writes a system event as a single ActivityLog row with UserSolicited false and no
        /// DeliveryTargetParentName column, the target fields taken from the application
        /// descriptor. HasSystemActivityBeenLogged can tell whether the same code and message were
        /// already recorded.
        /// </summary>
        internal void LogSystemActivity(string applicationId, DateTime startDateTime, DateTime endDateTime, 
            int? resultCode, Exception error, string errorMessage, string errorDetails, bool? isMetricsSender)
        {
            try
            {
                ApplicationDescriptor app = ApplicationDescriptor.FromDatabase(applicationId);

                DeliveryTargetDataAccessor dtda = new DeliveryTargetDataAccessor(mDirectory);

                AutomaticUpdateSetting? automaticUpdateSetting = null;

                if (dtda.IsAutomaticUpdateSettingSet(applicationId))
                {
                    automaticUpdateSetting = dtda.GetAutomaticUpdateSetting(applicationId);
                }

                bool sharedDownloadsClient = dtda.GetSharedDownloadsClient(applicationId);
                bool sharedDownloadsServer = dtda.GetSharedDownloadsServer(applicationId);
                bool sharedDownloadsFeatureEnabled = app.SharedDownloadsFeatureEnabled;

                string installScheduleDaysOfWeek = null;
                string installScheduleTimeOffDay = null;
                if (automaticUpdateSetting.HasValue
                    && automaticUpdateSetting.Value == AutomaticUpdateSetting.AutoInstall)
                {
                    InstallSchedule schedule = dtda.GetAutomaticUpdateSchedule(applicationId);

                    if (schedule != null)
                    {
                        installScheduleDaysOfWeek = schedule.DaysOfWeek.ToString();
                        installScheduleTimeOffDay =
                            schedule.TimeOfDay.ToString(TIME_OF_DAY_FORMAT, new CultureInfo("en-US"));
                    }
                }

                string command =
                    "INSERT INTO ActivityLog (ActivityType, StartDateTime, EndDateTime,"
                    + "   ResultCode, ErrorMessage, ErrorDetails, SerializedError, ClientAssemblyVersion, "
                    + "   ClientFileVersion, AutomaticUpdateSetting, InstallScheduleDaysOfWeek,"
                    + "   InstallScheduleTimeOfDay, OSVersion, OSServicePack, UserSolicited,"
                    + "   MetricsStatus, ApplicationId, DeliveryTargetName, DeliveryTargetDomain,"
                    + "   DeliveryTargetVersion, SharedDownloadsClient, SharedDownloadsServer, SharedDownloadsFeatureEnabled, IsMetricsSender) VALUES("
                    + SqlFormatter.FormatString(ActivityType.System.ToString()) + ","
                    + SqlFormatter.FormatDateTime(startDateTime) + ","
                    + SqlFormatter.FormatDateTime(endDateTime) + ","
                    + SqlFormatter.FormatNullableInt(resultCode) + ","
                    + SqlFormatter.FormatString(errorMessage) + ","
                    + SqlFormatter.FormatString(errorDetails) + ","
                    + SqlFormatter.FormatString(error != null ? GetSerializedError(error) : null) + ","
                    + SqlFormatter.FormatString(Assembly.GetExecutingAssembly().GetName().Version.ToString()) + ","
                    + SqlFormatter.FormatString(sAssemblyFileVersion) + ","
                    + SqlFormatter.FormatString(
                        automaticUpdateSetting.HasValue ? automaticUpdateSetting.ToString() : null) + ","
                    + SqlFormatter.FormatString(installScheduleDaysOfWeek) + ","
                    + SqlFormatter.FormatString(installScheduleTimeOffDay) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.Version.ToString()) + ","
                    + SqlFormatter.FormatString(Environment.OSVersion.ServicePack) + ","
                    + SqlFormatter.FormatBoolean(false) + ","
                    + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) + ","
                    + SqlFormatter.FormatString(applicationId) + ","
                    + SqlFormatter.FormatString(app.Name) + ","
                    + SqlFormatter.FormatString(app.Domain) + ","
                    + SqlFormatter.FormatString(app.Version) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsClient) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsServer) + ","
                    + SqlFormatter.FormatBoolean(sharedDownloadsFeatureEnabled) + ","
                    + SqlFormatter.FormatNullableBoolean(isMetricsSender)
                    + ");";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
            catch (Exception e)
            {
                // Failures are swallowed like in the other Log methods; this call passes an extra
                // false argument to the logger.
                sLogger.Error("Failed to log system activity", e, false);
            }
        }

        /// <summary>
        /// Sets MetricsStatus to Ok for the ActivityLog row whose Id equals activity.Id; every
        /// reader fills Id from ActivityLog.Id or from the detail table's ActivityLogId, so the
        /// status lands on the row the activity was read from. The activity then no longer appears
        /// in GetUnsentActivities.
        /// </summary>
        internal void MarkActivityAsSent(ActivityBase activity)
        {
            string command =
                "UPDATE ActivityLog "
                + " SET MetricsStatus = " + SqlFormatter.FormatString(MetricsStatus.Ok.ToString()) + " "
                + " WHERE Id = " + activity.Id;

            mPersistenceHelper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Sets MetricsStatus to Ignored instead of Ok; either way the row stops matching the
        /// Unsent filter of GetUnsentActivities. A null activity fails at activity.Id, as there is
        /// no validation.
        /// </summary>
        internal void MarkActivityAsIgnored(ActivityBase activity)
        {
            string command =
                "UPDATE ActivityLog "
                + " SET MetricsStatus = " + SqlFormatter.FormatString(MetricsStatus.Ignored.ToString()) + " "
                + " WHERE Id = " + activity.Id;

            mPersistenceHelper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Returns every install activity logged for this package, whatever its metrics or
        /// acknowledgment status. Query or conversion failures are logged and the list gathered so
        /// far is returned.
        /// </summary>
        internal List<ActivityBase> GetInstallActivitiesForPackage(DeliveryPackage deliveryPackage)
        {
            List<ActivityBase> activities = new List<ActivityBase>();

            try
            {
                ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

                // The package is matched by UniqueId through a subselect; the FROM list joins
                // DeliveryPackage, ActivityLog and InstallActivityLog by their ids, and the SELECT
                // list follows the 28 positions GetInstallActivities reads.
                string command =
                    "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, ial.ActivityLogId, ial.RequiredRestartType, "
                    + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                    + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, "
                    + "   ial.FallbackMode, ial.FallbackTrigger, al.IsMetricsSender, al.DeliveryTargetParentName "

                    + " FROM DeliveryPackage dp, ActivityLog al, InstallActivityLog ial "

                    + " WHERE ial.DeliveryPackageId IN "
                    + "   (SELECT Id FROM DeliveryPackage "
                    + "     WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ")"

                    + "   AND dp.Id = ial.DeliveryPackageId"
                    + "   AND al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Install.ToString())
                    + "   AND al.Id = ial.ActivityLogId";

                GetInstallActivities(command, activities);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to get install activities for package " 
                    + deliveryPackage.InternalName, e);
            }

            return activities;
        }

        /// <summary>
        /// Collects every activity still marked Unsent for one delivery target, in a fixed order:
        /// installs, downloads, update checks, system events, registrations. Installs and downloads
        /// are matched through their package's DeliveryTargetId, while the other three are matched
        /// on the target fields copied into ActivityLog when they were logged. All results go into
        /// one list; if any query or row conversion throws, the remaining queries are skipped and
        /// the partial list is returned after logging.
        /// </summary>
        internal List<ActivityBase> GetUnsentActivities(DeliveryTarget deliveryTarget)
        {
            List<ActivityBase> activities = new List<ActivityBase>();

            try
            {
                // Install rows are matched by the package's DeliveryTargetId, found from the
                // target's domain, parent name, name and version.
                string command =
                    "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, ial.ActivityLogId, ial.RequiredRestartType, "
                    + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                    + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, "
                    + "    ial.FallbackMode, ial.FallbackTrigger, al.IsMetricsSender, al.DeliveryTargetParentName "

                    + " FROM DeliveryPackage dp, ActivityLog al, InstallActivityLog ial "

                    + " WHERE dp.Id = ial.DeliveryPackageId"
                    + "   AND al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Install.ToString())
                    + "   AND al.Id = ial.ActivityLogId"
                    + "   AND al.MetricsStatus = " 
                        + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString())
                    + "   AND dp.DeliveryTargetId = "
                    + "(SELECT Id FROM DeliveryTarget "
                    + "     WHERE Domain = " + SqlFormatter.FormatString(deliveryTarget.Domain)
                    + "       AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryTarget.ParentName)
                    + "       AND Name = " + SqlFormatter.FormatString(deliveryTarget.Name)
                    + "       AND Version = " + SqlFormatter.FormatString(deliveryTarget.Version) + ");";

                GetInstallActivities(command, activities);

                // Download rows use the same target match through the package;
                // GetDownloadUpdateActivities expects this exact SELECT order.
                command =
                    "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, dal.ActivityLogId, dal.BytesTransferred, "
                    + "   dal.FailedFileUrl, dal.FailedFileLocalName, al.ApplicationId, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender, al.DeliveryTargetParentName "

                    + " FROM DeliveryPackage dp, ActivityLog al, DownloadActivityLog dal "

                    + " WHERE dp.Id = dal.DeliveryPackageId"
                    + "   AND al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Download.ToString())
                    + "   AND al.Id = dal.ActivityLogId"
                    + "   AND al.MetricsStatus = " 
                        + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString())
                    + "   AND dp.DeliveryTargetId = "
                    + "(SELECT Id FROM DeliveryTarget "
                    + "     WHERE Domain = " + SqlFormatter.FormatString(deliveryTarget.Domain)
                    + "       AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryTarget.ParentName)
                    + "       AND Name = " + SqlFormatter.FormatString(deliveryTarget.Name)
                    + "       AND Version = " + SqlFormatter.FormatString(deliveryTarget.Version) + ");";

                GetDownloadUpdateActivities(command, activities); 
                
                // Update checks are matched on the copied domain, name and version with
                // DeliveryTargetParentName IS NULL, as LogCheckForUpdatesActivity writes no parent
                // name. The target's own ParentName is not compared, so a target with a parent
                // name still matches rows written this way.
                command =
                    "SELECT al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, al.Id, al.ApplicationId, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender "

                    + " FROM ActivityLog al "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.CheckForUpdates.ToString())
                    + "   AND al.MetricsStatus = " 
                        + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString())

                    // Check for updates is done at the machine level - therefore we're not
                    // checking the application id in this case
                    + "   AND al.DeliveryTargetDomain = " 
                        + SqlFormatter.FormatString(deliveryTarget.Domain)
                    + "   AND al.DeliveryTargetParentName IS NULL"
                    + "   AND al.DeliveryTargetName = " + SqlFormatter.FormatString(deliveryTarget.Name)
                    + "   AND al.DeliveryTargetVersion = " + SqlFormatter.FormatString(deliveryTarget.Version);

                GetCheckForUpdatesActivities(command, activities);

                // System events use the same copied-field match as update checks, including the
                // NULL parent name, but their SELECT list starts with al.Id and has no
                // UserSolicited column, matching GetSystemActivities.
                command =
                    "SELECT al.Id, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, "
                    + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                    + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, al.IsMetricsSender "

                    + " FROM ActivityLog al "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.System.ToString())
                    + "   AND al.MetricsStatus = " 
                        + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString())
                        
                    // System activities are done at the machine level - therefore we're not
                    // checking the application id in this case
                    + "   AND al.DeliveryTargetDomain = " 
                        + SqlFormatter.FormatString(deliveryTarget.Domain)
                    + "   AND al.DeliveryTargetParentName IS NULL"
                    + "   AND al.DeliveryTargetName = " + SqlFormatter.FormatString(deliveryTarget.Name)
                    + "   AND al.DeliveryTargetVersion = " + SqlFormatter.FormatString(deliveryTarget.Version);

                GetSystemActivities(command, activities);

                // Registrations store the application's parent name, so the parent name is
                // compared when the target has one and must be NULL otherwise.
                command =
                    "SELECT al.Id, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, "
                    + "   al.ApplicationId, al.DeliveryTargetParentName, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender, "
                    + "   ral.OSEdition, ral.OSArchitecture, ral.Locale, ral.ProcessorType, "
                    + "   ral.ProcessorCount, ral.PhysicalRamInMB, ral.DiskSpaceInGB, ral.NetworkSpeedInBytesPerSecond, "
                    + "   ral.ScreenResolution, ral.WindowsExperienceIndex "

                    + " FROM ActivityLog al, RegistrationActivityLog ral "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Registration.ToString())
                    + "   AND al.Id = ral.ActivityLogId"
                    + "   AND al.MetricsStatus = "
                        + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString())
                        
                    // Registration activities are done at the machine level - therefore we're not
                    // checking the application id in this case
                    + "   AND al.DeliveryTargetDomain = " 
                        + SqlFormatter.FormatString(deliveryTarget.Domain)
                    + "   AND al.DeliveryTargetParentName" + (deliveryTarget.ParentName != null
                                          ? " = " + SqlFormatter.FormatString(deliveryTarget.ParentName)
                                          : " IS NULL")
                    + "   AND al.DeliveryTargetName = " + SqlFormatter.FormatString(deliveryTarget.Name)
                    + "   AND al.DeliveryTargetVersion = " + SqlFormatter.FormatString(deliveryTarget.Version);

                GetRegistrationActivities(command, activities);
            }
            catch (Exception e)
            {
                // Logging here ends collection; activities found by queries that already ran stay
                // in the returned list.
                sLogger.Error("Failed to get unsent activities.", e);
            }

            return activities;
        }

        /// <summary>
        /// Converts the rows of any install query whose SELECT list follows the 28 positions below
        /// into InstallUpdateActivity objects and appends them to activities. It is shared by
        /// GetInstallActivitiesForPackage, GetUnsentActivities, GetAllActivities and
        /// GetUnacknowledgedInstallActivities, so all four must keep the same column order. It has
        /// no try of its own: the first bad row throws to the caller and later rows are not read.
        /// </summary>
        private void GetInstallActivities(string command, List<ActivityBase> activities)
        {
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            //-- Indexes
            const int INDEX_XML                         = 0;
            // The DP_DELIVERY_TARGET constants index the ActivityLog copies (al.DeliveryTarget…)
            // in every caller's SELECT, not DeliveryPackage columns.
            const int INDEX_START_DATE_TIME             = 1;
            const int INDEX_END_DATE_TIME               = 2;
            const int INDEX_RESULT_CODE                 = 3;
            const int INDEX_ERROR_MESSAGE               = 4;
            const int INDEX_ERROR_DETAILS               = 5;
            const int INDEX_SERIALIZED_ERROR            = 6;
            const int INDEX_CLIENT_ASSEMBLY_VERSION     = 7;
            const int INDEX_CLIENT_FILE_VERSION         = 8;
            const int INDEX_AUTOMATIC_UPDATE_SETTING    = 9;
            const int INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK   = 10;
            const int INDEX_INSTALL_SCHEDULE_TIME_OF_DAY    = 11;
            const int INDEX_OS_VERSION                  = 12;
            const int INDEX_OS_SERVICE_PACK             = 13;
            const int INDEX_USER_SOLICITED              = 14;
            const int INDEX_IAL_ACTIVITY_LOG_ID         = 15;
            const int INDEX_IAL_REQUIRED_RESTART_TYPE   = 16;
            const int INDEX_APPLICATION_ID              = 17;
            const int INDEX_DP_DELIVERY_TARGET_NAME     = 18;
            const int INDEX_DP_DELIVERY_TARGET_DOMAIN   = 19;
            const int INDEX_DP_DELIVERY_TARGET_VERSION  = 20;
            const int INDEX_SHARED_DOWNLOADS_CLIENT     = 21;
            const int INDEX_SHARED_DOWNLOADS_SERVER     = 22;
            const int INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED     = 23;
            const int INDEX_FALLBACK_MODE               = 24;
            const int INDEX_FALLBACK_TRIGGER            = 25;
            const int INDEX_IS_METRICS_SENDER           = 26;
            const int INDEX_DP_DELIVERY_TARGET_PARENT_NAME = 27;
            //-- End

            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];

                // Convert xml to object
                DeliveryPackageData package =
                    (DeliveryPackageData)XmlSerializer.FromXml(
                        new DeliveryPackageData(), (string)row[INDEX_XML]);

                InstallUpdateActivity activity = new InstallUpdateActivity();
                // RequiredRestartType was stored from RestartType.ToString(), and this parse is
                // case-sensitive, so the stored text must be an exact enum name.
                activity.SetRequiredRestartType(
                    (RestartType)Enum.Parse(typeof(RestartType), (string)row[INDEX_IAL_REQUIRED_RESTART_TYPE]));
                // Start and end times are cast without a null check and converted to local time;
                // ToLocalTime takes a value of unspecified kind as UTC.
                activity.SetEndDateTime(((DateTime)row[INDEX_END_DATE_TIME]).ToLocalTime());
                // The error object is rebuilt only when a serialized form was stored;
                // GetDeserializedError returns null if the text cannot be turned back into an
                // exception.
                if (row[INDEX_SERIALIZED_ERROR] != null)
                {
                    activity.SetError(GetDeserializedError((string)row[INDEX_SERIALIZED_ERROR]));
                }
                activity.SetErrorDetails((string)row[INDEX_ERROR_DETAILS]);
                activity.SetErrorMessage((string)row[INDEX_ERROR_MESSAGE]);
                if (row[INDEX_RESULT_CODE] != null)
                {
                    activity.SetResultCode((int)row[INDEX_RESULT_CODE]);
                }
                activity.SetStartDateTime(((DateTime)row[INDEX_START_DATE_TIME]).ToLocalTime());
                activity.ClientAssemblyVersion = (string)row[INDEX_CLIENT_ASSEMBLY_VERSION];
                activity.ClientFileVersion = (string)row[INDEX_CLIENT_FILE_VERSION];
                // NULL means no setting was stored at log time; otherwise the name written by the
                // Log methods is parsed ignoring case.
                if (row[INDEX_AUTOMATIC_UPDATE_SETTING] != null)
                {
                    activity.AutomaticUpdateSetting = (Configuration.AutomaticUpdateSetting)Enum.Parse(
                        typeof(Configuration.AutomaticUpdateSetting), 
                        (string)row[INDEX_AUTOMATIC_UPDATE_SETTING], true);
                }
                // Both schedule columns must be present, as the Log methods write them together;
                // "2105" parses to today's date at 21:05, which is passed with the parsed days to
                // InstallSchedule.
                if (row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY] != null
                    && row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK] != null)
                {
                    DateTime timeOfDay = DateTime.ParseExact(
                        (string)row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY], 
                        TIME_OF_DAY_FORMAT,
                        new CultureInfo("en-US"));

                    Configuration.DaysOfWeek daysOfWeek =
                        (Configuration.DaysOfWeek)Enum.Parse(
                        typeof(Configuration.DaysOfWeek),
                        (string)row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK], true);

                    activity.AutoInstallSchedule = new Configuration.InstallSchedule(
                        timeOfDay, daysOfWeek);
                }
                activity.OSVersion = (string)row[INDEX_OS_VERSION];
                activity.OSServicePack = (string)row[INDEX_OS_SERVICE_PACK];
                activity.UserSolicited = (bool)row[INDEX_USER_SOLICITED];
                // ActivityLogId equals the ActivityLog row's Id, which MarkActivityAsSent and
                // MarkActivityAsIgnored use to update the status.
                activity.Id = (long)row[INDEX_IAL_ACTIVITY_LOG_ID];
                activity.ApplicationId = (string)row[INDEX_APPLICATION_ID];
                // The package XML is converted through DataConverter with the activity's
                // application id and cast to UpdatePackage, so ApplicationId must be assigned
                // before this line.
                activity.SetUpdatePackage((UpdatePackage)DataConverter.Convert(package, activity.ApplicationId));
                activity.DeliveryTargetParentName = (string)row[INDEX_DP_DELIVERY_TARGET_PARENT_NAME];
                activity.DeliveryTargetName = (string)row[INDEX_DP_DELIVERY_TARGET_NAME];
                activity.DeliveryTargetDomain = (string)row[INDEX_DP_DELIVERY_TARGET_DOMAIN];
                activity.DeliveryTargetVersion = (string)row[INDEX_DP_DELIVERY_TARGET_VERSION];
                activity.SharedDownloadsClient = (bool)row[INDEX_SHARED_DOWNLOADS_CLIENT];
                activity.SharedDownloadsServer = (bool)row[INDEX_SHARED_DOWNLOADS_SERVER];
                activity.SharedDownloadsFeatureEnabled = (bool)row[INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED];
                activity.SetFallbackMode((bool)row[INDEX_FALLBACK_MODE]);
                if (row[INDEX_FALLBACK_TRIGGER] != null)
                {
                    // FallbackTrigger is written from a nullable int and read back only when
                    // present.
                    activity.SetFallbackTrigger((int?)row[INDEX_FALLBACK_TRIGGER]);
                }
                // The nullable cast keeps a NULL IsMetricsSender as null rather than false.
                activity.IsMetricsSender = (bool?)row[INDEX_IS_METRICS_SENDER];

                activities.Add(activity);
            }
        }

        /// <summary>
        /// Converts rows of any download query with the 28-column layout below into
        /// DownloadUpdateActivity objects, the same way GetInstallActivities handles installs but
        /// with bytes transferred and the failed-file fields instead of restart and fallback data.
        /// Used by GetUnsentActivities and GetAllActivities; a failing row throws to the caller.
        /// </summary>
        private void GetDownloadUpdateActivities(string command, List<ActivityBase> activities)
        {
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            //-- Indexes
            const int INDEX_XML                         = 0;
            const int INDEX_START_DATE_TIME             = 1;
            const int INDEX_END_DATE_TIME               = 2;
            const int INDEX_RESULT_CODE                 = 3;
            const int INDEX_ERROR_MESSAGE               = 4;
            const int INDEX_ERROR_DETAILS               = 5;
            const int INDEX_SERIALIZED_ERROR            = 6;
            const int INDEX_CLIENT_ASSEMBLY_VERSION     = 7;
            const int INDEX_CLIENT_FILE_VERSION         = 8;
            const int INDEX_AUTOMATIC_UPDATE_SETTING    = 9;
            const int INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK   = 10;
            const int INDEX_INSTALL_SCHEDULE_TIME_OF_DAY    = 11;
            const int INDEX_OS_VERSION                  = 12;
            const int INDEX_OS_SERVICE_PACK             = 13;
            const int INDEX_USER_SOLICITED              = 14;
            const int INDEX_DAL_ACTIVITY_LOG_ID         = 15;
            const int INDEX_DAL_BYTES_TRANSFERRED       = 16;
            const int INDEX_DAL_FAILED_FILE_URL         = 17;
            const int INDEX_DAL_FAILED_FILE_LOCAL_NAME  = 18;
            const int INDEX_APPLICATION_ID              = 19;
            const int INDEX_DP_DELIVERY_TARGET_NAME     = 20;
            const int INDEX_DP_DELIVERY_TARGET_DOMAIN   = 21;
            const int INDEX_DP_DELIVERY_TARGET_VERSION  = 22;
            const int INDEX_SHARED_DOWNLOADS_CLIENT     = 23;
            const int INDEX_SHARED_DOWNLOADS_SERVER     = 24;
            const int INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED     = 25;
            const int INDEX_IS_METRICS_SENDER           = 26;
            const int INDEX_DP_DELIVERY_TARGET_PARENT_NAME = 27;
            //-- End

            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];
                
                // Convert xml to object
                DeliveryPackageData package =
                    (DeliveryPackageData)XmlSerializer.FromXml(
                        new DeliveryPackageData(), (string)row[INDEX_XML]);

                DownloadUpdateActivity activity = new DownloadUpdateActivity();
                // BytesTransferred is set only when the column is not NULL; the value comes back
                // as a long.
                if (row[INDEX_DAL_BYTES_TRANSFERRED] != null)
                {
                    activity.BytesTransferred = (long)row[INDEX_DAL_BYTES_TRANSFERRED];
                }
                activity.SetEndDateTime(((DateTime)row[INDEX_END_DATE_TIME]).ToLocalTime());
                if (row[INDEX_SERIALIZED_ERROR] != null)
                {
                    activity.SetError(GetDeserializedError((string)row[INDEX_SERIALIZED_ERROR]));
                }
                activity.SetErrorDetails((string)row[INDEX_ERROR_DETAILS]);
                activity.SetErrorMessage((string)row[INDEX_ERROR_MESSAGE]);
                if (row[INDEX_RESULT_CODE] != null)
                {
                    activity.SetResultCode((int)row[INDEX_RESULT_CODE]);
                }
                activity.SetStartDateTime(((DateTime)row[INDEX_START_DATE_TIME]).ToLocalTime());
                activity.ClientAssemblyVersion = (string)row[INDEX_CLIENT_ASSEMBLY_VERSION];
                activity.ClientFileVersion = (string)row[INDEX_CLIENT_FILE_VERSION];
                if (row[INDEX_AUTOMATIC_UPDATE_SETTING] != null)
                {
                    activity.AutomaticUpdateSetting = (Configuration.AutomaticUpdateSetting)Enum.Parse(
                        typeof(Configuration.AutomaticUpdateSetting), 
                        (string)row[INDEX_AUTOMATIC_UPDATE_SETTING], true);
                }
                if (row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY] != null
                    && row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK] != null)
                {
                    DateTime timeOfDay = DateTime.ParseExact(
                        (string)row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY], 
                        TIME_OF_DAY_FORMAT,
                        new CultureInfo("en-US"));

                    Configuration.DaysOfWeek daysOfWeek =
                        (Configuration.DaysOfWeek)Enum.Parse(
                        typeof(Configuration.DaysOfWeek),
                        (string)row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK], true);

                    activity.AutoInstallSchedule = new Configuration.InstallSchedule(
                        timeOfDay, daysOfWeek);
                }
                activity.OSVersion = (string)row[INDEX_OS_VERSION];
                activity.OSServicePack = (string)row[INDEX_OS_SERVICE_PACK];
                activity.UserSolicited = (bool)row[INDEX_USER_SOLICITED];
                // Id is taken from dal.ActivityLogId, equal to the ActivityLog Id used by the sent
                // and ignored updates.
                activity.Id = (long)row[INDEX_DAL_ACTIVITY_LOG_ID];
                activity.FailedFileUrl = (string)row[INDEX_DAL_FAILED_FILE_URL];
                activity.FailedFileLocalName = (string)row[INDEX_DAL_FAILED_FILE_LOCAL_NAME];
                activity.ApplicationId = (string)row[INDEX_APPLICATION_ID];
                // ApplicationId is assigned first because DataConverter.Convert uses it to build
                // the UpdatePackage.
                activity.SetUpdatePackage((UpdatePackage)DataConverter.Convert(package, activity.ApplicationId));
                activity.DeliveryTargetParentName = (string)row[INDEX_DP_DELIVERY_TARGET_PARENT_NAME];
                activity.DeliveryTargetName = (string)row[INDEX_DP_DELIVERY_TARGET_NAME];
                activity.DeliveryTargetDomain = (string)row[INDEX_DP_DELIVERY_TARGET_DOMAIN];
                activity.DeliveryTargetVersion = (string)row[INDEX_DP_DELIVERY_TARGET_VERSION];
                activity.SharedDownloadsClient = (bool)row[INDEX_SHARED_DOWNLOADS_CLIENT];
                activity.SharedDownloadsServer = (bool)row[INDEX_SHARED_DOWNLOADS_SERVER];
                activity.SharedDownloadsFeatureEnabled = (bool)row[INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED];
                activity.IsMetricsSender = (bool?)row[INDEX_IS_METRICS_SENDER];
                
                activities.Add(activity);
            }
        }

        /// <summary>
        /// Converts registration rows into RegistrationActivity objects by walking each row with a
        /// running index instead of named constants, so the reads must stay in exactly the order of
        /// the registration SELECT lists in GetUnsentActivities and GetAllActivities: al.Id at
        /// position 0, then the ActivityLog columns, then the RegistrationActivityLog columns
        /// ending with WindowsExperienceIndex at position 32.
        /// </summary>
        private void GetRegistrationActivities(string command, List<ActivityBase> activities)
        {
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            int inc = -1;

            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];

                // Reset to -1 for each row so the first inc = inc + 1 reads position 0.
                inc = -1;
                
                RegistrationActivity activity = new RegistrationActivity();
                activity.Id = (long)row[inc = inc + 1];
                activity.SetStartDateTime(((DateTime)row[inc = inc + 1]).ToLocalTime());
                activity.SetEndDateTime(((DateTime)row[inc = inc + 1]).ToLocalTime());
                // The assignment inside the indexer advances inc and tests that position; the body
                // then reads row[inc] again without advancing, so a NULL result code still
                // consumes its position.
                if (row[inc = inc + 1] != null)
                {
                    activity.SetResultCode((int)row[inc]);
                }
                activity.SetErrorDetails((string)row[inc = inc + 1]);
                activity.SetErrorMessage((string)row[inc = inc + 1]);
                if (row[inc = inc + 1] != null)
                {
                    activity.SetError(GetDeserializedError((string)row[inc]));
                }
                activity.ClientAssemblyVersion = (string)row[inc = inc + 1];
                activity.ClientFileVersion = (string)row[inc = inc + 1];
                if (row[inc = inc + 1] != null)
                {
                    activity.AutomaticUpdateSetting = (Configuration.AutomaticUpdateSetting)Enum.Parse(
                        typeof(Configuration.AutomaticUpdateSetting), (string)row[inc], true);
                }
                // Both schedule positions are taken before the test because each is read twice;
                // days of week is position 10 and time of day 11, the order of the SELECT list.
                int daysOfWeekIndex = inc = inc + 1;
                int timeOfDayIndex = inc = inc + 1;
                if (row[timeOfDayIndex] != null
                    && row[daysOfWeekIndex] != null)
                {
                    DateTime timeOfDay = DateTime.ParseExact(
                        (string)row[timeOfDayIndex], 
                        TIME_OF_DAY_FORMAT,
                        new CultureInfo("en-US"));

                    Configuration.DaysOfWeek daysOfWeek =
                        (Configuration.DaysOfWeek)Enum.Parse(
                        typeof(Configuration.DaysOfWeek),
                        (string)row[daysOfWeekIndex], true);

                    activity.AutoInstallSchedule = new Configuration.InstallSchedule(
                        timeOfDay, daysOfWeek);
                }
                activity.OSVersion = (string)row[inc = inc + 1];
                activity.OSServicePack = (string)row[inc = inc + 1];
                activity.ApplicationId = (string)row[inc = inc + 1];
                // Registration queries select al.DeliveryTargetParentName at position 15, between
                // ApplicationId and DeliveryTargetName.
                activity.DeliveryTargetParentName = (string)row[inc = inc + 1];
                activity.DeliveryTargetName = (string)row[inc = inc + 1];
                activity.DeliveryTargetDomain = (string)row[inc = inc + 1];
                activity.DeliveryTargetVersion = (string)row[inc = inc + 1];
                activity.SharedDownloadsClient = (bool)row[inc = inc + 1];
                activity.SharedDownloadsServer = (bool)row[inc = inc + 1];
                activity.SharedDownloadsFeatureEnabled = (bool)row[inc = inc + 1];
                activity.IsMetricsSender = (bool?)row[inc = inc + 1]; 
                activity.OSEdition = (string)row[inc = inc + 1];
                activity.OSArchitecture = (string)row[inc = inc + 1];
                activity.Locale = (string)row[inc = inc + 1];
                activity.ProcessorType = (string)row[inc = inc + 1];
                // ProcessorCount is unboxed as int while the memory, disk and network figures are
                // unboxed as long, so the store must return exactly those types for these columns.
                activity.ProcessorCount = (int)row[inc = inc + 1];
                activity.PhysicalRamInMB = (long)row[inc = inc + 1];
                activity.DiskSpaceInGB = (long)row[inc = inc + 1];
                activity.NetworkSpeedInBytesPerSecond = (long)row[inc = inc + 1];
                activity.ScreenResolution = (string)row[inc = inc + 1];
                if (row[inc = inc + 1] != null)
                {
                    // Convert.ToSingle accepts whatever numeric type the store returns here, where
                    // a direct (float) unbox would need an exact float.
                    activity.WindowsExperienceIndex = Convert.ToSingle(row[inc]);
                }
                
                activities.Add(activity);
            }
        }

        /// <summary>
        /// Converts update-check rows, which have no package XML, detail table or parent name, into
        /// CheckForUpdatesActivity objects; positions follow the check-for-updates SELECT lists,
        /// which start with al.StartDateTime and put al.Id at position 14.
        /// </summary>
        private void GetCheckForUpdatesActivities(string command, List<ActivityBase> activities)
        {
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            //-- Indexes
            const int INDEX_START_DATE_TIME             = 0;
            const int INDEX_END_DATE_TIME               = 1;
            const int INDEX_RESULT_CODE                 = 2;
            const int INDEX_ERROR_MESSAGE               = 3;
            const int INDEX_ERROR_DETAILS               = 4;
            const int INDEX_SERIALIZED_ERROR            = 5;
            const int INDEX_CLIENT_ASSEMBLY_VERSION     = 6;
            const int INDEX_CLIENT_FILE_VERSION         = 7;
            const int INDEX_AUTOMATIC_UPDATE_SETTING    = 8;
            const int INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK   = 9;
            const int INDEX_INSTALL_SCHEDULE_TIME_OF_DAY    = 10;
            const int INDEX_OS_VERSION                  = 11;
            const int INDEX_OS_SERVICE_PACK             = 12;
            const int INDEX_USER_SOLICITED              = 13;
            const int INDEX_ACTIVITY_LOG_ID             = 14;
            const int INDEX_APPLICATION_ID              = 15;
            const int INDEX_DP_DELIVERY_TARGET_NAME     = 16;
            const int INDEX_DP_DELIVERY_TARGET_DOMAIN   = 17;
            const int INDEX_DP_DELIVERY_TARGET_VERSION  = 18;
            const int INDEX_SHARED_DOWNLOADS_CLIENT     = 19;
            const int INDEX_SHARED_DOWNLOADS_SERVER     = 20;
            const int INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED     = 21;
            const int INDEX_IS_METRICS_SENDER           = 22;
            //-- End

            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];
                
                CheckForUpdatesActivity activity = new CheckForUpdatesActivity();
                activity.SetEndDateTime(((DateTime)row[INDEX_END_DATE_TIME]).ToLocalTime());
                if (row[INDEX_SERIALIZED_ERROR] != null)
                {
                    activity.SetError(GetDeserializedError((string)row[INDEX_SERIALIZED_ERROR]));
                }
                activity.SetErrorDetails((string)row[INDEX_ERROR_DETAILS]);
                activity.SetErrorMessage((string)row[INDEX_ERROR_MESSAGE]);
                if (row[INDEX_RESULT_CODE] != null)
                {
                    activity.SetResultCode((int)row[INDEX_RESULT_CODE]);
                }
                activity.SetStartDateTime(((DateTime)row[INDEX_START_DATE_TIME]).ToLocalTime());
                activity.ClientAssemblyVersion = (string)row[INDEX_CLIENT_ASSEMBLY_VERSION];
                activity.ClientFileVersion = (string)row[INDEX_CLIENT_FILE_VERSION];
                if (row[INDEX_AUTOMATIC_UPDATE_SETTING] != null)
                {
                    activity.AutomaticUpdateSetting = (Configuration.AutomaticUpdateSetting)Enum.Parse(
                        typeof(Configuration.AutomaticUpdateSetting), 
                        (string)row[INDEX_AUTOMATIC_UPDATE_SETTING], true);
                }
                if (row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY] != null
                    && row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK] != null)
                {
                    DateTime timeOfDay = DateTime.ParseExact(
                        (string)row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY], 
                        TIME_OF_DAY_FORMAT,
                        new CultureInfo("en-US"));

                    // This parse omits the ignore-case flag used by the other readers, so the
                    // stored days text must match enum names in case, as text from
                    // DaysOfWeek.ToString() does.
                    Configuration.DaysOfWeek daysOfWeek =
                        (Configuration.DaysOfWeek)Enum.Parse(
                        typeof(Configuration.DaysOfWeek),
                        (string)row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK]);

                    activity.AutoInstallSchedule = new Configuration.InstallSchedule(
                        timeOfDay, daysOfWeek);
                }
                activity.OSVersion = (string)row[INDEX_OS_VERSION];
                activity.OSServicePack = (string)row[INDEX_OS_SERVICE_PACK];
                activity.UserSolicited = (bool)row[INDEX_USER_SOLICITED];
                activity.Id = (long)row[INDEX_ACTIVITY_LOG_ID];
                activity.ApplicationId = (string)row[INDEX_APPLICATION_ID];
                activity.DeliveryTargetName = (string)row[INDEX_DP_DELIVERY_TARGET_NAME];
                activity.DeliveryTargetDomain = (string)row[INDEX_DP_DELIVERY_TARGET_DOMAIN];
                activity.DeliveryTargetVersion = (string)row[INDEX_DP_DELIVERY_TARGET_VERSION];
                activity.SharedDownloadsClient = (bool)row[INDEX_SHARED_DOWNLOADS_CLIENT];
                activity.SharedDownloadsServer = (bool)row[INDEX_SHARED_DOWNLOADS_SERVER];
                activity.SharedDownloadsFeatureEnabled = (bool)row[INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED];
                activity.IsMetricsSender = (bool?)row[INDEX_IS_METRICS_SENDER];

                activities.Add(activity);
            }
        }

        /// <summary>
        /// Converts system-event rows into SystemActivity objects; their SELECT lists start with
        /// al.Id and have no UserSolicited column, so ApplicationId at position 14 directly follows
        /// OSServicePack.
        /// </summary>
        private void GetSystemActivities(string command, List<ActivityBase> activities)
        {
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            //-- Indexes
            const int INDEX_ID                          = 0;
            const int INDEX_START_DATE_TIME             = 1;
            const int INDEX_END_DATE_TIME               = 2;
            const int INDEX_RESULT_CODE                 = 3;
            const int INDEX_ERROR_MESSAGE               = 4;
            const int INDEX_ERROR_DETAILS               = 5;
            const int INDEX_SERIALIZED_ERROR            = 6;
            const int INDEX_CLIENT_ASSEMBLY_VERSION     = 7;
            const int INDEX_CLIENT_FILE_VERSION         = 8;
            const int INDEX_AUTOMATIC_UPDATE_SETTING    = 9;
            const int INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK   = 10;
            const int INDEX_INSTALL_SCHEDULE_TIME_OF_DAY    = 11;
            const int INDEX_OS_VERSION                  = 12;
            const int INDEX_OS_SERVICE_PACK             = 13;
            const int INDEX_APPLICATION_ID              = 14;
            const int INDEX_DP_DELIVERY_TARGET_NAME     = 15;
            const int INDEX_DP_DELIVERY_TARGET_DOMAIN   = 16;
            const int INDEX_DP_DELIVERY_TARGET_VERSION  = 17;
            const int INDEX_SHARED_DOWNLOADS_CLIENT     = 18;
            const int INDEX_SHARED_DOWNLOADS_SERVER     = 19;
            const int INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED     = 20;
            const int INDEX_IS_METRICS_SENDER           = 21;
            //-- End

            for (int i = 0; i < rows.Count; i++)
            {
                object[] row = rows[i];
                
                SystemActivity activity = new SystemActivity();
                activity.SetEndDateTime(((DateTime)row[INDEX_END_DATE_TIME]).ToLocalTime());
                if (row[INDEX_SERIALIZED_ERROR] != null)
                {
                    activity.SetError(GetDeserializedError((string)row[INDEX_SERIALIZED_ERROR]));
                }
                activity.SetErrorDetails((string)row[INDEX_ERROR_DETAILS]);
                activity.SetErrorMessage((string)row[INDEX_ERROR_MESSAGE]);
                if (row[INDEX_RESULT_CODE] != null)
                {
                    activity.SetResultCode((int)row[INDEX_RESULT_CODE]);
                }
                activity.SetStartDateTime(((DateTime)row[INDEX_START_DATE_TIME]).ToLocalTime());
                activity.ClientAssemblyVersion = (string)row[INDEX_CLIENT_ASSEMBLY_VERSION];
                activity.ClientFileVersion = (string)row[INDEX_CLIENT_FILE_VERSION];
                if (row[INDEX_AUTOMATIC_UPDATE_SETTING] != null)
                {
                    activity.AutomaticUpdateSetting = (Configuration.AutomaticUpdateSetting)Enum.Parse(
                        typeof(Configuration.AutomaticUpdateSetting),
                        (string)row[INDEX_AUTOMATIC_UPDATE_SETTING], true);
                }
                if (row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY] != null
                    && row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK] != null)
                {
                    DateTime timeOfDay = DateTime.ParseExact(
                        (string)row[INDEX_INSTALL_SCHEDULE_TIME_OF_DAY],
                        TIME_OF_DAY_FORMAT,
                        new CultureInfo("en-US"));

                    Configuration.DaysOfWeek daysOfWeek =
                        (Configuration.DaysOfWeek)Enum.Parse(
                        typeof(Configuration.DaysOfWeek),
                        (string)row[INDEX_INSTALL_SCHEDULE_DAYS_OF_WEEK], true);

                    activity.AutoInstallSchedule = new Configuration.InstallSchedule(
                        timeOfDay, daysOfWeek);
                }
                activity.OSVersion = (string)row[INDEX_OS_VERSION];
                activity.OSServicePack = (string)row[INDEX_OS_SERVICE_PACK];
                activity.Id = (long)row[INDEX_ID];
                activity.ApplicationId = (string)row[INDEX_APPLICATION_ID];
                activity.DeliveryTargetName = (string)row[INDEX_DP_DELIVERY_TARGET_NAME];
                activity.DeliveryTargetDomain = (string)row[INDEX_DP_DELIVERY_TARGET_DOMAIN];
                activity.DeliveryTargetVersion = (string)row[INDEX_DP_DELIVERY_TARGET_VERSION];
                activity.SharedDownloadsClient = (bool)row[INDEX_SHARED_DOWNLOADS_CLIENT];
                activity.SharedDownloadsServer = (bool)row[INDEX_SHARED_DOWNLOADS_SERVER];
                activity.SharedDownloadsFeatureEnabled = (bool)row[INDEX_SHARED_DOWNLOADS_FEATURE_ENABLED];
                activity.IsMetricsSender = (bool?)row[INDEX_IS_METRICS_SENDER];

                activities.Add(activity);
            }
        }

        /// <summary>
        /// Returns logged activities of all kinds, optionally limited to some delivery targets, a
        /// time range and a total count, querying installs, downloads, registrations, update checks
        /// and system events in that order into one list. Each query's LIMIT is what remains of the
        /// total, and the method returns as soon as the list is full, so earlier kinds take
        /// precedence. Any exception stops collection and the activities gathered so far are
        /// returned after logging.
        /// </summary>
        internal List<ActivityBase> GetAllActivities(DeliveryTarget[] deliveryTargets,
            DateTime? startDateTime, DateTime? endDateTime, int? limit)
        {
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }
            
            // null means no limit; 0 or a negative value throws.
            if (limit.HasValue && limit.Value < 1)
            {
                throw new ArgumentOutOfRangeException("limit", "Limit cannot be < 1.");
            }

            List<ActivityBase> activities = new List<ActivityBase>();
            
            try
            {
                string command =
                    "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, ial.ActivityLogId, ial.RequiredRestartType, "
                    + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                    + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, "
                    + "   ial.FallbackMode, ial.FallbackTrigger, al.IsMetricsSender, al.DeliveryTargetParentName "

                    + " FROM DeliveryPackage dp, ActivityLog al, InstallActivityLog ial "

                    + " WHERE dp.Id = ial.DeliveryPackageId"
                        + GetDeliveryTargetANDCriteria(deliveryTargets)
                    + "   AND al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Install.ToString())
                    + "   AND al.Id = ial.ActivityLogId";
                
                // The time range is appended before LIMIT, since LIMIT must end the statement;
                // both helpers only add text to the end of command.
                command = AppendDateTimeRange(command, startDateTime, endDateTime);

                command = AppendLimit(command, limit, 0);

                GetInstallActivities(command, activities);

                // A full list skips the remaining kinds: with limit 10 and ten installs found, no
                // download query runs.
                if (limit.HasValue && activities.Count >= limit.Value)
                {
                    return activities;
                }

                command =
                    "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, dal.ActivityLogId, dal.BytesTransferred, "
                    + "   dal.FailedFileUrl, dal.FailedFileLocalName, al.ApplicationId, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender, al.DeliveryTargetParentName "

                    + " FROM DeliveryPackage dp, ActivityLog al, DownloadActivityLog dal "

                    + " WHERE dp.Id = dal.DeliveryPackageId"
                        + GetDeliveryTargetANDCriteria(deliveryTargets)
                    + "   AND al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Download.ToString())
                    + "   AND al.Id = dal.ActivityLogId";

                command = AppendDateTimeRange(command, startDateTime, endDateTime);

                // Asks only for the remainder: with limit 10 and 4 installs found, the download
                // query gets LIMIT 6.
                command = AppendLimit(command, limit, activities.Count);

                GetDownloadUpdateActivities(command, activities); 
                
                if (limit.HasValue && activities.Count >= limit.Value)
                {
                    return activities;
                }

                // The registration query gets no delivery-target condition, so registrations of
                // every target are included even when deliveryTargets is given.
                command =
                    "SELECT al.Id, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, "
                    + "   al.ApplicationId, al.DeliveryTargetParentName, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender, "
                    + "   ral.OSEdition, ral.OSArchitecture, ral.Locale, ral.ProcessorType, "
                    + "   ral.ProcessorCount, ral.PhysicalRamInMB, ral.DiskSpaceInGB, ral.NetworkSpeedInBytesPerSecond, "
                    + "   ral.ScreenResolution, ral.WindowsExperienceIndex "

                    + " FROM ActivityLog al, RegistrationActivityLog ral "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.Registration.ToString())
                    + "   AND al.Id = ral.ActivityLogId";
                
                command = AppendDateTimeRange(command, startDateTime, endDateTime);

                command = AppendLimit(command, limit, activities.Count);

                GetRegistrationActivities(command, activities);

                if (limit.HasValue && activities.Count >= limit.Value)
                {
                    return activities;
                }

                command =
                    "SELECT al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, al.UserSolicited, al.Id, al.ApplicationId, al.DeliveryTargetName, "
                    + "   al.DeliveryTargetDomain, al.DeliveryTargetVersion, al.SharedDownloadsClient, al.SharedDownloadsServer, "
                    + "   al.SharedDownloadsFeatureEnabled, al.IsMetricsSender "

                    + " FROM ActivityLog al "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.CheckForUpdates.ToString());

                command = AppendDateTimeRange(command, startDateTime, endDateTime);

                // Update checks carry no package, so the target filter goes through
                // al.ApplicationId instead of GetDeliveryTargetANDCriteria; it is appended after
                // the time range and before LIMIT.
                command = GetDeliveryTargetANDCriteriaForNonPackageSpecificQuery(deliveryTargets, command);

                command = AppendLimit(command, limit, activities.Count);

                GetCheckForUpdatesActivities(command, activities);

                if (limit.HasValue && activities.Count >= limit.Value)
                {
                    return activities;
                }

                command =
                    "SELECT al.Id, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                    + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                    + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                    + "   al.OSVersion, al.OSServicePack, "
                    + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                    + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, al.IsMetricsSender "

                    + " FROM ActivityLog al "

                    + " WHERE al.ActivityType = "
                        + SqlFormatter.FormatString(ActivityType.System.ToString());

                command = AppendDateTimeRange(command, startDateTime, endDateTime);

                command = GetDeliveryTargetANDCriteriaForNonPackageSpecificQuery(deliveryTargets, command);
                
                command = AppendLimit(command, limit, activities.Count);

                GetSystemActivities(command, activities); 
            }
            catch (Exception e)
            {
                // Collection stops at the first failure; the catch logs it and the partial list is
                // returned.
                sLogger.Error("Failed to get all activities.", e);
            }

            return activities;
        }

        /// <summary>
        /// Same as the four-argument form without a target filter.
        /// </summary>
        internal List<ActivityBase> GetAllActivities(DateTime? startDateTime, DateTime? endDateTime, int? limit)
        {
            return GetAllActivities(null, startDateTime, endDateTime, limit);
        }

        /// <summary>
        /// Appends LIMIT with the part of limit not yet used: limit 10 and currentCount 7 give "
        /// LIMIT 3". A null limit leaves the command unchanged. GetAllActivities returns before
        /// calling this once currentCount reaches limit, so the appended value is at least 1.
        /// </summary>
        private static string AppendLimit(string command, int? limit, int currentCount)
        {
            if (limit != null)
            {
                command += "  LIMIT " + (limit.Value - currentCount);
            }

            return command;
        }

        /// <summary>
        /// Adds the requested bounds with AND: a start bound keeps activities that started at or
        /// after it, an end bound keeps those that ended at or before it, and with both an activity
        /// must lie wholly inside the range. With neither, the command is returned as is. The text
        /// assumes an existing WHERE and the al alias.
        /// </summary>
        private static string AppendDateTimeRange(
            string command, DateTime? startDateTime, DateTime? endDateTime)
        {
            if (startDateTime != null && endDateTime != null)
            {
                command += "    AND (al.StartDateTime >= "
                            + SqlFormatter.FormatDateTime(startDateTime.Value)
                            + "    AND al.EndDateTime <= "
                            + SqlFormatter.FormatDateTime(endDateTime.Value) + ")";
            }
            else if (startDateTime != null)
            {
                command += "    AND al.StartDateTime >= "
                        + SqlFormatter.FormatDateTime(startDateTime.Value);
            }
            else if (endDateTime != null)
            {
                command += "    AND al.EndDateTime <= "
                        + SqlFormatter.FormatDateTime(endDateTime.Value);
            }

            return command;
        }

        /// <summary>
        /// Acknowledges install activities of every target.
        /// </summary>
        internal void AcknowledgeUnacknowledgedInstallActivities()
        {
            AcknowledgeUnacknowledgedInstallActivities(null);
        }

        /// <summary>
        /// Sets AcknowledgedByUser to 1 on InstallActivityLog rows, all of them when
        /// deliveryTargets is null or only those whose package belongs to one of the targets, so
        /// GetUnacknowledgedInstallActivities stops returning them.
        /// </summary>
        internal void AcknowledgeUnacknowledgedInstallActivities(DeliveryTarget[] deliveryTargets)
        {
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }

            string command = "Update InstallActivityLog SET AcknowledgedByUser = 1";
            command += GetDeliveryPackageIdWHEREClause(deliveryTargets);
            command += ";";

            mPersistenceHelper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Builds a WHERE clause selecting rows whose DeliveryPackageId belongs to a package of one
        /// of the targets, each target matched on domain, parent name, name and version; null
        /// targets give an empty string, so the UPDATE it is appended to affects the whole table.
        /// Used by AcknowledgeUnacknowledgedInstallActivities and UnhideAllUpdates on tables that
        /// have a DeliveryPackageId column.
        /// </summary>
        private static string GetDeliveryPackageIdWHEREClause(DeliveryTarget[] deliveryTargets)
        {
            StringBuilder command = new StringBuilder("");

            if (deliveryTargets != null)
            {
                command.Append(" WHERE DeliveryPackageId IN ");
                command.Append("      (SELECT Id FROM DeliveryPackage WHERE DeliveryTargetId IN ");
                command.Append("(SELECT Id FROM DeliveryTarget");
                command.Append("   WHERE (");

                for (int i = 0; i < deliveryTargets.Length; i++)
                {

                    command.Append("  ( Domain = " + SqlFormatter.FormatString(deliveryTargets[i].Domain));
                    command.Append("    AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryTargets[i].ParentName));
                    command.Append("    AND Name = " + SqlFormatter.FormatString(deliveryTargets[i].Name));
                    command.Append("    AND Version = " + SqlFormatter.FormatString(deliveryTargets[i].Version));

                    command.Append("    )");

                    if (i != deliveryTargets.Length - 1)
                    {
                        command.Append("    OR");
                    }
                }

                // Closes the OR group, the DeliveryTarget subquery and the DeliveryPackage
                // subquery.
                command.Append(")))");
            }

            return command.ToString();
        }

        /// <summary>
        /// Returns unacknowledged install activities of every target.
        /// </summary>
        internal List<ActivityBase> GetUnacknowledgedInstallActivities()
        {
            return GetUnacknowledgedInstallActivities(null);
        }

        /// <summary>
        /// Returns install activities whose AcknowledgedByUser is still 0, optionally for some
        /// targets; AcknowledgeUnacknowledgedInstallActivities removes them from this result. The
        /// empty-array check throws to the caller, while query and row conversion failures are
        /// logged and yield the partial list.
        /// </summary>
        internal List<ActivityBase> GetUnacknowledgedInstallActivities(DeliveryTarget[] deliveryTargets)
        {
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }

            // The SELECT list follows the 28 positions of GetInstallActivities; the target
            // condition goes through the package's dp.DeliveryTargetId.
            string command =
                "SELECT dp.Xml, al.StartDateTime, al.EndDateTime, al.ResultCode, al.ErrorMessage, "
                + "   al.ErrorDetails, al.SerializedError, al.ClientAssemblyVersion, al.ClientFileVersion, "
                + "   al.AutomaticUpdateSetting, al.InstallScheduleDaysOfWeek, al.InstallScheduleTimeOfDay, "
                + "   al.OSVersion, al.OSServicePack, al.UserSolicited, ial.ActivityLogId, ial.RequiredRestartType, "
                + "   al.ApplicationId, al.DeliveryTargetName, al.DeliveryTargetDomain, al.DeliveryTargetVersion, "
                + "   al.SharedDownloadsClient, al.SharedDownloadsServer, al.SharedDownloadsFeatureEnabled, "
                + "   ial.FallbackMode, ial.FallbackTrigger, al.IsMetricsSender, al.DeliveryTargetParentName "

                + " FROM DeliveryPackage dp, ActivityLog al, InstallActivityLog ial "

                + " WHERE dp.Id = ial.DeliveryPackageId"
                    + GetDeliveryTargetANDCriteria(deliveryTargets)
                + "   AND al.ActivityType = "
                    + SqlFormatter.FormatString(ActivityType.Install.ToString())
                + "   AND al.Id = ial.ActivityLogId"
                + "   AND ial.AcknowledgedByUser = 0;";

            List<ActivityBase> activities = new List<ActivityBase>();

            try
            {
                GetInstallActivities(command, activities);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to get unacknowledged install activity.", e);
            }

            return activities;
        }

        /// <summary>
        /// Records that a download job with the given id runs for the package: an existing
        /// DownloadJob row for the package gets the new job id, a fresh start time and a cleared
        /// FinishDateTime, and only when none exists is a row inserted. Clearing FinishDateTime
        /// makes IsDownloadJobStarted and GetDownloadJobsInProgress report the job as running until
        /// FinishDownloadJob or FinishDownloadJobForPackage sets it. jobId must be non-null and
        /// non-empty.
        /// </summary>
        internal void StartDownloadJob(DeliveryPackage deliveryPackage, string jobId)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");
            ParamValidator.CheckIsNotNullOrEmptyString(jobId, "jobId");

            string command =
                "UPDATE DownloadJob "
                + " SET JobId = " + SqlFormatter.FormatString(jobId) + ","
                + "    StartDateTime = CURRENT_TIMESTAMP,"
                + "    FinishDateTime = NULL "

                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ");";

            // Zero rows changed means the package has no DownloadJob row yet, so one is added; the
            // insert leaves FinishDateTime out of its column list.
            if (mPersistenceHelper.ExecuteNonQuery(command) == 0)
            {
                // Need to do this in case the client local time and either server/machine local time
                // are not synchronized
                command =
                    "INSERT INTO DownloadJob(DeliveryPackageId, JobId, StartDateTime) VALUES("
                    + " (SELECT Id FROM DeliveryPackage "
                    + "   WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + "),"
                    + SqlFormatter.FormatString(jobId) + ",CURRENT_TIMESTAMP);";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Returns true and the job id when the package has a DownloadJob row whose FinishDateTime
        /// is NULL; otherwise jobId is null and the result false.
        /// </summary>
        internal bool IsDownloadJobStarted(DeliveryPackage deliveryPackage, out string jobId)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

            string command =
                "SELECT JobId FROM DownloadJob "
                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ")"
                + "    AND FinishDateTime IS NULL;";

            // The scalar is cast straight to string, so a missing row comes through as a null
            // jobId.
            jobId = (string)mPersistenceHelper.ExecuteNonTransactedScalar(command);

            return jobId != null;
        }

        /// <summary>
        /// Lists the job ids of all unfinished download jobs, optionally only those whose package
        /// belongs to one of the targets; an empty array throws and null means all targets. Each
        /// result row holds one JobId at position 0.
        /// </summary>
        internal string[] GetDownloadJobsInProgress(DeliveryTarget[] deliveryTargets)
        {
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }

            StringBuilder command = new StringBuilder();
            command.Append(
                "SELECT JobId FROM DownloadJob WHERE FinishDateTime IS NULL");

            if (deliveryTargets != null)
            {
                command.Append(" AND DeliveryPackageId IN ");
                command.Append("      (SELECT Id FROM DeliveryPackage WHERE DeliveryTargetId IN ");
                command.Append("(SELECT Id FROM DeliveryTarget");
                command.Append("    WHERE (");

                for (int i = 0; i < deliveryTargets.Length; i++)
                {
                    command.Append("  (Domain = " + SqlFormatter.FormatString(deliveryTargets[i].Domain));
                    command.Append("    AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryTargets[i].ParentName));
                    command.Append("    AND Name = " + SqlFormatter.FormatString(deliveryTargets[i].Name));
                    command.Append("    AND Version = " + SqlFormatter.FormatString(deliveryTargets[i].Version));

                    command.Append("    )");

                    if (i != deliveryTargets.Length - 1)
                    {
                        command.Append("    OR");
                    }
                }

                // The single parenthesis closes the OR group, and the two that follow close the
                // DeliveryTarget and DeliveryPackage subqueries.
                command.Append(")");
                command.Append("))");
            }

            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command.ToString());

            string[] ids = new string[rows.Count];

            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = (string)rows[i][0];
            }

            return ids;
        }

        internal string[] GetDownloadJobsInProgress()
        {
            return GetDownloadJobsInProgress(null);
        }

        /// <summary>
        /// Loads the download job with the given id together with its package, converted through
        /// DataConverter with applicationId, and returns the times in local time with a null
        /// FinishDateTime for a running job.
        /// </summary>
        internal DownloadJob GetDownloadJobById(string jobId, string applicationId)
        {
            string command =
                "SELECT dp.Xml, dj.StartDateTime, dj.FinishDateTime, dj.JobId "

                + " FROM DeliveryPackage dp, DownloadJob dj "

                + " WHERE dp.Id = dj.DeliveryPackageId"
                + "    AND dj.JobId = " + SqlFormatter.FormatString(jobId);

            // Only the first returned row is used; an unknown jobId returns no rows, and rows[0]
            // then throws ArgumentOutOfRangeException from the list indexer to the caller.
            List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(command);

            //-- Indexes
            const int INDEX_XML = 0;
            const int INDEX_START_DATE_TIME = 1;
            const int INDEX_FINISH_DATE_TIME = 2;
            const int INDEX_JOB_ID = 3;
            //-- End

            object[] row = rows[0];

            DownloadJob downloadJob = new DownloadJob();
            DeliveryPackageData dpdata =
                (DeliveryPackageData)XmlSerializer.FromXml(
                        new DeliveryPackageData(), (string)row[INDEX_XML]);
            // applicationId is used only for this conversion; the job row itself holds no
            // application.
            downloadJob.DeliveryPackage = DataConverter.Convert(dpdata, applicationId);
            downloadJob.StartDateTime = ((DateTime)row[INDEX_START_DATE_TIME]).ToLocalTime();
            if (row[INDEX_FINISH_DATE_TIME] != null)
            {
                downloadJob.FinishDateTime = ((DateTime)row[INDEX_FINISH_DATE_TIME]).ToLocalTime();
            }
            else
            {
                downloadJob.FinishDateTime = null;
            }
            downloadJob.JobId = (string)row[INDEX_JOB_ID];

            return downloadJob;
        }

        /// <summary>
        /// Sets the finish time on the package's unfinished DownloadJob row and returns true only
        /// when exactly one row changed; an already finished job or a package without a job returns
        /// false and leaves any stored finish time as it was.
        /// </summary>
        internal bool FinishDownloadJobForPackage(DeliveryPackage deliveryPackage, DateTime finishDateTime)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

            string command =
                "UPDATE DownloadJob "
                + "SET FinishDateTime = " + SqlFormatter.FormatDateTime(finishDateTime) + " "

                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ")"
                + "    AND FinishDateTime IS NULL;";

            return mPersistenceHelper.ExecuteNonQuery(command) == 1;
        }

        /// <summary>
        /// Same as FinishDownloadJobForPackage but finds the row by job id; a second call for the
        /// same job returns false because FinishDateTime is no longer NULL.
        /// </summary>
        internal bool FinishDownloadJob(string jobId, DateTime finishDateTime)
        {
            ParamValidator.CheckIsNotNull(jobId, "jobId");

            string command =
                "UPDATE DownloadJob "
                + "SET FinishDateTime = " + SqlFormatter.FormatDateTime(finishDateTime) + " "

                + " WHERE JobId = " + SqlFormatter.FormatString(jobId) + "    AND FinishDateTime IS NULL;";

            return mPersistenceHelper.ExecuteNonQuery(command) == 1;
        }

        /// <summary>
        /// Stores the declined flag on the package's DeliveryPackage row; when the UniqueId matches
        /// no row, or more than one, it throws ArgumentNullException naming the package.
        /// </summary>
        internal void SetEndUserLicenseAgreementDeclined(DeliveryPackage deliveryPackage, bool declined)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

            string command =
                "UPDATE DeliveryPackage " +
                " SET EndUserLicenseAgreementDeclined = " + SqlFormatter.FormatBoolean(declined) + " " +
                " WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ";";

            int rows = mPersistenceHelper.ExecuteNonQuery(command);

            if (rows != 1)
            {
                throw new ArgumentNullException("deliveryPackage", "Failed to find " + deliveryPackage.InternalName);
            }
        }

        internal bool IsEndUserLicenseAgreementDeclined(DeliveryPackage deliveryPackage)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

            string command =
                "SELECT EndUserLicenseAgreementDeclined FROM DeliveryPackage " +
                " WHERE UniqueId = " + SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ";";

            object scalar = mPersistenceHelper.ExecuteNonTransactedScalar(command);

            // A missing row or a NULL flag both read as not declined.
            return scalar != null && (bool)scalar;
        }

        /// <summary>
        /// Hides the update from GetUpdates by setting Hidden = 1 on its UpdatePackageUsage row, or
        /// by inserting such a row when none exists yet.
        /// </summary>
        internal void HideUpdate(UpdatePackage updatePackage)
        {
            ParamValidator.CheckIsNotNull(updatePackage, "updatePackage");

            string command =
                "UPDATE UpdatePackageUsage "
                + " SET Hidden = 1"

                + " WHERE DeliveryPackageId IN "
                + "   (SELECT Id FROM DeliveryPackage "
                + "     WHERE UniqueId = " + SqlFormatter.FormatString(updatePackage.GetUniqueId()) + ");";

            // Zero rows changed means the package has never had a usage row, so one is inserted
            // with Hidden already set.
            if (mPersistenceHelper.ExecuteNonQuery(command) == 0)
            {
                command =
                    "INSERT INTO UpdatePackageUsage(DeliveryPackageId, Hidden) VALUES("
                    + " (SELECT Id FROM DeliveryPackage "
                    + "   WHERE UniqueId = " + SqlFormatter.FormatString(updatePackage.GetUniqueId()) + "), 1);";

                mPersistenceHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Sets Hidden to false on the usage rows of every package, or only of the packages of the
        /// given targets, so GetUpdates returns them again; the rows themselves stay in place.
        /// </summary>
        internal void UnhideAllUpdates(DeliveryTarget[] deliveryTargets)
        {
            if (deliveryTargets != null && deliveryTargets.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "deliveryTargets", "DeliveryTargets array can't be empty");
            }

            string command =
                "UPDATE UpdatePackageUsage "
                + "SET Hidden = " + SqlFormatter.FormatBoolean(false);
            command += GetDeliveryPackageIdWHEREClause(deliveryTargets);
            command += ";";
            
            mPersistenceHelper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Unhides updates of every target.
        /// </summary>
        internal void UnhideAllUpdates()
        {
            UnhideAllUpdates(null);
        }

        /// <summary>
        /// Decides read state for one user-level package from its joined rows: true if any row
        /// belongs to userUniqueId and has Read true. Rows with a null user id or a null Read, from
        /// packages with no usage row, are passed over, so such a package counts as unread.
        /// Positions 2 and 3 must match the SELECT list in GetNotifications.
        /// </summary>
        private static bool IsNotificationReadByUser(
            List<object[]> rows, string userUniqueId)
        {
            // Constants
            const int INDEX_NPU_USER_UNIQUE_ID      = 2;
            const int INDEX_NPU_READ                = 3;

            foreach (object[] row in rows)
            {
                // The null test comes before the cast and Equals, so a left-join row with no usage
                // data is skipped rather than throwing.
                if (row[INDEX_NPU_USER_UNIQUE_ID] != null
                    && ((string)row[INDEX_NPU_USER_UNIQUE_ID]).Equals(userUniqueId)
                    && row[INDEX_NPU_READ] != null
                    && (bool)row[INDEX_NPU_READ])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Account name of the current Windows identity, stored as UserName.
        /// </summary>
        private static string GetCurrentUserName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// Returns the same account name as GetCurrentUserName, so the UserName and UserFullName
        /// columns receive identical text.
        /// </summary>
        private static string GetCurrentUserFullName()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// Identifier that ties usage rows to a user: the value from SetMockCurrentUserUniqueId
        /// when one is set, otherwise derived from the current identity.
        /// </summary>
        private string GetCurrentUserUniqueId()
        {
            if (mMockCurrentUserUniqueId == null)
            {
                // Mono has no Windows security identifiers; a Unix user maps to S-1-22-1-<uid>.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    return "S-1-22-1-" + WindowsIdentity.GetCurrent().Token;
                }
                // Elsewhere, the security identifier of the current Windows user in its standard
                // string form.
                return WindowsIdentity.GetCurrent().User.ToString();
            }
            else
            {
                return mMockCurrentUserUniqueId;
            }
        }

        /// <summary>
        /// Replaces the identity used by every per-user query and write until called again; passing
        /// null returns to the real identity.
        /// </summary>
        internal void SetMockCurrentUserUniqueId(string uniqueId)
        {
            mMockCurrentUserUniqueId = uniqueId;
        }

        // Will not parse ISO 8601 dates with fractions of a second
        private static DateTime? ConvertToDateTime(string value)
        {
            // A missing date string means an open bound; callers treat null as no restriction.
            if (value == null)
            {
                return null;
            }

            // Parses with ISO_8601_DATE_TIME_FORMAT, which requires seconds and a colon-separated
            // offset such as +01:00; a string with fractions of seconds or a trailing Z throws
            // FormatException, which the GetNotifications loop logs before skipping the row.
            // Because the text includes an offset, the result is converted to local time.
            return DateTime.ParseExact(value, ISO_8601_DATE_TIME_FORMAT, null);
        }

        /// <summary>
        /// Turns an exception into Base64 text of its BinaryFormatter serialization for the
        /// SerializedError column; if serialization throws, for instance on an exception type that
        /// is not serializable, the failure is logged and null is returned, so the column stays
        /// NULL.
        /// </summary>
        private static string GetSerializedError(Exception ex)
        {
            string s = null;

            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    formatter.Serialize(stream, ex);

                    s = Convert.ToBase64String(stream.ToArray());
                }
            }
            catch (Exception e)
            {
                sLogger.Error(string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to serialize '{0}'.",
                    ex), e);
            }

            return s;
        }

        /// <summary>
        /// Reverses GetSerializedError: decodes the Base64 text and deserializes an Exception.
        /// Invalid Base64, unreadable data or an object that is not an Exception is logged and
        /// yields null, so the activity carries no error object.
        /// </summary>
        private static Exception GetDeserializedError(string s)
        {
            Exception ex = null;

            try
            {
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(s)))
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    ex = (Exception)formatter.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                sLogger.Error(string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to deserialize '{0}'.",
                    s), e);
            }

            return ex;
        }
    }
}
