/*
 * Puts a managed face on the native engine application. The delegates declared here type
 * AppManager's events, and their bool results cross to native code as one byte (U1). The
 * AppManager singleton wraps EngineApp.Current, and its constructor installs a NativeHost. That
 * host routes the engine's callbacks to the events, to Module1 thunks or to FormsImpl. The shell
 * drives the engine through AppManager's methods: posted commands, idle passes and debug-window
 * and product-variant settings. Dispose removes the host and clears the singleton, so the next
 * Instance() builds a new one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TaxEngine;

namespace SoldaRix
{
    /// <summary>
    /// U1 marshals the bool result as a single byte for the native caller.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool CmdMsgHandler(int id, int code);

    public delegate void ProgressHandler(string prompt, int currentIncrement, int totalIncrement);

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool AppClosingHandler();

    public delegate void AppClosedHandler();

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool SaveTaxReturnHandler(bool saveAs);

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool NewTaxReturnHandler(string formSetTemplate);

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool OpenTaxReturnHandler(string fileName);

    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool CloseTaxReturnHandler();

    /// <summary>
    /// Menu command ids of the native views that the shell posts.
    /// </summary>
    public static class MenuIdConstants
    {
        /// <summary>
        /// Taken from the engine's CommandIds, so the shell posts the same ids the engine handles.
        /// </summary>
        public const int ID_VIEW_TAXSUMMARY_2 = (int)CommandIds.ViewTaxSummary;
        public const int ID_VIEW_HISTORY_2 = (int)CommandIds.ViewHistory;
    }

    /// <summary>
    /// The managed face of the native application: the shell posts its menu commands here, runs the
    /// native idle pass, and hears through the events what the native side asks of it (save, new,
    /// open and close of a return, closing, progress).
    /// </summary>
    public class AppManager : IDisposable
    {
        private static AppManager myInstance = null;
        private EngineApp myApp;

        public event CmdMsgHandler OnCmdMsg;
        public event ProgressHandler OnProgress;
        public event AppClosingHandler OnAppClosing;
        public event AppClosedHandler OnAppClosed;
        public event SaveTaxReturnHandler OnSaveTaxReturnHandler;
        public event NewTaxReturnHandler OnNewTaxReturnHandler;
        public event OpenTaxReturnHandler OnOpenTaxReturnHandler;
        public event CloseTaxReturnHandler OnCloseTaxReturnHandler;

        public static AppManager Instance()
        {
            if (null == myInstance)
            {
                myInstance = new AppManager();
            }
            return myInstance;
        }

        private AppManager()
        {
            myApp = EngineApp.Current;
            // Replaces whatever host the engine had before.
            myApp.Host = new NativeHost(this);
        }

        public void SetMainWindow(IWin32Window mainWindow)
        {
            // A null window is passed as IntPtr.Zero.
            myApp.MainWindow = mainWindow == null ? IntPtr.Zero : mainWindow.Handle;
        }

        /// <summary>
        /// The native idle pass: runs the posted commands and the pending calculations.
        /// </summary>
        public void DoIdle()
        {
            myApp.OnIdle();
        }

        /// <summary>
        /// The native side takes the product variant from the entitled edition.
        /// </summary>
        public void UpdateCurrentProductVariant()
        {
            EntitlementInterop.EntitlementImpl entitlement = EntitlementInterop.EntitlementImpl.Instance();
            // Instance() reads the edition only when it first creates the object, so it is
            // refreshed here before being copied into ProductVariant.
            entitlement.UpdateEntitledEdition();
            myApp.ProductVariant = entitlement.myEntitledEdition;
        }

        public void CloseApp()
        {
            myApp.Close();
        }

        /// <summary>
        /// Posts a menu command; it runs on the next idle pass.
        /// </summary>
        public void PostCommandMessage(uint id)
        {
            myApp.PostCommand(id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CommandTargetEnabled(uint id)
        {
            // Asks the engine whether the command can run right now.
            return myApp.IsCommandEnabled(id);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AreCalcsOn()
        {
            return myApp.CalcsOn;
        }

        public void EnableTaxDebugWindow([MarshalAs(UnmanagedType.U1)] bool enable)
        {
            myApp.DebugWindowEnabled = enable;
            // Disabling also hides the window; enabling does not show it.
            if (!enable)
            {
                myApp.DebugWindowVisible = false;
            }
        }

        public void ShowTaxDebugWindow()
        {
            // Shows the window only while it is enabled; when disabled this keeps it hidden.
            myApp.DebugWindowVisible = myApp.DebugWindowEnabled;
        }

        public void CrashUnmanagedApplication()
        {
            // Runs the engine's CrashPostMessage command directly instead of posting it.
            myApp.ExecuteCommand(CommandIds.CrashPostMessage);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool FireSaveTaxReturn([MarshalAs(UnmanagedType.U1)] bool saveAs)
        {
            SaveTaxReturnHandler handler = OnSaveTaxReturnHandler;
            // False with no subscriber. With several subscribers only the last handler's result
            // counts, as with any multicast delegate.
            return handler != null && handler(saveAs);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The host is cleared only when it is a NativeHost; a host of any other kind is left
            // in place.
            if (myApp.Host is NativeHost)
            {
                myApp.Host = null;
            }
            // The next Instance() builds a new AppManager, which installs a fresh host.
            myInstance = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native application's calls into the managed side.
        /// </summary>
        private class NativeHost : IEngineHost
        {
            private readonly AppManager myManager;

            public NativeHost(AppManager manager)
            {
                myManager = manager;
            }

            public bool CmdMsg(int id, int code)
            {
                CmdMsgHandler handler = myManager.OnCmdMsg;
                // An unhandled command reports false.
                return handler != null && handler(id, code);
            }

            public unsafe bool SaveTaxReturn(bool backup)
            {
                // Goes straight to the native save thunks, not through OnSaveTaxReturnHandler; a
                // nonzero native result counts as saved.
                return (backup ? Module1.FireSaveTaxReturnWithBackup(null, null, null) : Module1.FireSaveTaxReturnNoBackup(null, null, null)) != 0;
            }

            public bool NewTaxReturn(string templateId)
            {
                NewTaxReturnHandler handler = myManager.OnNewTaxReturnHandler;
                // No subscriber means the new return is not created.
                return handler != null && handler(templateId);
            }

            public bool OpenTaxReturn(string fileName)
            {
                OpenTaxReturnHandler handler = myManager.OnOpenTaxReturnHandler;
                return handler != null && handler(fileName);
            }

            public bool CloseTaxReturn()
            {
                CloseTaxReturnHandler handler = myManager.OnCloseTaxReturnHandler;
                // Unlike new and open, no subscriber lets the close go ahead.
                return handler == null || handler();
            }

            public bool AppClosing()
            {
                AppClosingHandler handler = myManager.OnAppClosing;
                // No subscriber lets the application close.
                return handler == null || handler();
            }

            public void AppClosed()
            {
                AppClosedHandler handler = myManager.OnAppClosed;
                if (handler != null)
                {
                    handler();
                }
            }

            public void Progress(string prompt, int current, int total)
            {
                ProgressHandler handler = myManager.OnProgress;
                if (handler != null)
                {
                    handler(prompt, current, total);
                }
            }

            public unsafe void CalculationsDone()
            {
                // After each calculation run, the refund monitor is reset and a form-error refresh
                // is raised through the native thunks.
                Module1.SendRefundMonitorReset(null, 0);
                Module1.RaiseRefreshFormErrors(null);
            }

            public void DisplayForm(string formAddress, int fieldIndex, int elementIndex)
            {
                // Forwarded to the FormsImpl singleton, which raises its display event.
                FormsImpl.Instance().FireDisplayForm(formAddress, fieldIndex, elementIndex);
            }

            public void DisplayItemization(string formAddress)
            {
                FormsImpl.Instance().FireDisplayItemization(formAddress);
            }
        }
    }
}
