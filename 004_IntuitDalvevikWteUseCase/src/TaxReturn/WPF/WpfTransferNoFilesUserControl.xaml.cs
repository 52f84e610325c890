namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WpfTransferNoFilesUserControl.xaml: shown when no transferable return
    /// was found; Continue browses for a file (Yes) or skips the transfer (No).
    /// </summary>
    public partial class WpfTransferNoFilesUserControl : UserControl
    {
        public WpfTransferNoFilesUserControl()
        {
            InitializeComponent();
        }
    }
}
