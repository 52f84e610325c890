// Stand-in for the outside framework's menu proxy (…Dalvevik.Map.UI.WinForm): IMenuItem over a
// ToolStripMenuItem, whose sub-items hold the added entries.
using System;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    public class ToolStripMenuItemProxy : IMenuItem
    {
        private readonly ToolStripMenuItem myItem;

        /// <summary>
        /// The item is passed as object because it usually arrives as an event's sender.
        /// </summary>
        public ToolStripMenuItemProxy(object item)
        {
            myItem = (ToolStripMenuItem)item;
        }

        public int MergeIndex { get { return myItem.MergeIndex; } set { myItem.MergeIndex = value; } }
        public string Text { get { return myItem.Text; } set { myItem.Text = value; } }
        public object Tag { get { return myItem.Tag; } set { myItem.Tag = value; } }
        public bool Enabled { get { return myItem.Enabled; } set { myItem.Enabled = value; } }

        public IMenuItem NewMenuItem()
        {
            return new ToolStripMenuItemProxy(new ToolStripMenuItem());
        }

        public void InsertMenuItem(int index, IMenuItem item)
        {
            ToolStripItemCollection items = myItem.DropDownItems;
            items.Insert(Math.Min(Math.Max(index, 0), items.Count), ((ToolStripMenuItemProxy)item).myItem);
        }

        public void RemoveSiblings(int mergeIndex)
        {
            ToolStripItemCollection items = myItem.DropDownItems;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].MergeIndex == mergeIndex)
                {
                    items.RemoveAt(i);
                }
            }
        }

        public void RegisterClick(EventHandler handler)
        {
            myItem.Click += handler;
        }
    }
}
