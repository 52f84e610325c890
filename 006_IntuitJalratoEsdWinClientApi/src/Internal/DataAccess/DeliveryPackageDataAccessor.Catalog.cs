using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Content;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess
{
    /// <summary>
    /// The catalog sync: the packages that the update server offers, stored as the package queries
    /// read them.
    /// </summary>
    internal partial class DeliveryPackageDataAccessor
    {
        /// <summary>
        /// Stores each catalog package meant for a registered delivery target of this store whose
        /// publishing phase the target takes (a package stored before keeps its row), and records the
        /// check on those targets.
        /// </summary>
        /// <returns>The number of catalog packages meant for this store's targets.</returns>
        internal int StoreCatalog(DeliveryPackageData[] packages, DateTime checkDateTime)
        {
            var checkedTargets = new List<long>();
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DeliveryPackageData));
            int count = 0;
            foreach (DeliveryPackageData package in packages)
            {
                DeliveryTargetData target = package.DeliveryTarget;
                string phase = Enum.Parse(typeof(DeliveryPackagePublishingPhase), package.PublishingPhase, true).ToString();
                List<object[]> rows = mPersistenceHelper.ExecuteNonTransactedReader(
                    "SELECT Id, " + phase + "Phase FROM DeliveryTarget WHERE Unregistered = 0"
                    + " AND Domain = @p0 AND ParentName = @p1 AND Name = @p2 AND Version = @p3;",
                    target.Domain, target.ParentName ?? "", target.Name, target.Version);
                if (rows.Count == 0)
                {
                    continue;
                }
                long targetId = (long)rows[0][0];
                if (!checkedTargets.Contains(targetId))
                {
                    checkedTargets.Add(targetId);
                }
                count++;
                if (!(bool)rows[0][1])
                {
                    continue;
                }

                var xml = new StringWriter(CultureInfo.InvariantCulture);
                serializer.Serialize(xml, package);
                string uniqueId = target.Domain + "~" + target.ParentName + "~" + target.Name + "~" + target.Version + "~"
                    + target.Platform + "~" + package.InternalName + "~" + package.MajorVersion + "~" + package.MinorVersion;
                mPersistenceHelper.ExecuteNonQuery(
                    "INSERT OR IGNORE INTO DeliveryPackage (DeliveryTargetId, UniqueId, DeliveryPackageType, Domain, InternalName,"
                    + " MajorVersion, MinorVersion, ValidFromDateTime, ValidToDateTime, Xml) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9);",
                    targetId, uniqueId, package.DeliveryPackageType, package.Domain, package.InternalName, package.MajorVersion,
                    package.MinorVersion, ToStoredDateTime(package.ValidFromDateTime), ToStoredDateTime(package.ValidToDateTime), xml.ToString());
            }
            foreach (long targetId in checkedTargets)
            {
                mPersistenceHelper.ExecuteNonQuery("UPDATE DeliveryTarget SET LastServerCheck = @p0 WHERE Id = @p1;",
                    ToStoredDateTime(checkDateTime.ToString("o", CultureInfo.InvariantCulture)), targetId);
            }
            return count;
        }

        /// <summary>A catalog date as the store keeps date-times (UTC); null when there is none.</summary>
        private static string ToStoredDateTime(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return DateTime.Parse(value, DateTimeFormatInfo.InvariantInfo).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
