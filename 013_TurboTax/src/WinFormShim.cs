using System.Windows.Interop;
using System.Windows;

namespace TurboTax
{
    /// <summary>
    /// Adapter so a WPF window can be used as a WinForms owner
    /// </summary>
    public class WinFormShim : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Lets a WPF window be passed as the owner of WinForms dialogs.
        /// </summary>
        public WinFormShim(Window owner)
        {
            this.interopHelper = new WindowInteropHelper(owner);
        }

        WindowInteropHelper interopHelper;
        /// <summary>
        /// Read on each access; this is zero until the WPF window has created its native handle.
        /// </summary>
        public System.IntPtr Handle { get { return this.interopHelper.Handle; } }
    }
}
