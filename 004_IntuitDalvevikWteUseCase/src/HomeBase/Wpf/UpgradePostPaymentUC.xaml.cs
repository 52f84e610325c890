/*
 * Hosts the post-payment view and binds it to a TaxReturnManagerViewModel in PostPayment mode that
 * carries the view shown before, so the view model knows where the user came from.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for UpgradePostPaymentUC.xaml
    /// </summary>
    public partial class UpgradePostPaymentUC : UserControl
    {
        public UpgradePostPaymentUC(TRMView prevView)
        {
            InitializeComponent();
            TaxReturnManagerViewModel vm = new TaxReturnManagerViewModel(TRMView.PostPayment,prevView);
            this.DataContext = vm;
        }
    }
}
