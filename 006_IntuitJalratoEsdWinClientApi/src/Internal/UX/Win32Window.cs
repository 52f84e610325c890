/*
 * Wraps a raw window handle as an IWin32Window, so a handle held as a number can act as an owner
 * or event sender.
 */
using System;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Api.Internal.UX
{
    internal class Win32Window : IWin32Window
    {
        private IntPtr mHandle;

        internal Win32Window(IntPtr handle)
        {
            mHandle = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return mHandle;
            }
        }
    }
}
