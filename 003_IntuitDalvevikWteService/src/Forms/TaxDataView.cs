/*
 * Shows the return's tax data values and leads from one to its source. TaxDataListPresenter reads
 * the items from the ITaxDataService resolved at construction. It turns a chosen item into a
 * ShowForm request placed at its field, or into a jump to its interview step. TaxDataView fills a
 * three-column list once when built, keeping each TaxDataItem in its row's Tag. Its Help and Go to
 * interview buttons only raise events, while JumpToInterview does the jump and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The values of the return ("my tax data") and the ways to where each comes from: its form,
    /// or the interview step that asks for it.
    /// </summary>
    public class TaxDataListPresenter
    {
        private readonly ITaxDataService myService;

        public event EventHandler<FormsDisplayEventArgs> ShowForm;

        public TaxDataListPresenter(ITaxDataService service)
        {
            myService = service;
        }

        public ICollection<TaxDataItem> Items
        {
            // With no service, an empty list is returned, so the view shows no rows.
            get { return myService == null ? new List<TaxDataItem>() : myService.TaxDataSourceList; }
        }

        public void ShowItemForm(TaxDataItem item)
        {
            // The arguments carry the item's field and element indices, so the request names the
            // exact field that holds the value.
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.FormCopyAddress = item.FormAddress;
            args.FieldIndex = item.FieldIndex;
            args.ElementIndex = item.ElementIndex;
            args.DisplayName = item.FormName;
            EventHandler<FormsDisplayEventArgs> handler = ShowForm;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void GoToInterview(TaxDataItem item)
        {
            // Does nothing when there is no service or the item has no associated interview step.
            if (myService != null && item.HasAssociatedInterview)
            {
                myService.GoToInterview(item);
            }
        }
    }

    /// <summary>
    /// The "my tax data" window: a double click shows the value's form, "Go to interview" the step
    /// that asks for the selected value.
    /// </summary>
    public class TaxDataView : Form
    {
        private readonly ListView myList;

        public event EventHandler<EventArgs> TaxDataHelp;
        public event EventHandler<EventArgs> TaxDataSwitchToInterview;

        public TaxDataView()
        {
            TaxDataListPresenter = new TaxDataListPresenter(Ioc.TryResolve<ITaxDataService>());
            Text = "My tax data";
            Width = 600;
            Height = 420;
            // The rows are filled once here; the list is not refreshed later.
            myList = SummaryList.Create("Form", "Item", "Value");
            foreach (TaxDataItem data in TaxDataListPresenter.Items)
            {
                ListViewItem item = new ListViewItem(new[] { data.FormName, data.FieldName, data.ValueName });
                // The Tag keeps the item so that SelectedItem can hand it back to the presenter.
                item.Tag = data;
                myList.Items.Add(item);
            }
            myList.DoubleClick += delegate
            {
                if (SelectedItem != null)
                {
                    TaxDataListPresenter.ShowItemForm(SelectedItem);
                }
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // With right-to-left flow, the first button added, Close, sits at the right edge.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Controls.Add(Command("Close", delegate { Close(); }));
            // This button only raises TaxDataSwitchToInterview for a subscriber; it does not call
            // JumpToInterview itself.
            buttons.Controls.Add(Command("Go to interview", delegate { Raise(TaxDataSwitchToInterview); }));
            buttons.Controls.Add(Command("Help", delegate { Raise(TaxDataHelp); }));
            Controls.Add(myList);
            Controls.Add(buttons);
        }

        public TaxDataListPresenter TaxDataListPresenter { get; private set; }

        public ListView DataList
        {
            get { return myList; }
        }

        private TaxDataItem SelectedItem
        {
            // Only the first selected row counts; with no selection, the result is null.
            get { return myList.SelectedItems.Count == 0 ? null : (TaxDataItem)myList.SelectedItems[0].Tag; }
        }

        /// <summary>Takes the interview to the step of the selected value and closes the window.</summary>
        public void JumpToInterview()
        {
            if (SelectedItem != null)
            {
                TaxDataListPresenter.GoToInterview(SelectedItem);
            }
            // The window closes whether or not a row was selected.
            Close();
        }

        private static Button Command(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            return button;
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
