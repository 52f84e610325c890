using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// Drives the live community page: follows the navigation to pick the page and watches whether
    /// the site answers. The site's pulse (url configuration "LiveCommunityPulseURL") is asked once
    /// by CheckPulse and then every PulseInterval milliseconds (configuration setting, default
    /// 30000) until suspended; a change of the answer raises ConnectivityChanged. Events come on
    /// the thread that created the presenter when it has a synchronization context.
    /// </summary>
    public class LiveCommunityPresenter : IDisposable
    {
        private const string PulseIntervalKey = "Intuit.Dalvevik.Wte.Service.Community.PulseInterval";
        private readonly SynchronizationContext myContext = SynchronizationContext.Current;
        private readonly object myLock = new object();
        private Timer myTimer;
        private bool? myConnected;
        private bool mySilent;

        public LiveCommunityPresenter(string productId)
        {
            VariantConst.EditionNames variant;
            if (!Enum.TryParse(productId, true, out variant))
            {
                variant = VariantConst.EditionNames.Undefined;
            }
            Parameters = new UrlParameters(productId, variant);
            CurrentTopicIds = string.Empty;
        }

        public LiveCommunityPresenter(VariantConst.EditionNames variant)
            : this(variant.ToString())
        {
        }

        public event EventHandler<ConnectivityChangedEventArgs> InitialPulseChecked;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Raised when the page to show changes (UriInstance).
        /// </summary>
        public event EventHandler PageChanged;

        public UrlParameters Parameters { get; private set; }

        /// <summary>
        /// The page to show; empty while only monitoring silently or when no site is configured.
        /// </summary>
        public string UriInstance
        {
            get { return mySilent ? string.Empty : Parameters.ToUrl(); }
        }

        /// <summary>
        /// Identifiers of the interview outline path of the current place, joined by '/'.
        /// </summary>
        public string CurrentTopicIds { get; private set; }

        /// <summary>
        /// Asks the pulse in the background; the answer raises InitialPulseChecked, and the
        /// monitoring starts.
        /// </summary>
        public void CheckPulse()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool connected = AskPulse();
                lock (myLock)
                {
                    myConnected = connected;
                }
                StartMonitoring();
                Raise(InitialPulseChecked, connected);
            });
        }

        /// <summary>
        /// Keeps watching the connection but shows no page.
        /// </summary>
        public void MonitorSilently()
        {
            mySilent = true;
            RaisePageChanged();
        }

        public void Suspend()
        {
            lock (myLock)
            {
                if (myTimer != null)
                {
                    myTimer.Dispose();
                    myTimer = null;
                }
            }
        }

        public void Resume()
        {
            StartMonitoring();
            mySilent = false;
            RaisePageChanged();
        }

        public void Refresh()
        {
            RaisePageChanged();
        }

        /// <summary>
        /// Takes the tags (and the outline path) of a navigation notice as the current place.
        /// </summary>
        public void Navigate(object sender, EventArgs args)
        {
            ExplicitNavigationEventArgs tag = args as ExplicitNavigationEventArgs;
            InterviewNavigationEventArgs interview = args as InterviewNavigationEventArgs;
            EZStepNavigationEventArgs step = args as EZStepNavigationEventArgs;
            if (tag != null)
            {
                Parameters.UnprocessedTags = tag.Tag ?? string.Empty;
            }
            else if (interview != null)
            {
                Parameters.UnprocessedTags = interview.Tags ?? string.Empty;
                IEnumerable<OutlineItem> path = interview.PathToCurrentItem ?? new OutlineItem[0];
                CurrentTopicIds = string.Join("/", path.Select(i => i.Identifier).Where(i => i != null).ToArray());
            }
            else if (step != null)
            {
                Parameters.UnprocessedTags = step.TopicId ?? string.Empty;
                CurrentTopicIds = step.TopicId ?? string.Empty;
            }
            else
            {
                return;
            }
            RaisePageChanged();
        }

        public void Dispose()
        {
            Suspend();
        }

        private void StartMonitoring()
        {
            int interval = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetInteger(PulseIntervalKey, 30000);
            lock (myLock)
            {
                if (myTimer == null)
                {
                    myTimer = new Timer(state => Monitor(), null, interval, interval);
                }
            }
        }

        private void Monitor()
        {
            bool connected = AskPulse();
            lock (myLock)
            {
                if (myTimer == null || myConnected == connected)
                {
                    return;
                }
                myConnected = connected;
            }
            Raise(ConnectivityChanged, connected);
        }

        private static bool AskPulse()
        {
            string url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, "LiveCommunityPulseURL", null);
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        private void Raise(EventHandler<ConnectivityChangedEventArgs> handler, bool connected)
        {
            if (handler == null)
            {
                return;
            }
            ConnectivityChangedEventArgs args = new ConnectivityChangedEventArgs(connected);
            if (myContext != null)
            {
                myContext.Post(state => handler(this, args), null);
            }
            else
            {
                handler(this, args);
            }
        }

        private void RaisePageChanged()
        {
            EventHandler handler = PageChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
