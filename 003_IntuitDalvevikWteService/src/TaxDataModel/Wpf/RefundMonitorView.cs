using System;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf
{
    /// <summary>
    /// The refund monitor in the main tab bar: for each return the engine reports after its
    /// calculations, the refund or the tax due; a reset entry shows nothing.
    /// </summary>
    public class RefundMonitorView : UserControl
    {
        private readonly StackPanel myEntries = new StackPanel { Orientation = Orientation.Horizontal };

        public RefundMonitorView()
        {
            Content = myEntries;
            Loaded += delegate { TaxDataModelService.Instance.UpdateRefundMonitor += OnUpdateRefundMonitor; };
            Unloaded += delegate { TaxDataModelService.Instance.UpdateRefundMonitor -= OnUpdateRefundMonitor; };
        }

        private void OnUpdateRefundMonitor(object sender, RefundMonitorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                myEntries.Children.Clear();
                foreach (RefundMonitorEntry entry in e.RefundMonitorList)
                {
                    if (!entry.IsResetMonitor)
                    {
                        myEntries.Children.Add(new TextBlock
                        {
                            Margin = new Thickness(8, 0, 8, 0),
                            Text = entry.Description + (entry.IsTaxDue ? " tax due: $" : " refund: $") + entry.Amount
                        });
                    }
                }
            }));
        }
    }
}
