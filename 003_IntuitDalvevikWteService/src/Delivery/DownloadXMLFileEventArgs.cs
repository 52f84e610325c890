/*
 * Event arguments that carry an untyped client object, an address string and a file location for
 * an XML file download. All three start null, and no property checks or converts what is stored.
 */
using System;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public class DownloadXMLFileEventArgs : EventArgs
    {
        private object myClient;
        private string myAddress;
        private string myfileLocation;

        public object Client
        {
            get { return myClient; }
            set { myClient = value; }
        }

        public string Address
        {
            get { return myAddress; }
            set { myAddress = value; }
        }

        public string FileLocation
        {
            get { return myfileLocation; }
            set { myfileLocation = value; }
        }
    }
}
