/*
 * Shows a web page in a browser control that fills the body, with Cancel and Continue as the
 * answers. Loading the form navigates to CustomMessageUri, so the address can be set any time
 * before the form is shown. Every Navigated event of the browser is raised again through
 * CustomMessageNavigated, with this form as the sender.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Shows the application's own message (a web page) before the install; OK means go on. Each
    /// page the user navigates to is reported.
    /// </summary>
    public class CustomMessageForm : BaseForm
    {
        private WebBrowser mWebBrowser;

        public CustomMessageForm()
        {
            Text = "Before You Update";
            mHeaderLabel.Text = "Before you update";
            mWebBrowser = new WebBrowser();
            mWebBrowser.Dock = DockStyle.Fill;
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call does not leave a null delegate to invoke.
            mWebBrowser.Navigated += delegate(object sender, WebBrowserNavigatedEventArgs e)
            {
                EventHandler<WebBrowserNavigatedEventArgs> handler = CustomMessageNavigated;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
            mBodyPanel.Controls.Add(mWebBrowser);
            CancelButton = AddButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("Continue", DialogResult.OK);
            ClientSize = new System.Drawing.Size(560, 440);
        }

        public Uri CustomMessageUri { get; set; }

        public event EventHandler<WebBrowserNavigatedEventArgs> CustomMessageNavigated;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mWebBrowser.Navigate(CustomMessageUri);
        }
    }
}
