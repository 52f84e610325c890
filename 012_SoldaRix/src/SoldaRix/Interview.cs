using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace SoldaRix
{
    /// <summary>
    /// The native interview's events on the managed side. A dialog info block holds the addresses
    /// of its controls; they are laid out in a grid and handed on as a screen.
    /// </summary>
    public class Interview
    {
        private static Interview myInstance = null;
        private Dictionary<int, IntPtr> myControls = new Dictionary<int, IntPtr>();

        public event EventHandler<EventArgs> DestroyView;
        public event EventHandler<NavigationChangeEventArgs> Navigated;
        public event EventHandler<UpdateValuesEventArgs> UpdateValuesChanged;
        public event EventHandler<InterviewControlsEventArgs> CreateInterviewControls;
        public event EventHandler<EventArgs> DestroyInterviewControls;

        public static Interview Instance()
        {
            if (null == myInstance)
            {
                myInstance = new Interview();
            }
            return myInstance;
        }

        private Interview()
        {
        }

        public void FireDestroyView()
        {
            Raise(DestroyView, EventArgs.Empty);
        }

        /// <summary>
        /// The dialog's own title, or the generic one when the dialog has none.
        /// </summary>
        internal unsafe void FireInterviewNavigation(zpString* dialogTitle, zpString* genericDialogTitle)
        {
            string title = Module1.GetString(dialogTitle);
            NavigationChangeEventArgs args = new NavigationChangeEventArgs(true);
            args.Title = string.IsNullOrEmpty(title) ? Module1.GetString(genericDialogTitle) : title;
            Raise(Navigated, args);
        }

        internal unsafe void CreateManagedInterviewControls(zinDialogInfo* pDialogInfo, bool bForceRequiredFormDisplay)
        {
            myControls.Clear();
            GridLayout layout = new GridLayout();
            foreach (IntPtr control in TaxEngine.NativeHeap.Get<IntPtr[]>((IntPtr)pDialogInfo) ?? new IntPtr[0])
            {
                zinControlBase* pControl = (zinControlBase*)control;
                myControls[pControl->id] = control;
                layout.Append(pControl);
            }
            Grid grid = new Grid();
            for (int n = 0; layout.GetNthRow(n) != null; n++)
            {
                GridRow row = layout.GetNthRow(n);
                Cell last = null;
                for (int col = 0; col < row.GetNumColumns(); col++)
                {
                    Cell cell = row.GetNthColumn(col);
                    if (cell != null && cell != last)
                    {
                        cell.Row = n;
                        grid.CellList.Add(cell);
                        last = cell;
                    }
                }
            }
            Screen screen = new Screen();
            screen.Grid = grid;
            Screens screens = new Screens();
            screens.ScreenList.Add(screen);
            InterviewControlsEventArgs args = new InterviewControlsEventArgs();
            args.InterviewScreens = screens;
            Raise(CreateInterviewControls, args);
        }

        public void DestroyManagedInterviewControls()
        {
            myControls.Clear();
            Raise(DestroyInterviewControls, EventArgs.Empty);
        }

        internal unsafe void FireUpdateValues(sbyte* formName)
        {
            UpdateValuesEventArgs args = new UpdateValuesEventArgs();
            args.ChangedForm = formName == null ? null : new string(formName);
            Raise(UpdateValuesChanged, args);
        }

        internal unsafe zinControlBase* GetPrintControlById(int controlId)
        {
            IntPtr control;
            return myControls.TryGetValue(controlId, out control) ? (zinControlBase*)control : null;
        }

        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
