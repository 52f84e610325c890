/*
 * Builds the supporting details window: ItemizationViewModel turns the Help and Print buttons into
 * events, and ItemizationWindow lays out those buttons under an empty ContentPanel that the caller
 * fills with the itemization form. Neither class handles a request itself. Whoever subscribes to
 * RequestItemizationHelp or RequestPrintItemization does the work, and with no subscriber the
 * buttons do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Help;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// The commands of the supporting details (itemization) window.
    /// </summary>
    public class ItemizationViewModel : ViewModelBase
    {
        public event EventHandler<DisplayHelpEventArgs> RequestItemizationHelp;
        public event EventHandler<EventArgs> RequestPrintItemization;

        public ItemizationViewModel(string formAddress)
        {
            FormAddress = formAddress;
            HelpCommand = new RelayCommand(() =>
            {
                // The delegate is copied to a local before the null check, so a handler removed
                // between the check and the call cannot leave a null to invoke.
                EventHandler<DisplayHelpEventArgs> handler = RequestItemizationHelp;
                if (handler != null)
                {
                    handler(this, new DisplayHelpEventArgs { Type = HelpType.TaxHelpType, ScreenId = FormAddress });
                }
            });
            PrintCommand = new RelayCommand(() =>
            {
                EventHandler<EventArgs> handler = RequestPrintItemization;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        public string FormAddress { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }
    }

    /// <summary>
    /// The supporting details window: the itemization form (put into ContentPanel) with Help,
    /// Print and Close.
    /// </summary>
    public class ItemizationWindow : Window
    {
        public ItemizationWindow(string formAddress, IFormInteractionModel interactionModel)
        {
            Title = "Supporting details";
            Width = 640;
            Height = 480;
            ViewModel = new ItemizationViewModel(formAddress);
            // The view model is created first because its commands must exist before the buttons
            // below bind to them; it also serves as the DataContext.
            DataContext = ViewModel;
            ContentPanel = new Border();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(new Button { Content = "Help", Margin = new Thickness(4), Command = ViewModel.HelpCommand });
            buttons.Children.Add(new Button { Content = "Print", Margin = new Thickness(4), Command = ViewModel.PrintCommand });
            // IsCancel makes Escape click this button, and its Click handler closes the window;
            // Help and Print leave the window open.
            Button close = new Button { Content = "Close", Margin = new Thickness(4), IsCancel = true };
            close.Click += delegate { Close(); };
            buttons.Children.Add(close);
            DockPanel.SetDock(buttons, Dock.Bottom);
            // The buttons are docked to the bottom and added first; ContentPanel is added last, so
            // as the DockPanel's last child it takes all the remaining space.
            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(ContentPanel);
            Content = panel;
        }

        public Border ContentPanel { get; private set; }

        public ItemizationViewModel ViewModel { get; private set; }
    }
}
