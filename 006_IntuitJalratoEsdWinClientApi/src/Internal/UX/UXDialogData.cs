using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    /// <summary>The dialogs that the update program (folder 008) shows.</summary>
    public enum UXDialogType
    {
        SetAutomaticUpdateSetting,
        AskUserCheckForUpdates,
        Update,
        RecentUpdates,
        ViewUpdateHistory,
        RemindUserCheckForUpdates
    }

    /// <summary>How the update program runs relative to the host application.</summary>
    public enum UXProcessType
    {
        InProcess,
        OutOfProcess,
        Elevated
    }

    /// <summary>
    /// The data a dialog is shown with, shared by remoting between the host application, which
    /// owns the object, and the update program, which reads it and writes the result back.
    /// </summary>
    [Serializable]
    public class UXDialogData : MarshalByRefObject
    {
        private DialogResult mDialogResult = DialogResult.None;

        public UXDialogData()
        {
        }

        public UXDialogData(UXDialogData dialogData)
        {
            ApplicationId = dialogData.ApplicationId;
            ApplicationProcessId = dialogData.ApplicationProcessId;
            DisplayName = dialogData.DisplayName;
            OwnerHandleInt64 = dialogData.OwnerHandleInt64;
            ReporterSettings = dialogData.ReporterSettings;
            UXSettings = dialogData.UXSettings;
            mDialogResult = dialogData.DialogResult;
        }

        public string ApplicationId { get; set; }
        public int ApplicationProcessId { get; set; }
        public string DisplayName { get; set; }
        public ReporterSettingsDescriptor ReporterSettings { get; set; }
        public UXSettingsDescriptor UXSettings { get; set; }

        /// <summary>The owner window's handle as a number, so it crosses process boundaries.</summary>
        public long OwnerHandleInt64 { get; set; }

        public IntPtr OwnerHandle
        {
            get { return new IntPtr(OwnerHandleInt64); }
            set { OwnerHandleInt64 = value.ToInt64(); }
        }

        /// <summary>Set by the update program when its dialog closes; raises <see cref="DialogResultChanged"/>.</summary>
        public DialogResult DialogResult
        {
            get { return mDialogResult; }
            set
            {
                mDialogResult = value;
                EventHandler handler = DialogResultChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DialogResultChanged;

        /// <summary>The host keeps this object for as long as the dialog runs, however long that is.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>Data of the dialog that sets the automatic-update setting.</summary>
    [Serializable]
    public class UXSetupDialogData : UXDialogData
    {
        public UXSetupDialogData()
        {
        }

        public UXSetupDialogData(UXSetupDialogData dialogData)
            : base(dialogData)
        {
            SharedDownloadsSettingsHidden = dialogData.SharedDownloadsSettingsHidden;
        }

        public bool SharedDownloadsSettingsHidden { get; set; }
    }
}
