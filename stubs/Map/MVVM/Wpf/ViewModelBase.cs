// Stand-in for the outside framework's older view-model base (…Dalvevik.Map.MVVM.Wpf.ViewModelBase),
// the same contract as …Map.ViewModel.ViewModelBase.
namespace Intuit.Dalvevik.Map.MVVM.Wpf
{
    public abstract class ViewModelBase : Intuit.Dalvevik.Map.ViewModel.ViewModelBase
    {
    }
}
