// Stand-in for the outside framework's WinForms dialog proxies (…Dalvevik.Map.UI.WinForm): a form
// or a common dialog shown modally through IDialogPrompt.
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    public class FormDialogPromptProxy : IDialogPrompt
    {
        private readonly Form myForm;

        public FormDialogPromptProxy(Form form)
        {
            myForm = form;
        }

        /// <summary>
        /// Returns the form's DialogResult.
        /// </summary>
        public object ShowModal()
        {
            return myForm.ShowDialog();
        }
    }

    public class CommonDialogPromptProxy : IDialogPrompt
    {
        private readonly CommonDialog myDialog;

        public CommonDialogPromptProxy(CommonDialog dialog)
        {
            myDialog = dialog;
        }

        /// <summary>
        /// File dialogs are shown in the framework's own (older) style instead of the system's.
        /// </summary>
        public static bool UseInternalDialog { get; set; }

        /// <summary>
        /// Owner window of the dialog; null for none.
        /// </summary>
        public IWin32Window Parent { get; set; }

        public object ShowModal()
        {
            FileDialog fileDialog = myDialog as FileDialog;
            if (fileDialog != null && UseInternalDialog)
            {
                fileDialog.AutoUpgradeEnabled = false;
            }
            return Parent == null ? myDialog.ShowDialog() : myDialog.ShowDialog(Parent);
        }
    }
}
