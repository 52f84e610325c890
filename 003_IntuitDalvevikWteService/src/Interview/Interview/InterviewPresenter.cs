using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Help;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview
{
    /// <summary>
    /// The step-by-step interview for its views: starts and pauses the interview service
    /// (IInterview, registered by the engine side), tells the controller when a view is to be made
    /// or destroyed, tells every listener of the service mediator where the interview went, and
    /// passes the views' requests (help, forms, live community, split view) on to the controller.
    /// </summary>
    public class InterviewPresenter
    {
        private IInterview myInterview;
        private string myPlace;

        public event EventHandler<EventArgs> CreateView;
        public event EventHandler<EventArgs> DestroyView;
        public event EventHandler<EventArgs> SendKeywordSearchFeedback;
        public event EventHandler<EventArgs> OpenLiveCommunity;
        public event EventHandler<EventArgs> ShowMoreInfoHelp;
        public event EventHandler<EventArgs> SwitchToInterview;
        public event EventHandler<SwitchToSplitModeEventArgs> ShowSplitMode;
        public event EventHandler<SwitchToSplitModeEventArgs> EndSplitMode;
        public event EventHandler<DisplayHelpEventArgs> DisplayHelp;
        public event EventHandler<EventArgs> GoToFormsMode;

        public bool EnableSearch { get; set; }
        public bool ShowDebugInfo { get; set; }
        public bool ShowDebugToolTipInfo { get; set; }

        /// <summary>The interview service; found on first use.</summary>
        public IInterview Interview
        {
            get
            {
                if (myInterview == null)
                {
                    myInterview = Ioc.Resolve<IInterview>();
                    myInterview.CreateView += delegate { Raise(CreateView, EventArgs.Empty); };
                    myInterview.DestroyView += delegate { Raise(DestroyView, EventArgs.Empty); };
                    myInterview.Navigated += OnNavigated;
                    myInterview.TaxFormViewChanged += OnTaxFormViewChanged;
                }
                return myInterview;
            }
        }

        public void StartEasyStep(EasyStepMode mode)
        {
            Interview.StartEasyStep(mode);
        }

        public void SuspendEasyStep()
        {
            Interview.SuspendEasyStep();
        }

        public void ResumeEasyStep()
        {
            Interview.ResumeEasyStep();
        }

        public void ShowTopicList()
        {
            Interview.ShowTopicList();
        }

        public void JumpToEasyStep(string epMapId, string epPoint)
        {
            Interview.JumpToEasyStep(epMapId, epPoint);
        }

        /// <summary>Help on the step shown.</summary>
        public void RequestHelp(string screenId)
        {
            DisplayHelpEventArgs args = new DisplayHelpEventArgs();
            args.Type = HelpType.Interview;
            args.ScreenId = screenId;
            Raise(DisplayHelp, args);
        }

        public void RequestMoreInfo()
        {
            Raise(ShowMoreInfoHelp, EventArgs.Empty);
        }

        public void RequestLiveCommunity()
        {
            Raise(OpenLiveCommunity, EventArgs.Empty);
        }

        public void RequestSearchFeedback()
        {
            Raise(SendKeywordSearchFeedback, EventArgs.Empty);
        }

        /// <summary>A topic was picked from the topic list: the interview is to be shown.</summary>
        public void ActivateTopic(string name)
        {
            new TabPresenter().ActivateTopic(name, true);
            Raise(SwitchToInterview, EventArgs.Empty);
        }

        /// <summary>
        /// Tells where the interview went: when it entered another topic of the outline (as the
        /// outline tree tells it), the path to the current item with the title and the community
        /// tags; then, for a step, its topic and entry point.
        /// </summary>
        private void OnNavigated(object sender, NavigationChangeEventArgs e)
        {
            IOutline outline = Ioc.TryResolve<IOutline>();
            ICollection<OutlineItem> path = outline == null ? null : outline.CurrentItemHierarchy;
            string place = path == null ? null : path.Select(i => i.Identifier).FirstOrDefault();
            if (place != myPlace)
            {
                myPlace = place;
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new InterviewNavigationEventArgs(path, e.Title, e.LiveCommunityTags));
            }
            EZStepChangeEventArgs step = e as EZStepChangeEventArgs;
            if (step != null)
            {
                ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new EZStepNavigationEventArgs(step.TopicId, step.EntryPointId, step.Title));
            }
        }

        private void OnTaxFormViewChanged(object sender, TaxFormViewChangedEventArgs e)
        {
            switch (e.ViewState)
            {
                case TaxFormViewChangedEventArgs.TaxFormViewState.FormSplitViewMode:
                    Raise(ShowSplitMode, new SwitchToSplitModeEventArgs(true));
                    break;
                case TaxFormViewChangedEventArgs.TaxFormViewState.EndFormSplitViewMode:
                    Raise(EndSplitMode, new SwitchToSplitModeEventArgs(true));
                    break;
                case TaxFormViewChangedEventArgs.TaxFormViewState.DisplayForm:
                    Raise(GoToFormsMode, EventArgs.Empty);
                    break;
            }
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
