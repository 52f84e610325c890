using System;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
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

        internal static RecentUpdateActivitiesDialog CreateInstance(string applicationId)
        {
            return new RecentUpdateActivitiesDialog(applicationId);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), owner);
                DoShowDialog(UXDialogType.RecentUpdates, owner, true);
                // The update program writes its answer back on the dialog data.
                return DialogData.DialogResult;
            }
            catch (Exception ex)
            {
                mLog.Error(ex);
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                throw;
            }
        }
    }
}
