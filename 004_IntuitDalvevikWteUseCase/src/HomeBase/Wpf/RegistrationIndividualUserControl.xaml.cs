
/*
 * Sets up the individual registration view, binds it to its own new view model, and always reports
 * a live community with a fixed tag.
 */
namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.Wpf
{
	/// <summary>
	/// Interaction logic for RegistrationIndividualUserControl.xaml
	/// </summary>
	public partial class RegistrationIndividualUserControl : IHomeBase, IUserControlNavigation
	{
		public RegistrationIndividualUserControl()
		{
			InitializeComponent();

			// Each control instance creates its own view model, so no state is shared between
			// instances.
			var viewModel = new ViewModel.RegistrationIndividualViewModel();
			DataContext = viewModel;
		}
        public string LiveCommunityTag { get { return "KeepUpToDateWithTaxLaw"; } }
        public bool HasLiveCommunity { get { return true; } }
    }
}
