// Stand-in for the outside framework's menu item contract (…Dalvevik.Map.UI.IMenuItem).
using System;

namespace Intuit.Dalvevik.Map.UI
{
    public interface IMenuItem
    {
        /// <summary>
        /// Position in the parent menu where this item's added siblings go; -1 when not set.
        /// </summary>
        int MergeIndex { get; set; }
        string Text { get; set; }
        object Tag { get; set; }
        bool Enabled { get; set; }

        /// <summary>
        /// A new item of the same kind, not yet in any menu.
        /// </summary>
        IMenuItem NewMenuItem();
        void InsertMenuItem(int index, IMenuItem item);

        /// <summary>
        /// Removes the items added at the merge index, i.e. the siblings from that position on
        /// that share it.
        /// </summary>
        void RemoveSiblings(int mergeIndex);
        void RegisterClick(EventHandler handler);
    }
}
