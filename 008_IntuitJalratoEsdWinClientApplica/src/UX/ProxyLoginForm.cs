/*
 * Collects a user name and password in a two-column table of labels and text boxes. When the form
 * closes with OK, they are stored as credentials on the process-wide default web proxy. The
 * message names the proxy address and the realm when these are set. The Error property is not used
 * by this form's own code.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Asks for the proxy server's user name and password; OK puts them on the proxy that this
    /// process's web requests use.
    /// </summary>
    public class ProxyLoginForm : BaseForm
    {
        private TextBox mUserNameTextBox;
        private TextBox mPasswordTextBox;

        public ProxyLoginForm()
        {
            Text = "Proxy Server Login";
            mHeaderLabel.Text = "The proxy server needs a login";
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Top;
            table.ColumnCount = 2;
            table.AutoSize = true;
            mUserNameTextBox = new TextBox();
            mUserNameTextBox.Width = 220;
            mPasswordTextBox = new TextBox();
            mPasswordTextBox.Width = 220;
            mPasswordTextBox.UseSystemPasswordChar = true;
            table.Controls.Add(new Label { Text = "User name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(mUserNameTextBox, 1, 0);
            table.Controls.Add(new Label { Text = "Password:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(mPasswordTextBox, 1, 1);
            mBodyPanel.Controls.Add(table);
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("OK", DialogResult.OK);
            ClientSize = new System.Drawing.Size(420, 220);
        }

        public NetworkCommunicationException Error { get; set; }

        public Uri ProxyServerAddress { get; set; }

        public string ProxyAuthenticationRealm { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // For example, a set address with an empty realm gives "Enter your user name and
            // password for", the address and a period. A null address is shown as "the proxy
            // server" instead.
            mMessageLabel.Text = "Enter your user name and password for " +
                (ProxyServerAddress != null ? ProxyServerAddress.ToString() : "the proxy server") +
                (string.IsNullOrEmpty(ProxyAuthenticationRealm) ? "" : " (" + ProxyAuthenticationRealm + ")") + ".";
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Any result other than OK leaves the proxy settings as they were.
            if (DialogResult == DialogResult.OK)
            {
                // When an address is given, a new proxy for it replaces the default; otherwise the
                // existing default proxy gets the credentials. Either way the proxy becomes
                // WebRequest.DefaultWebProxy, which later web requests in this process use unless
                // they set a proxy of their own.
                IWebProxy proxy = ProxyServerAddress != null ? new WebProxy(ProxyServerAddress) : WebRequest.DefaultWebProxy;
                proxy.Credentials = new NetworkCredential(mUserNameTextBox.Text, mPasswordTextBox.Text);
                WebRequest.DefaultWebProxy = proxy;
            }
            base.OnFormClosed(e);
        }
    }
}
