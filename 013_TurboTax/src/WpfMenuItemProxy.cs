using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.UI;

namespace TurboTax
{
    /// <summary>
    /// The use cases' menu contract (IMenuItem) over a WPF menu item, for the entries they add to
    /// the main window's menus (the recent files of the File menu).
    /// </summary>
    public class WpfMenuItemProxy : IMenuItem
    {
        private readonly MenuItem myItem;
        private readonly List<MenuItem> myAdded = new List<MenuItem>();
        private int myMergeIndex = -1;

        public WpfMenuItemProxy(MenuItem item)
        {
            myItem = item;
        }

        public int MergeIndex
        {
            get { return myMergeIndex; }
            set { myMergeIndex = value; }
        }

        public string Text
        {
            get { return myItem.Header as string; }
            // The use cases mark access keys with '&', WPF with '_'.
            set { myItem.Header = value == null ? null : value.Replace("_", "__").Replace("&", "_"); }
        }

        public object Tag
        {
            get { return myItem.Tag; }
            set { myItem.Tag = value; }
        }

        public bool Enabled
        {
            get { return myItem.IsEnabled; }
            set { myItem.IsEnabled = value; }
        }

        public IMenuItem NewMenuItem()
        {
            return new WpfMenuItemProxy(new MenuItem());
        }

        /// <summary>
        /// Entries inserted at one index keep the order they were inserted in.
        /// </summary>
        public void InsertMenuItem(int index, IMenuItem item)
        {
            MenuItem added = ((WpfMenuItemProxy)item).myItem;
            int position = Math.Min(Math.Max(index, 0) + myAdded.Count, myItem.Items.Count);
            myItem.Items.Insert(position, added);
            myAdded.Add(added);
        }

        public void RemoveSiblings(int mergeIndex)
        {
            foreach (MenuItem added in myAdded)
            {
                myItem.Items.Remove(added);
            }
            myAdded.Clear();
        }

        /// <summary>
        /// The use cases' click handlers read the clicked entry as a WinForms menu item (its Tag),
        /// so the handler gets one that carries this entry's Tag.
        /// </summary>
        public void RegisterClick(EventHandler handler)
        {
            myItem.Click += (sender, e) => handler(new System.Windows.Forms.ToolStripMenuItem { Tag = myItem.Tag }, e);
        }
    }
}
