using System;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.Ipc
{
    /// <summary>Tells the update service that an application's automatic-update setting changed.</summary>
    public class UpdateSettingUpdatedEventArgs : EventArgs
    {
        public UpdateSettingUpdatedEventArgs(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; private set; }
    }
}
