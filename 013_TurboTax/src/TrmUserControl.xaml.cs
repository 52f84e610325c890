/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TurboTax
{
    /// <summary>
    /// Interaction logic for TrmUserControl.xaml
    /// </summary>
    public partial class TrmUserControl : UserControl
    {
        public TrmUserControl()
        {
            InitializeComponent();
        }
    }
}
