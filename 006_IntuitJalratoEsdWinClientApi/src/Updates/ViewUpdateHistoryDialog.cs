/*
 * Wraps the update-history dialog: an internal factory builds it for an application id with plain
 * dialog data, and ShowDialog logs the call with its owner, then has the base show the
 * ViewUpdateHistory dialog type.
 */
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The dialog that shows the history of the application's updates, shown by the update program.
    /// </summary>
    public class ViewUpdateHistoryDialog : BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each instance gets its own new data object, so settings on one dialog do not carry over
        /// to another.
        /// </summary>
        private ViewUpdateHistoryDialog(string applicationId) : base(applicationId, new UXDialogData())
        {
        }

        internal static ViewUpdateHistoryDialog CreateInstance(string applicationId)
        {
            return new ViewUpdateHistoryDialog(applicationId);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            mLog.Method(MethodBase.GetCurrentMethod(), owner);
            return ShowDialogForAnswer(UXDialogType.ViewUpdateHistory, owner);
        }
    }
}
