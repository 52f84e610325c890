namespace TurboTax
{
    /// <summary>
    /// Interaction logic for MainWin.xaml
    /// </summary>
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using System.Windows.Forms;
    using System.Xml.XPath;


    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.UI;
    using TurboTax.ViewModel;

    using Intuit.Dalvevik.Wte.Service;

    public partial class MainWin : Window, IMainView
    {
        MainViewModel myMainViewModel;
        MainTabBar myTabNavBar;

        // Splash window update callbacks
        private Action<string> myUpdateSplashStatus;
        private Action myCloseSplash;

        private CommandLineArguments myArgs;
        WinFormShim myShim;

        /// <summary>
        /// The splash callbacks may be null; closeSplash is checked before use in Window_Loaded.
        /// </summary>
        public MainWin(string[] cmdLineArgs, System.Windows.Forms.IWin32Window splashWindow, Action<string> updateSplashStatus, Action closeSplash)
        {
            myUpdateSplashStatus = updateSplashStatus;
            myCloseSplash = closeSplash;

            myArgs = new CommandLineArguments(cmdLineArgs);

            InitializeComponent();
            myMainViewModel = new MainViewModel(this);
            DataContext = myMainViewModel;

            // Initialize the view model
            myMainViewModel.Initialize(splashWindow, myUpdateSplashStatus);

            // Do not need to hook listeners for main tab-bar with ViewModel, because we deemed it unnecessary to go through ViewModel. Just use regular Event/Handler.
            myTabNavBar = new MainTabBar();
            myTabNavBar.Initialize(myMainViewModel);

            // Restore the window position saved during the previous close (if any)
            MainWindowPosition.RestorePosition(this);

      
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Hack!!!! If we are running on XP we are not certain that we can use direct X
            //but we don't get an error or event that we can response to. Unless we force the render mode to software
            //this will cause the application to crash without warning
            //This code forces the mode when running on winXP
            //If this doesn't work it could generate a WPFException!
            if (OSInfo.IsXP)
            {
                // The cast yields null when the window has no presentation source yet, so the
                // render mode is then left unchanged.
                HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
                if (source != null)
                {
                    HwndTarget target = source.CompositionTarget;
                    target.RenderMode = RenderMode.SoftwareOnly;
                }
            }


            // Allows the ViewModel to set pointers to visual elements and add listeners as needed
            myMainViewModel.Loaded();


            // Don't waste time loading this in the Designer
            if (!myMainViewModel.IsInDesignMode)
            {
                // Inserting at index 0 places the tab bar ahead of the inner content grid in the
                // children list; it lands in row 0 because it sets no Grid.Row, and that row is
                // sized Auto so it takes only the tab bar's height.
                this.contentGrid.Children.Insert(0, myTabNavBar); 
            }

            // Load the automation script named on the command line
            AutomationDriver driver = new AutomationDriver();
            driver.LoadScriptFromFile(myArgs.GetAutomationScript());

            // pass non-null command if we should evaluate the script
            if (driver.HasCommand)
            {
                myMainViewModel.AutomationScriptDriver = driver;
            }
            // Queued rather than called directly, so command-line processing runs after this
            // Loaded handler returns and the window has been shown; the splash is closed below
            // before it starts.
            this.Dispatcher.BeginInvoke(new Action(AutoRecovery), DispatcherPriority.Normal);
 
            // Close the splash window...

            if(myCloseSplash != null)
            {
                myCloseSplash();
            }

            
        }

        void AutoRecovery()
        {
            myArgs.ProcessCommandLineArguments();
            // Cleared after processing so the arguments are handled only once; nothing may read
            // myArgs after this point.
            myArgs = null;
            
        }

        

        void Window_Closing(object sender, CancelEventArgs e)
        {
            // Save the window position so it can be persisted
            MainWindowPosition.PersistPosition(this);

            // Invoke the view model's close callback, given close was requested
            e.Cancel = !myMainViewModel.Closing();
        }

        #region IMainView Members

        public void CloseApp()
        {
            Close();
        }

        public void SetFormListContent(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                // Auto width lets the column shrink to its content, which is collapsed, so the
                // form list takes no space.
                this.formsGridColumn.Width = new GridLength(1, GridUnitType.Auto);    // hide the form list
                this.treeHostPanel.Visibility = Visibility.Collapsed;
                this.mainGridSplitter.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The same 200* star weight the XAML declares, giving the form list 200 of every
                // 1000 shares against the 800* content column.
                this.formsGridColumn.Width = new GridLength(200, GridUnitType.Star); // restore the Forms Grid Column to its usable width
                this.treeHostPanel.Visibility = Visibility.Visible;
                this.mainGridSplitter.Visibility = Visibility.Visible;
                this.treeArea.Child = control;
            }
        }

        public System.Windows.Controls.MenuItem FileMenuItem
        {
            get 
            {
                return this.fileMenuItem;
            }
        }       

        #endregion

        public System.Windows.Forms.IWin32Window GetWindowHandle()
        {
            // A new shim is made on every call and replaces the one held before.
            myShim = new WinFormShim(this);
            return myShim;
        }
            
    }
}
