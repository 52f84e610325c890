// Stand-in for the outside client data-access library (…Esd.Client.DataAccess.*): the base data
// accessors with their persistence helper (SQLite through Mono.Data.Sqlite), the SQL formatter, and
// the machine-wide and per-application settings stores that folder 006 calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    public enum ServerLoggingMode { Disabled, HttpClient, Normal, Verbose }

    public enum ActivityType { Registration, CheckForUpdates, Download, Install, System }

    public enum MetricsStatus { Unsent, Ok, Ignored }

    /// Runs SQL text against the SQLite store of one persistent-store directory.
    public class PersistenceHelper
    {
        public const string StoreFileName = "Esd.sqlite";
        private readonly string mConnectionString;

        public PersistenceHelper(string directory)
        {
            mConnectionString = "Data Source=" + Path.Combine(directory, StoreFileName) + ";Version=3;";
        }

        private SqliteCommand Open(string sql, object[] values)
        {
            var connection = new SqliteConnection(mConnectionString);
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; values != null && i < values.Length; i++)
            {
                command.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
            }
            return command;
        }

        public int ExecuteNonQuery(string sql, params object[] values)
        {
            using (var command = Open(sql, values))
            using (command.Connection)
            using (var transaction = command.Connection.BeginTransaction())
            {
                command.Transaction = transaction;
                int rows = command.ExecuteNonQuery();
                transaction.Commit();
                return rows;
            }
        }

        public List<object[]> ExecuteNonTransactedReader(string sql, params object[] values)
        {
            var rows = new List<object[]>();
            using (var command = Open(sql, values))
            using (command.Connection)
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        object value = reader.GetValue(i);
                        row[i] = value is DBNull ? null : value;
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public object ExecuteNonTransactedScalar(string sql, params object[] values)
        {
            using (var command = Open(sql, values))
            using (command.Connection)
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }
    }

    public abstract class DeliveryTargetBaseDataAccessor
    {
        protected string mDirectory;
        protected PersistenceHelper mPersistenceHelper;

        protected DeliveryTargetBaseDataAccessor(string directory)
        {
            mDirectory = directory;
            mPersistenceHelper = new PersistenceHelper(directory);
        }
    }

    public abstract class DeliveryPackageBaseDataAccessor
    {
        protected string mDirectory;
        protected PersistenceHelper mPersistenceHelper;

        protected DeliveryPackageBaseDataAccessor(string directory)
        {
            mDirectory = directory;
            mPersistenceHelper = new PersistenceHelper(directory);
        }
    }

    /// Creates and finds the per-application stores.
    public class ApplicationPersistenceManager
    {
        public static readonly ApplicationPersistenceManager Instance = new ApplicationPersistenceManager();

        public bool PersistentStoreExists(string directory)
        {
            return directory != null && File.Exists(Path.Combine(directory, PersistenceHelper.StoreFileName));
        }

        /// Makes the store file in <paramref name="directory"/> and runs the schema on it.
        public void CreatePersistentStore(string directory, string schema)
        {
            Directory.CreateDirectory(directory);
            new PersistenceHelper(directory).ExecuteNonQuery(schema);
        }
    }

    /// Per-application values kept beside the delivery-target rows of the same store.
    public class ApplicationDataAccessor
    {
        private readonly PersistenceHelper mHelper;

        public ApplicationDataAccessor(string directory)
        {
            mHelper = new PersistenceHelper(directory);
        }

        public bool GetSharedDownloadsServer(string applicationId)
        {
            return (bool)mHelper.ExecuteNonTransactedScalar("SELECT SharedDownloadsServer FROM Application WHERE ApplicationId = @p0", applicationId);
        }

        public void SetSharedDownloadsServer(string applicationId, bool value)
        {
            mHelper.ExecuteNonQuery("UPDATE Application SET SharedDownloadsServer = @p0 WHERE ApplicationId = @p1", value, applicationId);
        }

        public bool GetSharedDownloadsClient(string applicationId)
        {
            return (bool)mHelper.ExecuteNonTransactedScalar("SELECT SharedDownloadsClient FROM Application WHERE ApplicationId = @p0", applicationId);
        }

        public void SetSharedDownloadsClient(string applicationId, bool value)
        {
            mHelper.ExecuteNonQuery("UPDATE Application SET SharedDownloadsClient = @p0 WHERE ApplicationId = @p1", value, applicationId);
        }

        public string ClientVersion
        {
            get { return (string)mHelper.ExecuteNonTransactedScalar("SELECT ClientVersion FROM State"); }
            set { mHelper.ExecuteNonQuery("UPDATE State SET ClientVersion = @p0", value); }
        }
    }

    /// Machine-wide settings of the update client, kept as name=value lines in one file.
    public class SettingsDataAccessor
    {
        private static readonly string sFile = Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), "Settings.txt");

        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(sFile))
            {
                foreach (string line in File.ReadAllLines(sFile))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            }
            return values;
        }

        private static void Write(string name, string value)
        {
            var values = Read();
            values[name] = value;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "=" + pair.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            File.WriteAllLines(sFile, lines.ToArray());
        }

        private static string Get(string name)
        {
            string value;
            return Read().TryGetValue(name, out value) ? value : null;
        }

        public string GetMetricsSource()
        {
            return Get("MetricsSource");
        }

        public int GetInstallCount()
        {
            string value = Get("InstallCount");
            return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public void SetInstallCount(int count)
        {
            Write("InstallCount", count.ToString(CultureInfo.InvariantCulture));
        }

        public double GetInstallRate_BytesPerSec()
        {
            string value = Get("InstallRate");
            return value == null ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        public void SetInstallRate_BytesPerSec(double rate)
        {
            Write("InstallRate", rate.ToString("R", CultureInfo.InvariantCulture));
        }
    }

    /// The machine-wide list of applications that take part in shared downloads, one id a line.
    public abstract class SharedDownloadsListDataAccessor
    {
        private readonly string mFile;

        protected SharedDownloadsListDataAccessor(string fileName)
        {
            mFile = Path.Combine(ClientDirectoryUtilities.GetDataDirectory(), fileName);
        }

        protected List<string> Ids()
        {
            return File.Exists(mFile) ? new List<string>(File.ReadAllLines(mFile)) : new List<string>();
        }

        protected void Save(List<string> ids)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mFile));
            File.WriteAllLines(mFile, ids.ToArray());
        }

        public bool Exists(string applicationId)
        {
            return Ids().Contains(applicationId);
        }

        protected void Add(string applicationId)
        {
            var ids = Ids();
            if (!ids.Contains(applicationId)) ids.Add(applicationId);
            Save(ids);
        }

        protected void Remove(string applicationId)
        {
            var ids = Ids();
            ids.Remove(applicationId);
            Save(ids);
        }
    }

    public class SharedDownloadsClientDataAccessor : SharedDownloadsListDataAccessor
    {
        public SharedDownloadsClientDataAccessor() : base("SharedDownloadsClients.txt") { }
        public void AddClient(string applicationId) { Add(applicationId); }
        public void RemoveClient(string applicationId) { Remove(applicationId); }
        public string[] GetClientApplicationIds() { return Ids().ToArray(); }
    }

    public class SharedDownloadsServerDataAccessor : SharedDownloadsListDataAccessor
    {
        public SharedDownloadsServerDataAccessor() : base("SharedDownloadsServers.txt") { }
        public void AddServer(string applicationId) { Add(applicationId); }
        public void RemoveServer(string applicationId) { Remove(applicationId); }
        public string[] GetServerApplicationIds() { return Ids().ToArray(); }
    }
}

namespace Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities
{
    /// Turns values into SQL literals. Date-times are stored in UTC as SQLite's CURRENT_TIMESTAMP is.
    public static class SqlFormatter
    {
        public static string FormatString(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        public static string FormatNonNullableString(string value)
        {
            return FormatString(value ?? "");
        }

        public static string FormatBoolean(bool value)
        {
            return value ? "1" : "0";
        }

        public static string FormatNullableBoolean(bool? value)
        {
            return value.HasValue ? FormatBoolean(value.Value) : "NULL";
        }

        public static string FormatDateTime(DateTime value)
        {
            return "'" + value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }

        public static string FormatNullableDateTime(DateTime? value)
        {
            return value.HasValue ? FormatDateTime(value.Value) : "NULL";
        }

        public static string FormatNullableInt(int? value)
        {
            return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
        }

        public static string FormatNullableFloat(float? value)
        {
            return value.HasValue ? value.Value.ToString("R", CultureInfo.InvariantCulture) : "NULL";
        }

        public static string FormatUri(Uri value)
        {
            return value == null ? "NULL" : FormatString(value.ToString());
        }
    }
}
