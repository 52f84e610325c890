/*
 * Base application context for update UX workflows. Subclasses supply the local and remote dialog
 * data, and ShowForm copies the shared FallbackMode onto each form before showing it. A form is
 * owned by the window whose handle the local data carries, if it has one. Exit writes the result
 * back to the remote data and then ends the workflow's message loop.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Application.UX;

namespace Intuit.Jalrato.Esd.WinClient.Application.Update {
    internal abstract class BaseUXWorkflow : ApplicationContext {
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);
        protected abstract UXDialogData LocalDialogData { get; }

        protected abstract UXDialogData RemoteDialogData { get; }

        protected bool FallbackMode { get; set; }

        protected void ShowForm(BaseForm form) {
            form.FallbackMode = FallbackMode;
            var owner = GetOwner();
            if (owner != null) {
                form.Show(owner);
            } else {
                form.Show();
            }
        }

        protected IWin32Window GetOwner() {
            // A zero handle means there is no owner, so ShowForm shows the form unowned.
            if (LocalDialogData.OwnerHandle != IntPtr.Zero) {
                return new Win32Window(LocalDialogData.OwnerHandle);
            }
            return null;
        }

        protected virtual void Exit(DialogResult result) {
            // A failure to write the result is only logged, so ExitThread still runs and the loop
            // ends.
            try {
                RemoteDialogData.DialogResult = result;
            } catch (Exception ex) {
                sLogger.Warning("Failed to set remote dialog result.", ex);
            }
            ExitThread();
        }
    }
}
