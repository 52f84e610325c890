using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Configuration;

namespace Intuit.Jalrato.Esd.WinClient.Application.ConfigUX
{
    /// <summary>
    /// Finds shared-download peers: sends one request to the saved UDP group address and server
    /// port (with the saved time to live) and lists every peer that answers within a few seconds.
    /// MainForm opens it only when no edits are unapplied, so the saved settings are the shown ones.
    /// </summary>
    public partial class DiscoverPeersForm : Form
    {
        private const string DISCOVER_REQUEST = "DISCOVER";
        private const int DISCOVERY_SECONDS = 3;

        private UdpClient mUdpClient;
        private DateTime mDiscoveryEnd;

        public DiscoverPeersForm()
        {
            InitializeComponent();
        }

        private void DiscoverPeersForm_Load(object sender, EventArgs e)
        {
            try
            {
                SharedDownloadsGlobalSettings settings = ConfigurationManager.GetGlobalSettings().SharedDownloads;
                IPEndPoint group = new IPEndPoint(settings.UdpGroupAddress, settings.ServerUdpPort);
                mUdpClient = new UdpClient(0);
                mUdpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, settings.TimeToLive);
                byte[] request = Encoding.UTF8.GetBytes(DISCOVER_REQUEST);
                mUdpClient.Send(request, request.Length, group);
                statusLabel.Text = "Searching for peers at " + group + " ...";
                mDiscoveryEnd = DateTime.UtcNow.AddSeconds(DISCOVERY_SECONDS);
                discoveryTimer.Start();
            }
            catch (Exception ex)
            {
                StopDiscovery();
                statusLabel.Text = "Peer discovery failed: " + ex.Message;
            }
        }

        /// <summary>
        /// Lists the answers received so far; each answer names its peer.
        /// </summary>
        private void discoveryTimer_Tick(object sender, EventArgs e)
        {
            while (mUdpClient.Available > 0)
            {
                IPEndPoint peer = null;
                byte[] reply = mUdpClient.Receive(ref peer);
                peersListBox.Items.Add(peer.Address + "  " + Encoding.UTF8.GetString(reply));
            }
            if (DateTime.UtcNow >= mDiscoveryEnd)
            {
                StopDiscovery();
                statusLabel.Text = peersListBox.Items.Count + " peer(s) found.";
            }
        }

        private void StopDiscovery()
        {
            discoveryTimer.Stop();
            if (mUdpClient != null)
                mUdpClient.Close();
        }

        private void DiscoverPeersForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            StopDiscovery();
        }
    }
}
