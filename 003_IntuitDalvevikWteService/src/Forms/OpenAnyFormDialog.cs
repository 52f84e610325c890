/*
 * Lets the user pick a form template and get the active return's copy of it. OpenAnyFormDialog
 * lists the presenter's templates. Accept, reached by double click, the Open button or Enter,
 * passes the selected template to the presenter. The presenter's Open returns the existing copy
 * whose address equals the template id, or has the tax data model service create one. The caller
 * reads Copy and UseLegacyPopup after ShowDialog returns OK.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// Every form the return can have, and the copy of one to open: the return's own, or a new one.
    /// </summary>
    public class OpenAnyFormPresenter
    {
        private readonly TaxReturnProject myProject;
        private readonly ITaxDataModelService myService;

        public OpenAnyFormPresenter(TaxReturnProject activeTaxReturn)
        {
            myProject = activeTaxReturn;
            // The service is the shared TaxDataModelService instance, not one passed in.
            myService = TaxDataModelService.Instance;
        }

        public IList<ContainerTemplate> Templates
        {
            get
            {
                // Each read queries the service again for the project's templates and flattens the
                // returned lists into one list.
                EnumerateContainerTemplatesContext context = new EnumerateContainerTemplatesContext(myProject.RuntimeId);
                context.TaxReturnProjectId = myProject.Id;
                return myService.EnumerateContainerTemplates(context).SelectMany(l => l.Templates).ToList();
            }
        }

        /// <summary>The return's copy of the form, made when the return has none yet.</summary>
        public ContainerCopy Open(ContainerTemplate template)
        {
            // A copy matches when its Address equals the template's Id; the first match across all
            // returned lists is used.
            ContainerCopy copy = myService.EnumerateContainerCopies(new EnumerateContainerCopiesContext(myProject))
                .SelectMany(l => l.Containers).FirstOrDefault(c => c.Address == template.Id);
            if (copy == null)
            {
                CreateContainerCopyContext context = new CreateContainerCopyContext(myProject);
                context.ContainerTemplateId = template.Id;
                copy = myService.CreateContainerCopy(context).Copy;
            }
            return copy;
        }
    }

    /// <summary>
    /// The dialog to open any form: pick one (and whether to show it in its own window).
    /// </summary>
    public class OpenAnyFormDialog : Form
    {
        private readonly ListBox myList = new ListBox();
        private readonly CheckBox myPopup = new CheckBox();

        public OpenAnyFormDialog(OpenAnyFormPresenter presenter)
        {
            Presenter = presenter;
            Text = "Open form";
            Width = 420;
            Height = 440;
            myList.Dock = DockStyle.Fill;
            myList.DisplayMember = "LongName";
            // The template list is read once, when the dialog is built.
            myList.Items.AddRange(presenter.Templates.ToArray());
            myList.DoubleClick += delegate { Accept(); };
            myPopup.Text = "Show in its own window";
            myPopup.Dock = DockStyle.Bottom;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            // Because the Cancel button has a DialogResult, it closes the modal dialog without
            // code; Open has none and closes only through Accept.
            cancel.DialogResult = DialogResult.Cancel;
            Button open = new Button();
            open.Text = "Open";
            open.Click += delegate { Accept(); };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(open);
            AcceptButton = open;
            CancelButton = cancel;
            // The list is added first so that it fills whatever space the bottom-docked checkbox
            // and button row leave.
            Controls.Add(myList);
            Controls.Add(myPopup);
            Controls.Add(buttons);
        }

        public OpenAnyFormPresenter Presenter { get; private set; }

        /// <summary>The copy to show; null when nothing was picked.</summary>
        public ContainerCopy Copy { get; private set; }

        public bool UseLegacyPopup
        {
            get { return myPopup.Checked; }
        }

        public ListBox FormList
        {
            get { return myList; }
        }

        private void Accept()
        {
            // With nothing selected, Accept does nothing: the dialog stays open and Copy stays
            // null.
            if (myList.SelectedItem != null)
            {
                Copy = Presenter.Open((ContainerTemplate)myList.SelectedItem);
                // Setting DialogResult closes the modal dialog with OK, after Copy has been set.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
