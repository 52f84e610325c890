using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using System.Collections;
using Intuit.Jalrato.Esd.WinClient.Api.Exceptions;
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// Base class for derived classes that are specific to a particular
    /// update dialog type.
    /// </summary>
    public abstract class BaseDialog
    {
        private static ApiLogger mLog = ApiLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private const string ALSARIO_FILE_NAME = "AlsaRio.exe";
        private const string INTUIT_UPDATER_FILE_NAME = "AlsaRior.exe";
        // To support ESD_COMMAND_EXECUTE_ASSEMBLY (which is supported in release builds of AlsaRio.exe).
        private const string UPDATE_ASSEMBLY_SIMPLE_NAME = "Intuit.Jalrato.Esd.WinClient.Application.Update";
        private IpcChannel mServerChannel;

        private delegate void CloseCallingThreadBlockerFormCallback();
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected InvisibleForm mCallingThreadBlockerForm;
        private bool mCallingThreadBlocked;
        private bool mCallingThreadBlockerFormLoaded;
        private UXDialogData mDialogData;

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected BaseDialog(string applicationId, UXDialogData dialogData)
        {
            try
            {
                DialogData = dialogData;
                DialogData.ApplicationId = applicationId;

                // Get all the settings specific to this application.
                ApplicationDescriptor cDescriptor = ApplicationDescriptor.FromDatabase(applicationId);
                DialogData.DisplayName = cDescriptor.DisplayName;
                DialogData.ReporterSettings = cDescriptor.ReporterSettings;
                DialogData.UXSettings = cDescriptor.UXSettings;
            }
            catch (System.Exception ex)
            {
                // Log and wrap the exception (if necessary).
                mLog.Error(ex);
                if (!(ex is BaseException))
                {
                    throw new GeneralException(ex.Message, ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Shows a dialog of the update program and returns the answer that the program writes
        /// back on the dialog data.
        /// </summary>
        protected DialogResult ShowDialogForAnswer(UXDialogType dialogType, IWin32Window owner)
        {
            try
            {
                DoShowDialog(dialogType, owner, true);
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

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected DialogResult DoShowDialog(UXDialogType dialogType, IWin32Window owner, bool useSecondProcess, bool runAs = false)
        {
            if (owner != null)
            {
                DialogData.OwnerHandle = owner.Handle;
            }
            DialogData.ApplicationProcessId = Process.GetCurrentProcess().Id;

            String cUpdateAssemblyFullName = GetUpdateAssemblyFullName();

            String cObjectUri = StartRemotingServer();

            try
            {
                if (useSecondProcess)
                {
                    return ExecuteAssemblyInSecondProcess(cUpdateAssemblyFullName, GetConfigurationFile(), runAs,
                        dialogType.ToString(), cObjectUri, (runAs ? UXProcessType.Elevated : UXProcessType.OutOfProcess).ToString(), DialogData.ApplicationId);
                }
                else
                {
                    return ExecuteAssemblyInSameProcess(cUpdateAssemblyFullName,
                        dialogType.ToString(), cObjectUri, UXProcessType.InProcess.ToString(), DialogData.ApplicationId);
                }
            }
            finally
            {
                StopRemotingServer();
            }
        }

        private DialogResult ExecuteAssemblyInSameProcess(String assemblyName, params String[] args)
        {
            AppDomain.CurrentDomain.ExecuteAssemblyByName(assemblyName, null, args);
            return DialogResult.OK;
        }

        private DialogResult ExecuteAssemblyInSecondProcess(String assemblyName, String configurationFile, bool requiresAdministrator, params String[] args)
        {
            DialogData.DialogResultChanged += new EventHandler(OnDialogClosed);

            ProcessStartInfo cStartInfo = new ProcessStartInfo();

            cStartInfo.Arguments = String.Format(CultureInfo.InvariantCulture,
                "-command executeAssembly -assemblyName \"{0}\"", assemblyName);

            if ((configurationFile != null) && (configurationFile.Length > 0))
            {
                cStartInfo.Arguments += String.Format(CultureInfo.InvariantCulture,
                    " -configurationFile \"{0}\"", configurationFile);
            }

            cStartInfo.Arguments += " -passThroughArgs";

            foreach (String cArg in args)
            {
                cStartInfo.Arguments += String.Format(CultureInfo.InvariantCulture, " \"{0}\"", cArg);
            }

            cStartInfo.FileName = Path.Combine(ClientDirectoryUtilities.GetUpdateServiceProgramFilesDirectory(), INTUIT_UPDATER_FILE_NAME);
        
            if(!File.Exists(cStartInfo.FileName))
            {
                // Earlier versions of IU did not have AlsaRior.exe but did have AlsaRio.exe
                // In the case that AlsaRior.exe is not present we will fallback to the older AlsaRio.exe...
                mLog.Warning(cStartInfo.FileName + " is missing. Trying AlsaRio.exe.");
                cStartInfo.FileName = Path.Combine(ClientDirectoryUtilities.GetUpdateServiceProgramFilesDirectory(), ALSARIO_FILE_NAME);
            }
            if (requiresAdministrator)
            {
                // Parent the error dialog for User-Access-Control, if any, to the owner window.
                if (DialogData.OwnerHandle != IntPtr.Zero)
                {
                    cStartInfo.ErrorDialog = true;
                    cStartInfo.ErrorDialogParentHandle = DialogData.OwnerHandle;
                }
                // Spawn new process with administrative privileges (if UAC):
                cStartInfo.Verb = "RUNAS";
            }

            // Don't use 'using' with this Process instance because it will be accessed on another thread.
            Process cProcess = null;

            cStartInfo.UseShellExecute = true;
            {
                try
                {
                    lock (this)
                    {
                        mCallingThreadBlocked = true;
                        mCallingThreadBlockerFormLoaded = false;
                        mCallingThreadBlockerForm = new InvisibleForm();
                        mCallingThreadBlockerForm.Load += new EventHandler(OnCallingThreadBlockerFormLoad);
                    }
                    cProcess = new Process();
                    cProcess.EnableRaisingEvents = true;
                    cProcess.Exited += new EventHandler(OnDialogClosed);
                    cProcess.StartInfo = cStartInfo;
                    cProcess.Start();
                }
                catch (Win32Exception myWin32Exception)
                {
                    lock (this)
                    {
                        mCallingThreadBlocked = false;
                    }
                    if (myWin32Exception.NativeErrorCode == 1223)
                    {
                        // ERROR_CANCELLED: the user clicked no on the UAC dialog as seen this MSDN page:
                        // http://msdn.microsoft.com/en-us/library/system.diagnostics.process.start.aspx
                        return DialogResult.Cancel;
                    }
                    throw; // re-throw up the call stack for now...
                }

                // Start an invisible form on this thread to block it.
                // Blocking the calling thread is necessary to ensure that no subsequent API calls will be made while another dialog is still showing.
                // Notice, we can ONLY block AFTER OUR SPAWNED PROCESS HAS STARTED OR WE ENTER AN INFINITE LOOP FOR ERROR RECOVERY -YUCK!
                // Specifically, we can't throw while we're blocked or the InvisibleForm will spin forever as it gets notifications from
                // windows OS to close..
                mCallingThreadBlockerForm.Text = DialogData.DisplayName + " - Updater";
                return (DialogData.OwnerHandle != IntPtr.Zero)
                    ? mCallingThreadBlockerForm.ShowDialog(new Win32Window(DialogData.OwnerHandle))
                    : mCallingThreadBlockerForm.ShowDialog();
            }
        }

        private static String GetConfigurationFile()
        {
            System.Configuration.Configuration cConfig = 
                System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            if ((cConfig == null) || (cConfig.FilePath == null))
            {
                return null;
            }
            else
            {
                return (File.Exists(cConfig.FilePath)) ? cConfig.FilePath : null;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected UXDialogData DialogData
        {
            get
            {
                return mDialogData;
            }
            private set
            {
                mDialogData = value;
            }
        }

        // This event handling method is called by both the Process class and the UXDialogData class.
        private void OnDialogClosed(System.Object sender, EventArgs e)
        {
            try
            {
                lock (this)
                {
                    // Check if the calling thread is not blocked, for example in the case where the dialog
                    // was cancelled due to the UAC dialog being cancelled.
                    if (!mCallingThreadBlocked)
                    {
                        return;
                    }

                    mCallingThreadBlocked = false;

                    // If the form has not loaded yet, it closes itself when it loads.
                    if (!mCallingThreadBlockerFormLoaded)
                    {
                        return;
                    }
                }

                if (mCallingThreadBlockerForm.InvokeRequired)
                {
                    mCallingThreadBlockerForm.Invoke(new CloseCallingThreadBlockerFormCallback(mCallingThreadBlockerForm.Close));
                }
                else
                {
                    mCallingThreadBlockerForm.Close();
                }

                mCallingThreadBlockerForm = null;
            }
            catch (System.Exception myException)
            {
                mLog.Error("An error occurred while closing/disposing the invisible form.", myException);
                // re-throw (no reason to continue)
                throw;
            }
        }

        private void OnCallingThreadBlockerFormLoad(System.Object sender, EventArgs e)
        {
            lock (this)
            {
                mCallingThreadBlockerFormLoaded = true;
                if (mCallingThreadBlocked)
                {
                    return;
                }
            }
            mCallingThreadBlockerForm.Close();
        }

        // I foresee concurrency issues with a static variable with the possibility of feature requests to allow multiple
        // dialogs running at the same time, e.g. from different threads.
        // I foresee issues with server channel instance member variable down the road as well particularly because this
        // base class is expected to be derived from.
        private String StartRemotingServer()
        {
            Hashtable cProps = new Hashtable();
            cProps["name"] = "";
            cProps["portName"] = Guid.NewGuid().ToString();
            cProps["authorizedGroup"] = OSUtilities.GetLocalizedEveryoneAccountName();

            // The TypeFilterLevel property is new to Security Update for the .NET Framework (MS05-055).
            // This property was added to address serialization vulnerabilities inherited from .NET remoting technologies.
            // The channel is open to every local user, so the filter level stays low: the update program passes only
            // plain serializable values, and no object or delegate is deserialized from a caller.
            BinaryServerFormatterSinkProvider cFormatter = new BinaryServerFormatterSinkProvider();
            cFormatter.TypeFilterLevel = TypeFilterLevel.Low;

            // Two-way, so that the update assembly run in this process reaches the object as well.
            mServerChannel = new IpcChannel(cProps, new BinaryClientFormatterSinkProvider(), cFormatter);
            ChannelServices.RegisterChannel(mServerChannel, false);

            ObjRef cObjRef = RemotingServices.Marshal(DialogData);

            // Mono gives the object URI without its leading "/".
            return "ipc://" + cProps["portName"] + (cObjRef.URI.StartsWith("/") ? "" : "/") + cObjRef.URI;
        }

        private void StopRemotingServer()
        {
            RemotingServices.Disconnect(DialogData);
            ChannelServices.UnregisterChannel(mServerChannel);
        }

        internal static String GetUpdateAssemblyFullName()
        {
            AssemblyName cCurrentAssemblyName = Assembly.GetExecutingAssembly().GetName();
            AssemblyName cUpdateAssemblyName = (AssemblyName)cCurrentAssemblyName.Clone();
            cUpdateAssemblyName.Name = UPDATE_ASSEMBLY_SIMPLE_NAME;
            return cUpdateAssemblyName.FullName;
        }
    }
}
