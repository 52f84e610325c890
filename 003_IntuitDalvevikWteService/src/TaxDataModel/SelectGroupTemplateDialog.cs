using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Asks which template a new return is made from. With only one template to offer, Template
    /// is that one from the start and the dialog need not be shown.
    /// </summary>
    public class SelectGroupTemplateDialog : Form
    {
        private readonly ListBox templateList = new ListBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public SelectGroupTemplateDialog(TaxReturnPresenter presenter)
        {
            Text = "New Tax Return";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 220);

            IList<GroupTemplate> templates = presenter.GroupTemplates;
            if (templates.Count == 1)
            {
                Template = templates[0];
            }
            templateList.SetBounds(12, 12, 336, 160);
            templateList.DisplayMember = "LongName";
            foreach (GroupTemplate template in templates)
            {
                templateList.Items.Add(template);
            }

            okButton.Text = "OK";
            okButton.SetBounds(176, 182, 80, 26);
            okButton.Click += delegate
            {
                if (templateList.SelectedItem != null)
                {
                    Template = (GroupTemplate)templateList.SelectedItem;
                    DialogResult = DialogResult.OK;
                }
            };
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds(268, 182, 80, 26);
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { templateList, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The chosen template; null until one is chosen.
        /// </summary>
        public GroupTemplate Template { get; private set; }
    }
}
