/*
 * Exposes the tax engine's debug tools to the interview layer as a lazily created single instance.
 * The item list projects each tool pair to its value and builds a new list on every read. Choosing
 * an item posts that tool's key as a command. Disposing clears the static instance, so Instance
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.Interview;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace SoldaRix
{
    public class DebugMenu : IDebugMenu, IDisposable
    {
        private static DebugMenu myInstance = null;

        //Singleton
        public static DebugMenu Instance()
        {
            if (null == myInstance)
            {
                myInstance = new DebugMenu();
            }
            return myInstance;
        }

        private DebugMenu()
        {
        }

        /// <summary>
        /// The names of the engine's debug tools.
        /// </summary>
        public virtual ICollection<string> DebugMenuItemList
        {
            get { return TaxEngine.EngineApp.DebugTools.Select(t => t.Value).ToList(); }
        }

        /// <summary>
        /// Posts the command of the debug tool at index; it runs on the next idle pass.
        /// </summary>
        public virtual void GotoDebugMenuItem(int index)
        {
            // Index 0 posts the key of the first tool, which matches the first name in
            // DebugMenuItemList because both read DebugTools in the same order.
            AppManager.Instance().PostCommandMessage(TaxEngine.EngineApp.DebugTools[index].Key);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( ! disposing)
            {
                myInstance = null;
            }
            else
            {
                myInstance = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
