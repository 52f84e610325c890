using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// The engine's debug tools for the debug menu (IDebugMenu, registered by the engine side).
    /// </summary>
    public class DebugMenuPresenter
    {
        public ICollection<string> DebugMenuItemList
        {
            get
            {
                IDebugMenu menu = Ioc.TryResolve<IDebugMenu>();
                return menu == null ? new List<string>() : menu.DebugMenuItemList;
            }
        }

        public void GotoDebugMenuItem(int index)
        {
            IDebugMenu menu = Ioc.TryResolve<IDebugMenu>();
            if (menu != null)
            {
                menu.GotoDebugMenuItem(index);
            }
        }
    }
}
