/*
 * Follows one interview's events and republishes the step title and screens as change-notifying
 * properties for WPF binding; InterviewViewUC reacts when Screens changes.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// The interview as the WPF interview view shows it: the step's title and screen.
    /// </summary>
    public class InterviewViewModel : ViewModelBase
    {
        private readonly IInterview myInterview;
        private string myTitle;
        private Screens.Screens myScreens;

        /// <summary>A null interview means the registered interview service.</summary>
        public InterviewViewModel(IInterview interview)
        {
            // When no interview is given and none is registered, nothing is subscribed and Title
            // and Screens stay null.
            myInterview = interview ?? Ioc.TryResolve<IInterview>();
            if (myInterview != null)
            {
                myInterview.Navigated += OnNavigated;
                myInterview.CreateInterviewControls += OnCreateInterviewControls;
            }
        }

        public IInterview Interview
        {
            get { return myInterview; }
        }

        public string Title
        {
            get { return myTitle; }
            private set
            {
                myTitle = value;
                // The name passed must match the property name, or bindings miss the change.
                OnPropertyChanged("Title");
            }
        }

        public Screens.Screens Screens
        {
            get { return myScreens; }
            private set
            {
                myScreens = value;
                // InterviewViewUC compares against this exact name before showing the screens.
                OnPropertyChanged("Screens");
            }
        }

        /// <summary>Stops following the interview.</summary>
        public void Release()
        {
            // Call this when the model is dropped; until then the interview's events keep it
            // referenced and updating.
            if (myInterview != null)
            {
                myInterview.Navigated -= OnNavigated;
                myInterview.CreateInterviewControls -= OnCreateInterviewControls;
            }
        }

        private void OnNavigated(object sender, NavigationChangeEventArgs e)
        {
            Title = e.Title;
        }

        private void OnCreateInterviewControls(object sender, InterviewControlsEventArgs e)
        {
            Screens = e.InterviewScreens;
        }
    }
}
