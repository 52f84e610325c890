namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
	using System.Windows;
	using System.Windows.Controls;
	
    public partial class WpfTransferUpgradeUserControl : UserControl
    {
        #region Fields

        #endregion
        #region Construcotr

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfTransferUpgradeUserControl"/> class.
        /// </summary>
        public WpfTransferUpgradeUserControl()
        {
            // Loads the XAML layout, which creates TransferContinueButton. Call this before using
            // the button.
            InitializeComponent();
        }

		#endregion
    }
}
