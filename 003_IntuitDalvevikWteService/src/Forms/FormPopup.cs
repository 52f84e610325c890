/*
 * Shows a form in its own window by reusing the control of an IFormsViewControlAccessor, with a
 * Close and a Print button under it. The accessor is pointed at the form, field and element before
 * its Control is taken. Print prints nothing here: it goes through FormPopupPresenter, which
 * raises RequestPrintForm for whoever subscribed through Presenter. Close ends a modal window with
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The requests of a form shown in its own window.
    /// </summary>
    public class FormPopupPresenter
    {
        public event EventHandler<EventArgs> RequestPrintForm;

        public void PrintForm()
        {
            // Copying the handler keeps the null check and the call on the same delegate even if a
            // subscriber detaches meanwhile.
            EventHandler<EventArgs> handler = RequestPrintForm;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A form shown in its own window (the legacy popup): the accessor's form view at the field,
    /// with Print and Close.
    /// </summary>
    public class FormPopup : Form
    {
        public FormPopup(IFormsViewControlAccessor formAccessor, string formAddress, int fieldIndex, int elementIndex, string displayName)
        {
            Presenter = new FormPopupPresenter();
            Text = displayName;
            Width = 480;
            Height = 520;
            // Set before Control is read, so the accessor already has the form and field when it
            // hands out the view.
            formAccessor.FormAddress = formAddress;
            formAccessor.FieldIndex = fieldIndex;
            formAccessor.ElementIndex = elementIndex;
            Control view = formAccessor.Control;
            view.Dock = DockStyle.Fill;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // Right-to-left flow with Close added first puts Close at the right edge and Print to
            // its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            Button close = new Button();
            close.Text = "Close";
            close.DialogResult = DialogResult.Cancel;
            Button print = new Button();
            print.Text = "Print";
            print.Click += delegate { Presenter.PrintForm(); };
            buttons.Controls.Add(close);
            buttons.Controls.Add(print);
            CancelButton = close;

            // The view is added before the bottom-docked panel, and WinForms docks the later-added
            // panel first, so the view fills only the space above the buttons.
            Controls.Add(view);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Created in the constructor, so callers can attach to RequestPrintForm right after
        /// constructing the popup.
        /// </summary>
        public FormPopupPresenter Presenter { get; private set; }
    }
}
