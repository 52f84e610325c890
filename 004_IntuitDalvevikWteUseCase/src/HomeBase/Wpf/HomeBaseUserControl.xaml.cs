/*
 * Home base screen: a plain user control that binds its XAML to a new HomeBaseViewModel created
 * for each instance.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
    /// <summary>
    /// Interaction logic for HomeBaseUserControl.xaml
    /// </summary>
    public partial class HomeBaseUserControl : UserControl
    {
        public HomeBaseUserControl()
        {
            InitializeComponent();
            // Unlike the Amend and Extend controls, this one implements no navigation interfaces.
            HomeBaseViewModel viewModel = new HomeBaseViewModel();
            DataContext = viewModel;
        }
    }
} 
