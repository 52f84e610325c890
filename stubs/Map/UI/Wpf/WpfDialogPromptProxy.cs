// Stand-in for the outside framework's WPF dialog proxy (…Dalvevik.Map.UI.Wpf.WpfDialogPromptProxy).
using System.Windows;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class WpfDialogPromptProxy : IDialogPrompt
    {
        private readonly Window myWindow;

        public WpfDialogPromptProxy(Window window)
        {
            myWindow = window;
        }

        /// <summary>
        /// Returns the window's bool? DialogResult, owned by the main window when there is one.
        /// </summary>
        public object ShowModal()
        {
            if (myWindow.Owner == null && Application.Current != null && Application.Current.MainWindow != myWindow)
            {
                myWindow.Owner = Application.Current.MainWindow;
            }
            return myWindow.ShowDialog();
        }
    }
}
