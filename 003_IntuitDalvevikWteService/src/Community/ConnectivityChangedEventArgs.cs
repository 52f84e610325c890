using System;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// Whether the community web site answers.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(bool connected)
        {
            Connected = connected;
        }

        public bool Connected { get; private set; }
    }
}
