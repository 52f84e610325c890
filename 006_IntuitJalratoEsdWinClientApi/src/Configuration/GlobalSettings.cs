/*
 * Reads and writes machine-wide client settings as values under one registry key in
 * `HKEY_LOCAL_MACHINE`, with no caching. Every getter reads the registry again and every setter
 * writes at once. The static `Read` and `Write` helpers are shared with
 * `SharedDownloadsGlobalSettings`, which keeps its values under the same key with a
 * `SharedDownloads` name prefix. A missing key or value makes each getter return its built-in
 * default, or null for the logging modes.
 */
using System;
using System.Globalization;
using System.Net;
using Microsoft.Win32;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Specific.Installation;

namespace Intuit.Jalrato.Esd.WinClient.Api.Configuration
{
    /// <summary>
    /// Machine-wide settings of the update client, kept in the registry under
    /// HKEY_LOCAL_MACHINE\SOFTWARE\Esd\GlobalSettings. Each setter writes at once.
    /// A null logging mode means that each application's own setting applies.
    /// </summary>
    public class GlobalSettings
    {
        /// <summary>
        /// The path is relative to `HKEY_LOCAL_MACHINE` and is used by both classes in this file.
        /// </summary>
        internal const string KEY_PATH = @"SOFTWARE\Esd\GlobalSettings";

        /// <summary>
        /// Holds no state of its own. Its properties go through the static helpers on every access.
        /// </summary>
        private readonly SharedDownloadsGlobalSettings mSharedDownloads = new SharedDownloadsGlobalSettings();

        internal GlobalSettings()
        {
        }

        internal static object Read(string name)
        {
            // `OpenSubKey` opens the key read-only and returns null when it is missing, so reading
            // never creates the key.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY_PATH))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        internal static void Write(string name, object value)
        {
            // `CreateSubKey` opens the key for writing and creates it if it is missing. A null
            // value deletes the name instead, and `false` makes deleting an absent name a no-op.
            // After a delete the getter reports its default again.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY_PATH))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }

        public bool PermitDiagnosticDataUpload
        {
            get
            {
                object value = Read("PermitDiagnosticDataUpload");
                // An absent value counts as permitted. The value is stored as 1 or 0, and any
                // nonzero number reads as true, so a stored 2 gives true.
                return value == null || Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0;
            }
            set { Write("PermitDiagnosticDataUpload", value ? 1 : 0); }
        }

        public InstallLoggingMode? InstallLoggingMode
        {
            get
            {
                object value = Read("InstallLoggingMode");
                // Stored as the enum member's name and parsed ignoring case. An absent value gives
                // null, which defers to each application's own mode.
                return value == null ? (InstallLoggingMode?)null : (InstallLoggingMode)Enum.Parse(typeof(InstallLoggingMode), (string)value, true);
            }
            // Writing null removes the value, and the getter then returns null again.
            set { Write("InstallLoggingMode", value.HasValue ? value.Value.ToString() : null); }
        }

        public ServerLoggingMode? ServerLoggingMode
        {
            get
            {
                object value = Read("ServerLoggingMode");
                return value == null ? (ServerLoggingMode?)null : (ServerLoggingMode)Enum.Parse(typeof(ServerLoggingMode), (string)value, true);
            }
            set { Write("ServerLoggingMode", value.HasValue ? value.Value.ToString() : null); }
        }

        public SharedDownloadsGlobalSettings SharedDownloads
        {
            get { return mSharedDownloads; }
        }
    }

    /// <summary>
    /// Machine-wide settings of shared downloads: where peers announce themselves.
    /// </summary>
    public class SharedDownloadsGlobalSettings
    {
        internal SharedDownloadsGlobalSettings()
        {
        }

        public int ServerUdpPort
        {
            get
            {
                object value = GlobalSettings.Read("SharedDownloadsServerUdpPort");
                // Stored as an integer. This default applies only when the value is absent.
                return value == null ? 54434 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            set { GlobalSettings.Write("SharedDownloadsServerUdpPort", value); }
        }

        public IPAddress UdpGroupAddress
        {
            get
            {
                object value = GlobalSettings.Read("SharedDownloadsUdpGroupAddress");
                // Stored as the address's text. When it is absent, the built-in group address is
                // parsed instead.
                return IPAddress.Parse(value == null ? "233.1.10.210" : (string)value);
            }
            set { GlobalSettings.Write("SharedDownloadsUdpGroupAddress", value.ToString()); }
        }

        public int TimeToLive
        {
            get
            {
                object value = GlobalSettings.Read("SharedDownloadsTimeToLive");
                // Defaults to 1 when the value is absent.
                return value == null ? 1 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            set { GlobalSettings.Write("SharedDownloadsTimeToLive", value); }
        }
    }
}
