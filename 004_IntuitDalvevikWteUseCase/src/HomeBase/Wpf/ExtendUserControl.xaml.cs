/*
 * Extend screen: a user control whose DataContext is a TaxReturnManagerViewModel in Extend mode,
 * and which reports a community tag for navigation.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for ExtendUserControl.xaml
    /// </summary>
    public partial class ExtendUserControl : UserControl, IHomeBase, IUserControlNavigation
    {
        public ExtendUserControl()
        {
            InitializeComponent();
            // Each instance gets a fresh view model, and TRMView.Extend selects its mode.
            TaxReturnManagerViewModel viewModel = new TaxReturnManagerViewModel(TRMView.Extend);
            DataContext = viewModel;
        }

        #region IUserControlNavigation Members

        public virtual string LiveCommunityTag
        {
            // Virtual, so a subclass can supply another tag; HasLiveCommunity is fixed at true.
            get { return "ExtendReturn"; }
        }

        public bool HasLiveCommunity
        {
            get { return true; }
        }

        #endregion
    }
}
