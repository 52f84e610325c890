/*
 * Lays out a title, the side bar and a hosted WinForms screen view, and rebuilds the screen view
 * whenever the data context becomes a new InterviewViewModel. Title is bound directly, while the
 * model's Screens changes are pushed to the screen view by hand. The edit commands reuse
 * InterviewView's static helpers on the hosted screen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.SideBar;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    /// <summary>
    /// The WPF interview view: the step's title over its screen (the WinForms screen view, hosted)
    /// with the side bar (bookmarks, live community) beside it, following the InterviewViewModel
    /// that is its data context. The Edit commands act on the screen's focused box.
    /// </summary>
    public class InterviewViewUC : UserControl, ICommandTarget
    {
        private readonly TextBlock myTitle = new TextBlock { FontSize = 16, FontWeight = FontWeights.Bold, Margin = new Thickness(8) };
        private readonly WindowsFormsHost myHost = new WindowsFormsHost();
        private readonly SideBarUC mySideBar = new SideBarUC();
        private InterviewViewModel myModel;
        private InterviewScreenView myScreen;

        public InterviewViewUC()
        {
            // The binding path resolves against the DataContext, so the title follows the model's
            // Title with no handler.
            myTitle.SetBinding(TextBlock.TextProperty, "Title");
            DockPanel.SetDock(myTitle, Dock.Top);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(mySideBar, Dock.Right);
            panel.Children.Add(myTitle);
            panel.Children.Add(mySideBar);
            // The host is added last, so the DockPanel's last-child fill gives it the space the
            // title and side bar leave.
            panel.Children.Add(myHost);
            Content = panel;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old model and screen are released first, so a replaced model no longer drives a
            // disposed screen.
            if (myModel != null)
            {
                myModel.PropertyChanged -= OnModelChanged;
            }
            if (myScreen != null)
            {
                myHost.Child = null;
                myScreen.Dispose();
                myScreen = null;
            }
            myModel = DataContext as InterviewViewModel;
            if (myModel != null && myModel.Interview != null)
            {
                myScreen = new InterviewScreenView(myModel.Interview);
                myHost.Child = myScreen;
                myModel.PropertyChanged += OnModelChanged;
                // Screens set before this model arrived raised no event here, so they are shown
                // now.
                if (myModel.Screens != null)
                {
                    myScreen.ShowScreens(myModel.Screens);
                }
            }
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Screens" && myModel.Screens != null)
            {
                myScreen.ShowScreens(myModel.Screens);
            }
        }

        public bool CanExecute(string messageKey, EventArgs args)
        {
            // A null box makes EditCommand only say whether the key is an edit command.
            return myScreen != null && InterviewView.FocusedBox(myScreen) != null && InterviewView.EditCommand(messageKey, null);
        }

        public bool Execute(string messageKey, EventArgs args)
        {
            System.Windows.Forms.TextBoxBase box = myScreen == null ? null : InterviewView.FocusedBox(myScreen);
            return box != null && InterviewView.EditCommand(messageKey, box);
        }
    }
}
