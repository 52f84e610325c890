namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WpfTransferPostPaymentUserControl.xaml: shown after a paid upgrade;
    /// Continue goes back to where the upgrade was asked for.
    /// </summary>
    public partial class WpfTransferPostPaymentUserControl : UserControl
    {
        public WpfTransferPostPaymentUserControl()
        {
            InitializeComponent();
        }
    }
}
