/*
 * Lets view models act on the main window: close the app, host a WinForms control, and get the
 * window handle and File menu.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.UseCase;
using System.Windows.Forms;
using System.Windows.Controls;

namespace TurboTax
{
    public interface IMainView
    {
        void CloseApp();

        void SetFormListContent(System.Windows.Forms.Control control);

        IWin32Window GetWindowHandle();

        System.Windows.Controls.MenuItem FileMenuItem { get; }
    }
}
