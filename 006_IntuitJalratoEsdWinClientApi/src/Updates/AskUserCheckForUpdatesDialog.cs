/*
 * Lets the update program ask whether to check for updates now: CreateInstance builds the dialog
 * with a new UXDialogData, and ShowDialog logs the call, then has the base class show the
 * AskUserCheckForUpdates dialog type over the owner and returns its result.
 */
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The dialog that asks the user whether to check for updates now, shown by the update program.
    /// </summary>
    public class AskUserCheckForUpdatesDialog : BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Private, so instances come only from CreateInstance.
        /// </summary>
        private AskUserCheckForUpdatesDialog(string applicationId) : base(applicationId, new UXDialogData())
        {
        }

        internal static AskUserCheckForUpdatesDialog CreateInstance(string applicationId)
        {
            return new AskUserCheckForUpdatesDialog(applicationId);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            mLog.Method(MethodBase.GetCurrentMethod(), owner);
            return ShowDialogForAnswer(UXDialogType.AskUserCheckForUpdates, owner);
        }
    }
}
