/*
 * Lists the active return's form copies and asks the owner to show one. OpenFormsView fills its
 * list from OpenFormsPresenter.Forms and refills it whenever the presenter raises Refreshed. A
 * double click or a newly added form goes through Select, which raises ShowForm with the copy's
 * address and short name. Adding a form runs OpenAnyFormDialog on the active return, then
 * refreshes the list before showing the new copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The forms of the active return and the request to show one.
    /// </summary>
    public class OpenFormsPresenter
    {
        private readonly ITaxDataModelService myService;

        public event EventHandler<FormsDisplayEventArgs> ShowForm;
        public event EventHandler<EventArgs> Refreshed;

        public OpenFormsPresenter(ITaxDataModelService service)
        {
            myService = service;
        }

        /// <summary>The forms of the active return; none when no return is open.</summary>
        public IList<ContainerCopy> Forms
        {
            get
            {
                TaxReturnProject project = myService.ActiveTaxReturnProject;
                // Each read queries the service again; with no active return, an empty list is
                // returned instead.
                return project == null ? new List<ContainerCopy>() :
                    myService.EnumerateContainerCopies(new EnumerateContainerCopiesContext(project)).SelectMany(l => l.Containers).ToList();
            }
        }

        public void ForceRefresh()
        {
            EventHandler<EventArgs> handler = Refreshed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Select(ContainerCopy copy)
        {
            // Only the address and name are set here; the field and element indices are left
            // unset.
            FormsDisplayEventArgs args = new FormsDisplayEventArgs();
            args.FormCopyAddress = copy.Address;
            args.DisplayName = copy.ShortName;
            EventHandler<FormsDisplayEventArgs> handler = ShowForm;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    /// <summary>
    /// The list of the return's forms beside the form tabs; a double click shows the form.
    /// </summary>
    public class OpenFormsView : UserControl
    {
        private readonly ListBox myList = new ListBox();

        public OpenFormsView()
        {
            Presenter = new OpenFormsPresenter(TaxDataModelService.Instance);
            // The view refills only on Refreshed, so the list is current as of construction or the
            // last ForceRefresh.
            Presenter.Refreshed += delegate { Fill(); };
            myList.Dock = DockStyle.Fill;
            myList.DisplayMember = "LongName";
            myList.DoubleClick += delegate
            {
                if (myList.SelectedItem != null)
                {
                    Presenter.Select((ContainerCopy)myList.SelectedItem);
                }
            };
            Button add = new Button();
            add.Text = "Add a form";
            add.Dock = DockStyle.Bottom;
            add.Click += delegate { ShowAddFormDialog(); };
            Controls.Add(myList);
            Controls.Add(add);
            Fill();
        }

        public OpenFormsPresenter Presenter { get; private set; }

        /// <summary>Picks a form to add to the return; the added form is shown.</summary>
        public void ShowAddFormDialog()
        {
            TaxReturnProject project = TaxDataModelService.Instance.ActiveTaxReturnProject;
            // Without an active return, no dialog is shown.
            if (project == null)
            {
                return;
            }
            using (OpenAnyFormDialog dialog = new OpenAnyFormDialog(new OpenAnyFormPresenter(project)))
            {
                // The copy is compared with its default value, so a dialog closed with OK but
                // without a copy shows nothing.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.Copy != default(ContainerCopy))
                {
                    // Refreshing first puts the new copy in the list before the owner is asked to
                    // show it.
                    Presenter.ForceRefresh();
                    Presenter.Select(dialog.Copy);
                }
            }
        }

        private void Fill()
        {
            // The list is cleared and rebuilt, so the current selection is lost on each refresh.
            myList.Items.Clear();
            myList.Items.AddRange(Presenter.Forms.ToArray());
        }
    }
}
