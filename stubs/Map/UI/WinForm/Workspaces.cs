// Stand-in for the outside framework's WinForms workspaces (…Dalvevik.Map.UI.WinForm): a panel that
// shows one control at a time.
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    public class ControlWorkspaceControlProxy : IWorkspaceControl
    {
        public ControlWorkspaceControlProxy(Control control)
        {
            Control = control;
        }

        public Control Control { get; private set; }
    }

    public class PanelWorkspaceProxy : IWorkspace
    {
        private readonly Panel myPanel;
        private EventHandler myRemoved;

        public PanelWorkspaceProxy(Panel panel)
        {
            myPanel = panel;
            myPanel.ControlRemoved += (sender, e) => { if (myRemoved != null) myRemoved(e.Control, EventArgs.Empty); };
        }

        /// <summary>
        /// Replaces the panel's control with this one, filling the panel.
        /// </summary>
        public void ShowWorkspaceControl(IWorkspaceControl control)
        {
            myPanel.Controls.Clear();
            control.Control.Dock = DockStyle.Fill;
            myPanel.Controls.Add(control.Control);
        }

        public void RegisterWorkspaceControlRemoved(EventHandler handler)
        {
            myRemoved += handler;
        }

        public void UnregisterWorkspaceControlRemoved(EventHandler handler)
        {
            myRemoved -= handler;
        }
    }
}
