/*
 * Fills a list once, at construction, from the presenter's RemovableCopies. Each item is a
 * GroupCopy shown by its Address. Remove with a selection asks the presenter to take that copy out
 * and closes the dialog with OK. Without a selection, the click does nothing. The list is a
 * snapshot and is not refreshed while the dialog is open.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Lists the state and city returns of the return; Remove takes the selected one out of it.
    /// </summary>
    public class RemoveGroupCopyView : Form
    {
        private readonly GroupCopyPresenter myPresenter;
        private readonly ListBox copyList = new ListBox();
        private readonly Button removeButton = new Button();
        private readonly Button cancelButton = new Button();

        public RemoveGroupCopyView(GroupCopyPresenter presenter)
        {
            myPresenter = presenter;
            Text = "Remove State Return";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 220);

            copyList.SetBounds(12, 12, 336, 160);
            // The items are the GroupCopy objects themselves, so the selection can be cast back;
            // only the text shown comes from their Address property.
            copyList.DisplayMember = "Address";
            // RemovableCopies queries the service each time it is read; it is read once here.
            foreach (GroupCopy copy in presenter.RemovableCopies)
            {
                copyList.Items.Add(copy);
            }

            removeButton.Text = "Remove";
            removeButton.SetBounds(176, 182, 80, 26);
            removeButton.Click += delegate
            {
                // SelectedItem is null when nothing is chosen, for example when the list is empty.
                if (copyList.SelectedItem != null)
                {
                    myPresenter.Remove((GroupCopy)copyList.SelectedItem);
                    DialogResult = DialogResult.OK;
                }
            };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(268, 182, 80, 26);
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { copyList, removeButton, cancelButton });
            // No AcceptButton is set, so Enter never removes a copy, while Escape cancels.
            CancelButton = cancelButton;
        }
    }
}
