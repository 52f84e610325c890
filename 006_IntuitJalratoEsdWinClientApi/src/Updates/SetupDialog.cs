/*
 * Wraps the automatic-update setting dialog, built by an internal factory with setup-specific
 * dialog data whose shared-downloads flag the caller may set before ShowDialog logs the call and
 * has the base show the SetAutomaticUpdateSetting dialog type.
 */
using System.Reflection;
using System.Windows.Forms;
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
            // The cast works because the constructor hands the base a UXSetupDialogData; any other
            // data type there would make both accessors throw InvalidCastException.
            get { return ((UXSetupDialogData)DialogData).SharedDownloadsSettingsHidden; }
            set { ((UXSetupDialogData)DialogData).SharedDownloadsSettingsHidden = value; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            mLog.Method(MethodBase.GetCurrentMethod(), owner);
            return ShowDialogForAnswer(UXDialogType.SetAutomaticUpdateSetting, owner);
        }
    }
}
