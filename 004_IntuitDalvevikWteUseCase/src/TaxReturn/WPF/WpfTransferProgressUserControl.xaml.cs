/*
 * Shows the transfer progress pane. When its storyboard completes, it sets the view model's title
 * and starts a 2-second WinForms timer. On the first tick it stops the timer and calls
 * TransferProgressCompleted, which replaces this pane with a report pane.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn.ViewModel;
using System.Windows.Controls.Primitives;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using System.Windows.Media.Animation;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
    /// <summary>
    /// Interaction logic for WpfTransferProgressUserControl.xaml
    /// </summary>
    public partial class WpfTransferProgressUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// One WinForms timer per control delays the switch to the report pane.
        /// </summary>
        Timer myTimer = new Timer();

        public WpfTransferProgressUserControl()
        {
            InitializeComponent();
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            TransferFilesViewModel TransferFilesViewModel = DataContext as TransferFilesViewModel;
            if (TransferFilesViewModel != null)
            {
                TransferFilesViewModel.Title = "Transfer Completed.";
                myTimer.Tick += new EventHandler(myTimer_Tick);
                // 2000 ms, so the completed title stays visible for 2 seconds.
                myTimer.Interval = 2000;
                myTimer.Start();
            }
        }

        private void myTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer on the first tick keeps the completion call from repeating.
            myTimer.Stop();
            TransferFilesViewModel TransferFilesViewModel = DataContext as TransferFilesViewModel;
            if (TransferFilesViewModel != null)
            {
                TransferFilesViewModel.TransferProgressCompleted();
            }
        }
    }
}
