/*
 * Wraps the recent-updates dialog: an internal factory builds it for an application id with plain
 * dialog data, and ShowDialog logs the call with its owner, then has the base show the
 * RecentUpdates dialog type.
 */
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The dialog that shows the updates installed recently, shown by the update program.
    /// </summary>
    public class RecentUpdateActivitiesDialog : BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private RecentUpdateActivitiesDialog(string applicationId) : base(applicationId, new UXDialogData())
        {
        }

        /// <summary>
        /// The constructor is private, so code outside this assembly can only get the dialog
        /// through whatever uses this factory.
        /// </summary>
        internal static RecentUpdateActivitiesDialog CreateInstance(string applicationId)
        {
            return new RecentUpdateActivitiesDialog(applicationId);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            mLog.Method(MethodBase.GetCurrentMethod(), owner);
            return ShowDialogForAnswer(UXDialogType.RecentUpdates, owner);
        }
    }
}
