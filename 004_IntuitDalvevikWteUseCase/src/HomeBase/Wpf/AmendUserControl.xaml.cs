/*
 * Amend screen: a user control whose DataContext is a TaxReturnManagerViewModel in Amend mode, and
 * which reports a community tag for navigation.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for AmendUserControl.xaml
    /// </summary>
    public partial class AmendUserControl : UserControl, IHomeBase, IUserControlNavigation
    {
        public AmendUserControl()
        {
            InitializeComponent();
            // Each instance gets a fresh view model, and TRMView.Amend selects its mode.
            TaxReturnManagerViewModel viewModel = new TaxReturnManagerViewModel(TRMView.Amend);
            DataContext = viewModel;
        }

        #region IUserControlNavigation Members

        public virtual string LiveCommunityTag
        {
            // Virtual, so a subclass can supply another tag; HasLiveCommunity is fixed at true.
            get { return "AmendFiledReturn"; }
        }

        public bool HasLiveCommunity
        {
            get { return true; }
        }

        #endregion
    }
}
