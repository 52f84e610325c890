/*
 * Code-behind for a WPF user control that adds no logic beyond loading the layout declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    /// <summary>
    /// Interaction logic for WpfTransferReportUserControl.xaml
    /// </summary>
    public partial class WpfTransferReportUserControl : UserControl
    {
        public WpfTransferReportUserControl()
        {
            // Builds the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
