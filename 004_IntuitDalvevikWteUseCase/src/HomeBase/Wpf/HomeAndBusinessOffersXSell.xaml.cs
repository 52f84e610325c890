/*
 * Backs a WPF user control whose visual content comes from its XAML markup; the code adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Media.Effects;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    public partial class HomeAndBusinessOffersXSell : UserControl
    {
        public HomeAndBusinessOffersXSell()
        {
            // Loads the XAML-defined content; without this call the control would show nothing.
            InitializeComponent();
        }
    }
}
