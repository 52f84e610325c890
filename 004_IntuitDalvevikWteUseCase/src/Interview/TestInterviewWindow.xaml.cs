/*
 * Test window that binds its XAML to an InterviewViewModel built in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.UseCase.Interview
{
	/// <summary>
	/// Interaction logic for TestInterviewWindow.xaml
	/// </summary>
	public partial class TestInterviewWindow : Window
	{
		private InterviewViewModel myViewModel;

		public TestInterviewWindow()
		{
			this.InitializeComponent();
			// Constructed with null as its only argument; the field is used only to set
			// DataContext.
			myViewModel = new InterviewViewModel( null );
			this.DataContext = myViewModel;
		}
	}
}
