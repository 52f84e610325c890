using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Reporter;

namespace Intuit.Dalvevik.Wte.Service.Help
{
    /// <summary>
    /// Help as the use cases see it: a request names a topic, and the UI that listens creates the
    /// popup or the dialog that shows it.
    /// </summary>
    public interface IHelpService
    {
        event EventHandler CreateHelpPopup;
        event EventHandler CloseHelpPopup;
        event EventHandler CreateHelpDialog;
        event EventHandler<FeedbackEventArgs> ShowFeedbackDialog;

        /// <summary>
        /// Shows the topic of the given kind for the screen, in the popup or in the dialog.
        /// </summary>
        void DisplayHelp(HelpType type, string screenId, bool showPopup);
    }

    /// <summary>
    /// Callers create a HelpService wherever they need help; every instance shares the same
    /// listeners, so the one the help controller subscribed to receives all requests. A topic's
    /// address comes from the url configuration: the entry "Help.&lt;HelpType&gt;" (else "Help") with
    /// {0} standing for the screen id.
    /// </summary>
    public class HelpService : IHelpService
    {
        private static EventHandler myCreateHelpPopup;
        private static EventHandler myCloseHelpPopup;
        private static EventHandler myCreateHelpDialog;
        private static EventHandler<FeedbackEventArgs> myShowFeedbackDialog;

        /// <summary>
        /// Raised before the create events, so open help windows move to the new topic.
        /// </summary>
        internal static event EventHandler TopicChanged;

        /// <summary>
        /// The topic asked for last; null before the first request.
        /// </summary>
        internal static HelpTopic CurrentTopic { get; private set; }

        public event EventHandler CreateHelpPopup
        {
            add { myCreateHelpPopup += value; }
            remove { myCreateHelpPopup -= value; }
        }

        public event EventHandler CloseHelpPopup
        {
            add { myCloseHelpPopup += value; }
            remove { myCloseHelpPopup -= value; }
        }

        public event EventHandler CreateHelpDialog
        {
            add { myCreateHelpDialog += value; }
            remove { myCreateHelpDialog -= value; }
        }

        public event EventHandler<FeedbackEventArgs> ShowFeedbackDialog
        {
            add { myShowFeedbackDialog += value; }
            remove { myShowFeedbackDialog -= value; }
        }

        /// <summary>
        /// A topic without an address in the configuration is logged and not shown. The dialog
        /// replaces an open popup.
        /// </summary>
        public void DisplayHelp(HelpType type, string screenId, bool showPopup)
        {
            string template = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Help." + type, null)
                ?? ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "Help", null);
            if (string.IsNullOrEmpty(template))
            {
                Logger.Instance().Error("No help address is configured for " + type);
                return;
            }
            CurrentTopic = new HelpTopic(type, screenId ?? string.Empty,
                string.Format(template, Uri.EscapeDataString(screenId ?? string.Empty)));
            Raise(TopicChanged);
            if (showPopup)
            {
                Raise(myCreateHelpPopup);
            }
            else
            {
                Raise(myCloseHelpPopup);
                Raise(myCreateHelpDialog);
            }
        }

        /// <summary>
        /// Asks for the feedback form about the current topic (from a help window).
        /// </summary>
        internal static void RequestFeedback()
        {
            FeedbackEventArgs args = new FeedbackEventArgs(FeedbackEventArgs.FeedbackStartContext.Help);
            if (CurrentTopic != null)
            {
                args.HelpContext = new FeedbackEventArgs.HelpContextInfo { HelpScreenId = CurrentTopic.ScreenId, ScreenType = CurrentTopic.Type.ToString() };
            }
            EventHandler<FeedbackEventArgs> handler = myShowFeedbackDialog;
            if (handler != null)
            {
                handler(null, args);
            }
        }

        private static void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// One requested help topic and its address.
    /// </summary>
    internal class HelpTopic
    {
        internal HelpTopic(HelpType type, string screenId, string url)
        {
            Type = type;
            ScreenId = screenId;
            Url = url;
        }

        internal HelpType Type { get; private set; }
        internal string ScreenId { get; private set; }
        internal string Url { get; private set; }
    }
}
