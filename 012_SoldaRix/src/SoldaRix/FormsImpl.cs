using System;

namespace SoldaRix
{
    /// <summary>
    /// The native forms view's events on the managed side.
    /// </summary>
    public class FormsImpl
    {
        private static FormsImpl myInstance = null;

        public event EventHandler<EventArgs> CloseAllOpenedForms;
        public event EventHandler<EventArgs> RefreshFormErrors;

        public static FormsImpl Instance()
        {
            if (null == myInstance)
            {
                myInstance = new FormsImpl();
            }
            return myInstance;
        }

        private FormsImpl()
        {
        }

        public void FireCloseAllOpenedForms()
        {
            EventHandler<EventArgs> handler = CloseAllOpenedForms;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void FireRefreshFormErrors()
        {
            EventHandler<EventArgs> handler = RefreshFormErrors;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
