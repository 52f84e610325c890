using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for EasyStartUpgradeUC.xaml: offers the upgrade with its price; Back
    /// returns to prevView, a paid upgrade goes on to the post-payment page.
    /// </summary>
    public partial class EasyStartUpgradeUC : UserControl
    {
        public EasyStartUpgradeUC(TRMView prevView)
        {
            InitializeComponent();
            TaxReturnManagerViewModel vm = new TaxReturnManagerViewModel(TRMView.Upgrade, prevView);
            vm.SetPrices();
            this.DataContext = vm;
        }
    }
}
