using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The dialog that reminds the user that updates have not been checked for a while, shown by the update program.
    /// </summary>
    public class RemindUserCheckForUpdatesDialog : BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private RemindUserCheckForUpdatesDialog(string applicationId) : base(applicationId, new UXDialogData())
        {
        }

        internal static RemindUserCheckForUpdatesDialog CreateInstance(string applicationId)
        {
            return new RemindUserCheckForUpdatesDialog(applicationId);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            mLog.Method(MethodBase.GetCurrentMethod(), owner);
            return ShowDialogForAnswer(UXDialogType.RemindUserCheckForUpdates, owner);
        }
    }
}
