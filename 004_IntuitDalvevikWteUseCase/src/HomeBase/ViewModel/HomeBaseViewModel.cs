/*
 * Holds the user control that the home base displays and raises a change notification for
 * ViewContent on each set, so a bound view can swap its content.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    public class HomeBaseViewModel : ViewModelBase
    {
        #region Constructor
        public HomeBaseViewModel()
            : base()
        {
        }
        #endregion

        #region UI Properties
        private UserControl myViewContent;

        public UserControl ViewContent
        {
            get { return myViewContent; }
            set
            {
                myViewContent = value;
                // Raised on every assignment, even when the same control is assigned again.
                OnPropertyChanged("ViewContent");
            }
        }
        #endregion
    }
}
