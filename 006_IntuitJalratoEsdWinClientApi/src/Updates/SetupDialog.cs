using System;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The dialog that sets the application's automatic-update setting, shown by the update program.
    /// </summary>
    public class SetupDialog : BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private SetupDialog(string applicationId) : base(applicationId, new UXSetupDialogData())
        {
        }

        internal static SetupDialog CreateInstance(string applicationId)
        {
            return new SetupDialog(applicationId);
        }

        /// <summary>Hides the shared-downloads choices of the dialog.</summary>
        public bool SharedDownloadsSettingsHidden
        {
            get { return ((UXSetupDialogData)DialogData).SharedDownloadsSettingsHidden; }
            set { ((UXSetupDialogData)DialogData).SharedDownloadsSettingsHidden = value; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            try
            {
                mLog.Method(MethodBase.GetCurrentMethod(), owner);
                DoShowDialog(UXDialogType.SetAutomaticUpdateSetting, owner, true);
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
