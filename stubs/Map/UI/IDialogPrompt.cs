// Stand-in for the outside framework's modal dialog request (…Dalvevik.Map.UI.IDialogPrompt).
namespace Intuit.Dalvevik.Map.UI
{
    public interface IDialogPrompt
    {
        /// <summary>
        /// Shows the dialog modally and returns its result (DialogResult for WinForms, bool? for WPF).
        /// </summary>
        object ShowModal();
    }
}
