namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    using System.Windows.Controls;
    using Intuit.Dalvevik.Wte.UseCase.TaxReturn.ViewModel;

    /// <summary>
    /// Interaction logic for WpfTransferUserControl.xaml: hosts the prior-year transfer. It shows
    /// the pane that TransferFilesViewModel holds in TransferContent; the panes take the view model
    /// from this control's DataContext.
    /// </summary>
    public partial class WpfTransferUserControl : UserControl
    {
        public WpfTransferUserControl()
        {
            InitializeComponent();
            DataContext = new TransferFilesViewModel();
        }
    }
}
