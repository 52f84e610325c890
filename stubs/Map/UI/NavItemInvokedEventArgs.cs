// Stand-in for the outside framework's navigation-item notice (…Dalvevik.Map.UI).
using System;

namespace Intuit.Dalvevik.Map.UI
{
    public class NavItemInvokedEventArgs : EventArgs
    {
        public NavItemInvokedEventArgs(INavItem item)
        {
            ItemInvoked = item;
        }

        public INavItem ItemInvoked { get; private set; }
    }

    public interface INavItem
    {
        /// <summary>
        /// A URL, "Feedback", or a help address such as "help/irspubs.htm".
        /// </summary>
        string NavigationAddress { get; }
    }
}
