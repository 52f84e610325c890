using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// Window that shows the current help topic's page. It follows later topics while open, links
    /// the address to the browser and offers feedback about the topic.
    /// </summary>
    public class HelpDialog : Form
    {
        private readonly WebBrowser myBrowser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
        private readonly LinkLabel myAddress = new LinkLabel { Dock = DockStyle.Fill, AutoEllipsis = true };

        public HelpDialog()
        {
            Text = "Help";
            Size = new Size(640, 520);
            StartPosition = FormStartPosition.CenterScreen;
            LinkLabel feedback = new LinkLabel { Text = "Send feedback about this topic", Dock = DockStyle.Right, AutoSize = true };
            feedback.LinkClicked += (sender, e) => HelpService.RequestFeedback();
            myAddress.LinkClicked += OpenInBrowser;
            Panel bar = new Panel { Dock = DockStyle.Bottom, Height = 24 };
            bar.Controls.Add(myAddress);
            bar.Controls.Add(feedback);
            Controls.Add(myBrowser);
            Controls.Add(bar);
            HelpService.TopicChanged += OnTopicChanged;
            ShowTopic();
        }

        protected override void Dispose(bool disposing)
        {
            HelpService.TopicChanged -= OnTopicChanged;
            base.Dispose(disposing);
        }

        private void OnTopicChanged(object sender, EventArgs e)
        {
            ShowTopic();
        }

        private void ShowTopic()
        {
            HelpTopic topic = HelpService.CurrentTopic;
            if (topic == null)
            {
                return;
            }
            Text = "Help - " + topic.ScreenId;
            myAddress.Text = topic.Url;
            myBrowser.Navigate(topic.Url);
        }

        private void OpenInBrowser(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(myAddress.Text);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed to Launch Browser Window: ");
                Logger.Instance().Error(ex);
            }
        }
    }

    /// <summary>
    /// The small help window for a field or a button: the same page in a tool window that stays
    /// on top.
    /// </summary>
    public class HelpPopup : HelpDialog
    {
        public HelpPopup()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(380, 300);
        }
    }
}
