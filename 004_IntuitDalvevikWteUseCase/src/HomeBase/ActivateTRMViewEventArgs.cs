/*
 * Carries the TRMView to activate and, optionally, the view being left. The parameterless
 * constructor selects TRMView.Normal. OldView keeps its default unless the two-view constructor or
 * the setter assigns it.
 */
using System;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase
{
    public class ActivateTRMViewEventArgs : EventArgs
    {
        public ActivateTRMViewEventArgs()
        {
            NewView = TRMView.Normal;
        }

        public ActivateTRMViewEventArgs(TRMView view)
        {
            NewView = view;
        }

        /// <param name="newView">View to activate</param>
        /// <param name="oldView">From what view has been deactivated (for StateManager)</param>
        public ActivateTRMViewEventArgs(TRMView newView, TRMView oldView)
        {
            NewView = newView;
            OldView = oldView;
        }

        public TRMView NewView { get; set; }

        public TRMView OldView { get; set; }
    }
}
