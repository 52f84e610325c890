// Stand-in for the outside framework's workspace contracts (…Dalvevik.Map.UI): an area of the main
// window that shows one control at a time.
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI
{
    public interface IWorkspace
    {
        void ShowWorkspaceControl(IWorkspaceControl control);

        /// <summary>
        /// The handler is called with the control as sender when a control leaves the workspace.
        /// </summary>
        void RegisterWorkspaceControlRemoved(EventHandler handler);
        void UnregisterWorkspaceControlRemoved(EventHandler handler);
    }

    public interface IWorkspaceControl
    {
        Control Control { get; }
    }
}
