/*
 * Flattens the forms service's group copy errors into one ordered list and lets the user jump to
 * the form, line and element of any error. Errors is rebuilt on each read, so the presenter and
 * the view always work from the current error set. Navigation never opens a form itself: it raises
 * ShowForm with the error's addresses. The view fills a ListView with one row per error, keeps the
 * error in the row's Tag, and a double click hands that error back to the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The errors of the return's forms (the forms service's group copy errors) in order, and the
    /// way to the form and field of each.
    /// </summary>
    public class FormErrorPresenter
    {
        private readonly IForms myForms;

        public event EventHandler<FormsDisplayEventArgs> ShowForm;

        public FormErrorPresenter(IForms forms)
        {
            myForms = forms;
        }

        public IList<ContainerCopyErrorItem> Errors
        {
            get
            {
                // With no forms service the list is empty; a group whose ContainerCopyErrors is
                // null adds nothing. Each read builds a new list.
                return myForms == null ? new List<ContainerCopyErrorItem>() :
                    myForms.GroupCopyErrors.SelectMany(g => g.ContainerCopyErrors ?? new List<ContainerCopyErrorItem>()).ToList();
            }
        }

        public void GotoFormError(ContainerCopyErrorItem error)
        {
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.FormCopyAddress = error.Context.ActiveContainerCopyAddress;
            args.FieldIndex = error.Context.ActiveFormLineAddress;
            args.ElementIndex = error.Context.ActiveElementAddress;
            args.DisplayName = error.ContainerCopyName;
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<FormsDisplayEventArgs> handler = ShowForm;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Goes to the first error after the given place (form, field, element) in the error list's
        /// order, else round to the first error; nothing happens when there are no errors.
        /// </summary>
        public void GotoNextFormError(FormsDisplayEventArgs current)
        {
            IList<ContainerCopyErrorItem> errors = Errors;
            if (errors.Count == 0)
            {
                return;
            }
            // at ends as the index of the last error at or before the current place on the current
            // form copy, or -1 if there is none. Example: with 3 errors and current at error 2, (2
            // + 1) % 3 = 0 wraps to the first error; with at = -1 the first error is chosen.
            int at = -1;
            for (int i = 0; i < errors.Count; i++)
            {
                ActiveGroupContext place = errors[i].Context;
                // An error counts as passed when its line is earlier, or the line is the same and
                // its element is at or before the current one.
                if (current != null && place.ActiveContainerCopyAddress == current.FormCopyAddress &&
                    (place.ActiveFormLineAddress < current.FieldIndex ||
                     (place.ActiveFormLineAddress == current.FieldIndex && place.ActiveElementAddress <= current.ElementIndex)))
                {
                    at = i;
                }
            }
            GotoFormError(errors[(at + 1) % errors.Count]);
        }
    }

    /// <summary>
    /// The window listing the form errors; a double click goes to the error's field.
    /// </summary>
    public class FormErrorView : Form
    {
        private readonly ListView myList = new ListView();

        public FormErrorView(FormErrorPresenter presenter)
        {
            Presenter = presenter;
            Name = "FormErrorView";
            Text = "Form errors";
            Width = 560;
            Height = 320;
            myList.Dock = DockStyle.Fill;
            myList.View = View.Details;
            myList.FullRowSelect = true;
            myList.Columns.Add("Form", 180);
            myList.Columns.Add("Error", 340);
            myList.DoubleClick += delegate
            {
                if (myList.SelectedItems.Count > 0)
                {
                    // The Tag was set in RefreshView and holds this row's error.
                    Presenter.GotoFormError((ContainerCopyErrorItem)myList.SelectedItems[0].Tag);
                }
            };
            Controls.Add(myList);
            // Rows are filled only here and in later RefreshView calls, so new errors appear only
            // after a refresh.
            RefreshView();
        }

        public FormErrorPresenter Presenter { get; private set; }

        public ListView ErrorList
        {
            get { return myList; }
        }

        public void RefreshView()
        {
            myList.Items.Clear();
            foreach (ContainerCopyErrorItem error in Presenter.Errors)
            {
                ListViewItem item = new ListViewItem(new[] { error.ContainerCopyName, error.Description });
                item.Tag = error;
                myList.Items.Add(item);
            }
        }
    }
}
