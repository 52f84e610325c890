/*
 * Wraps the back end's IForms, forwarding its calls and re-raising its events with this object as
 * sender. The constructor takes the forms from the accessor and subscribes to their five events,
 * and Detach removes the same five handlers. Setting Instance to a different object detaches the
 * previous one, so only the current instance forwards events. When no back-end forms are found,
 * every member returns an empty or false value and every setter does nothing.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Forms
{
    /// <summary>
    /// The forms service as the forms views use it: the back end's forms (IForms, reached through
    /// an accessor) with their events passed on. The shared instance is replaced by each forms
    /// controller; the one replaced stops passing events on.
    /// </summary>
    public class TaxForms : IForms
    {
        private static TaxForms myInstance;
        /// <summary>
        /// This may be null when the accessor finds no registered forms; every member checks for
        /// that.
        /// </summary>
        private readonly IForms myForms;

        public event EventHandler<FormsDisplayEventArgs> DisplayForm;
        public event EventHandler<EventArgs> CloseAllOpenedForms;
        public event EventHandler<ItemizationDisplayEventArgs> DisplayItemization;
        public event EventHandler<EventArgs> RefreshFormErrors;
        public event EventHandler<EventArgs> DebugMenuPromptUser;

        /// <summary>
        /// A null accessor means the back end's own forms (CoreFormsAccessor).
        /// </summary>
        public TaxForms(IFormsAccessor formsAccessor)
        {
            // Handlers are added only once, here, and stay until Detach; nothing adds them again.
            myForms = (formsAccessor ?? new CoreFormsAccessor()).Forms;
            if (myForms != null)
            {
                myForms.DisplayForm += OnDisplayForm;
                myForms.CloseAllOpenedForms += OnCloseAllOpenedForms;
                myForms.DisplayItemization += OnDisplayItemization;
                myForms.RefreshFormErrors += OnRefreshFormErrors;
                myForms.DebugMenuPromptUser += OnDebugMenuPromptUser;
            }
        }

        public static TaxForms Instance
        {
            get { return myInstance; }
            set
            {
                // Assigning the same instance again keeps it attached; assigning null detaches the
                // current one and leaves no instance forwarding events.
                if (myInstance != null && myInstance != value)
                {
                    myInstance.Detach();
                }
                myInstance = value;
            }
        }

        public TaxHistoryData TaxHistory
        {
            // Without back-end forms, each read returns a new, empty TaxHistoryData.
            get { return myForms == null ? new TaxHistoryData() : myForms.TaxHistory; }
            set
            {
                if (myForms != null)
                {
                    myForms.TaxHistory = value;
                }
            }
        }

        public TaxSummaryData TaxSummary
        {
            get { return myForms == null ? new TaxSummaryData() : myForms.TaxSummary; }
        }

        public bool ShowCollapsibleWorksheets
        {
            // Returns false when there are no back-end forms.
            get { return myForms != null && myForms.ShowCollapsibleWorksheets; }
            set
            {
                if (myForms != null)
                {
                    myForms.ShowCollapsibleWorksheets = value;
                }
            }
        }

        public ICollection<GroupCopyErrorItem> GroupCopyErrors
        {
            get { return myForms == null ? new List<GroupCopyErrorItem>() : myForms.GroupCopyErrors; }
        }

        public bool EnableDebugMenuFillAll(string FormAddress)
        {
            // Returns false without back-end forms; otherwise the back end decides for the given
            // address.
            return myForms != null && myForms.EnableDebugMenuFillAll(FormAddress);
        }

        public void DebugMenuFillAllFields(bool PrintCheckboxFlag, string FormAddress)
        {
            if (myForms != null)
            {
                myForms.DebugMenuFillAllFields(PrintCheckboxFlag, FormAddress);
            }
        }

        /// <summary>
        /// Removes exactly the handlers the constructor added. A detached instance still forwards
        /// calls but raises no events.
        /// </summary>
        private void Detach()
        {
            if (myForms != null)
            {
                myForms.DisplayForm -= OnDisplayForm;
                myForms.CloseAllOpenedForms -= OnCloseAllOpenedForms;
                myForms.DisplayItemization -= OnDisplayItemization;
                myForms.RefreshFormErrors -= OnRefreshFormErrors;
                myForms.DebugMenuPromptUser -= OnDebugMenuPromptUser;
            }
        }

        private void OnDisplayForm(object sender, FormsDisplayEventArgs e)
        {
            // The event is re-raised with this instance as sender, not the back-end forms.
            Raise(DisplayForm, e);
        }

        private void OnCloseAllOpenedForms(object sender, EventArgs e)
        {
            Raise(CloseAllOpenedForms, e);
        }

        private void OnDisplayItemization(object sender, ItemizationDisplayEventArgs e)
        {
            Raise(DisplayItemization, e);
        }

        private void OnRefreshFormErrors(object sender, EventArgs e)
        {
            Raise(RefreshFormErrors, e);
        }

        private void OnDebugMenuPromptUser(object sender, EventArgs e)
        {
            Raise(DebugMenuPromptUser, e);
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // A null handler means there is no subscriber, and the event is dropped.
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
