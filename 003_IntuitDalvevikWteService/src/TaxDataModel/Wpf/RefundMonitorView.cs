/*
 * Keeps a horizontal row of text entries in step with the engine's refund monitor reports. The
 * view listens to the data-model service's UpdateRefundMonitor event only while it is loaded. On
 * each report it throws away the row and rebuilds it on its dispatcher thread. Clicks do no work
 * here; they are passed to the host through FederalTaxSummary and DownloadState.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Delivery;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf
{
    /// <summary>
    /// The refund monitor in the main tab bar: for each return the engine reports after its
    /// calculations, the refund or the tax due; a reset entry shows nothing. A click on the federal
    /// entry asks for the federal tax summary; while states wait for payment, a last entry offers
    /// their download (purchase first).
    /// </summary>
    public class RefundMonitorView : UserControl
    {
        private readonly StackPanel myEntries = new StackPanel { Orientation = Orientation.Horizontal };

        public event EventHandler FederalTaxSummary;

        public event EventHandler<StateFulfillEventArgs> DownloadState;

        public RefundMonitorView()
        {
            Content = myEntries;
            // The handler is removed again on Unloaded, so the service's event stops holding an
            // unloaded view.
            Loaded += delegate { TaxDataModelService.Instance.UpdateRefundMonitor += OnUpdateRefundMonitor; };
            Unloaded += delegate { TaxDataModelService.Instance.UpdateRefundMonitor -= OnUpdateRefundMonitor; };
        }

        private void OnUpdateRefundMonitor(object sender, RefundMonitorEventArgs e)
        {
            // BeginInvoke queues the rebuild on the view's dispatcher, because WPF controls may
            // only be changed there. It returns without waiting for the rebuild.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Each report replaces every entry; nothing from an earlier report is kept.
                myEntries.Children.Clear();
                foreach (RefundMonitorEntry entry in e.RefundMonitorList)
                {
                    if (!entry.IsResetMonitor)
                    {
                        // For example, "Federal", not tax due, with an Amount of 1200 gives
                        // "Federal refund: $1200".
                        TextBlock text = Entry(entry.Description + (entry.IsTaxDue ? " tax due: $" : " refund: $") + entry.Amount);
                        if (entry.IsFederal)
                        {
                            text.MouseLeftButtonUp += delegate { Raise(FederalTaxSummary, EventArgs.Empty); };
                        }
                    }
                }
                IList<string> waiting = eDelivery.Instance.NeedEntitlementStates;
                if (waiting.Count > 0)
                {
                    // The state list is copied now, so the click passes the states waiting at this
                    // report.
                    StateFulfillEventArgs states = new StateFulfillEventArgs { StateList = new List<string>(waiting) };
                    Entry("Download states: " + string.Join(", ", waiting)).MouseLeftButtonUp += delegate
                    {
                        // The handler is read into a local before the null check and the call.
                        EventHandler<StateFulfillEventArgs> handler = DownloadState;
                        if (handler != null)
                        {
                            handler(this, states);
                        }
                    };
                }
            }));
        }

        private TextBlock Entry(string text)
        {
            // The block is added to the row here, so callers only wire its click.
            TextBlock block = new TextBlock { Margin = new Thickness(8, 0, 8, 0), Text = text, Cursor = Cursors.Hand };
            myEntries.Children.Add(block);
            return block;
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
