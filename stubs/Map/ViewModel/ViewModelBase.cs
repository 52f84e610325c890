// Stand-in for the outside framework's view-model base (…Dalvevik.Map.ViewModel.ViewModelBase).
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True while a designer, not the program, created the view-model (read without WPF, so
        /// view-models also load where WPF does not).
        /// </summary>
        public bool IsInDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
