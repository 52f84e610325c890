using System;
using System.Reflection;
using System.Runtime.Remoting;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.DataAccess;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc
{
    /// <summary>
    /// An IPC proxy to the <see cref="ElevatedUtilities"/> object.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ElevatedUtilitiesProxy
    {
        private static readonly ApiLogger sLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Once set through BypassRemoting, every proxy returns this object and no remoting
        /// connection is made. It is static, so the setting applies to all proxies.
        /// </summary>
        static private ElevatedUtilities mMock;

        /// URI through which the elevated utilities service will be exposed
        public static string Uri
        {
            get
            {
                Type type = typeof(ElevatedUtilities);
                return type.Name;
            }
        }

        private static string Url
        {
            get { return "ipc://" + NetworkUtilities.IpcPipeName + "/" + Uri; }
        }

        /// <summary>
        /// Creates a proxy to the <see cref="ElevatedUtilities"/> object.
        /// </summary>
        public ElevatedUtilitiesProxy()
        {
        }

        /// <summary>
        /// Whether or not the remote object is available for use.
        /// </summary>
        public bool Available
        {
            // Each read connects and makes a remote call.
            get { return GetRemoteObject() != null; }
        }

        private static ElevatedUtilities GetRemoteObject()
        {
            if (mMock != null)
            {
                return mMock;
            }

            try
            {
                Type type = typeof(ElevatedUtilities);
                // Connect only builds a transparent proxy and does not contact the server. Reading
                // Available forces the round trip, so a missing service fails inside this try
                // block.
                var service = (ElevatedUtilities)RemotingServices.Connect(type, Url);
                bool available = service.Available;    // force remoting exception if service is not available
                sLog.Debug("ElevatedUtilities is " + available);
                return service;
            }
            catch (Exception e)
            {
                // Every failure becomes null. HandleUpdateSettingChanged only logs a warning,
                // while the other callers throw RequestedServiceNotAvailableException.
                sLog.Error("ElevatedUtilities is not available", e);
                return null;
            }
        }

        internal static void BypassRemoting(ElevatedUtilities mock)
        {
            mMock = mock;
        }

        /// <summary>
        /// Notifies the elevated utilities service that an application's desired
        /// UpdateSetting has changed.
        /// </summary>
        /// <param name="applicationId">The Id of the application whose UpdateSetting
        /// has changed.</param>
        public void HandleUpdateSettingChanged(string applicationId)
        {
            // Each call reconnects; no remote reference is kept between calls.
            ElevatedUtilities utilities = GetRemoteObject();
            if (utilities == null)
            {
                sLog.Warning("Service isn't running.. can't notify it that update setting change");
                return;
            }

            utilities.HandleUpdateSettingChanged(applicationId);
        }

        internal void UpdateFirewallSettings(bool enableAllowed)
        {
            ElevatedUtilities utilities = GetRemoteObject();
            if (utilities == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            utilities.UpdateSharedDownloadsWindowsFirewallSettings(enableAllowed);
        }

        /// <summary>
        /// Determines whether or not elevation is needed for the specified application's
        /// request to change its Shared Downloads client setting to on or off
        /// via the elevated IPC service.
        /// </summary>
        /// <remarks>
        /// This method is used by front end MUIs to determine ahead of time if showing a
        /// UAC prompt will be needed in order to change the setting. If so the UAC prompt can be
        /// shown before the setting request is actually sent.
        /// </remarks>
        /// <param name="applicationId">The application that wants its setting changed to on or off.</param>
        /// <returns>true if elevation is needed; otherwise false.</returns>
        internal bool IsElevationNeededForSharedDownloadsClientChange(string applicationId)
        {
            ElevatedUtilities utilities = GetRemoteObject();
            if (utilities == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            return utilities.IsElevationNeededForSharedDownloadsClientChange(applicationId);
        }
        
        /// <summary>
        /// Determines whether or not elevation is needed for the specified application's
        /// request to change its Shared Downloads server setting to on or off
        /// via the elevated IPC service.
        /// </summary>
        /// <remarks>
        /// This method is used by front end MUIs to determine ahead of time if showing a
        /// UAC prompt will be needed in order to change the setting. If so the UAC prompt can be
        /// shown before the setting request is actually sent.
        /// </remarks>
        /// <param name="applicationId">The application that wants its setting changed to on or off.</param>
        /// <returns>true if elevation is needed; otherwise false.</returns>
        internal bool IsElevationNeededForSharedDownloadsServerChange(string applicationId)
        {
            ElevatedUtilities utilities = GetRemoteObject();
            if (utilities == null)
            {
                throw new RequestedServiceNotAvailableException();
            }

            return utilities.IsElevationNeededForSharedDownloadsServerChange(applicationId);
        }
    }
}
