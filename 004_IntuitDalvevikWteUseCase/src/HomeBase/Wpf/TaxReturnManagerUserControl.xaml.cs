/*
 * The default home page. It gives the page a TaxReturnManagerViewModel in Normal view and tells
 * the navigation host, through IUserControlNavigation, that the page has a live community under
 * the welcome dialog tag.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for TaxReturnManagerUserControl.xaml: the default home page, listing the
    /// returns on TRMView.Normal.
    /// </summary>
    public partial class TaxReturnManagerUserControl : UserControl, IHomeBase, IUserControlNavigation
    {
        public TaxReturnManagerUserControl()
        {
            InitializeComponent();
            // Each control instance builds its own view model, after the XAML is loaded.
            DataContext = new TaxReturnManagerViewModel(TRMView.Normal);
        }

        #region IUserControlNavigation Members

        public string LiveCommunityTag
        {
            get { return HomeBaseConst.WelcomeDialogTag; }
        }

        public bool HasLiveCommunity
        {
            get { return true; }
        }

        #endregion
    }
}
