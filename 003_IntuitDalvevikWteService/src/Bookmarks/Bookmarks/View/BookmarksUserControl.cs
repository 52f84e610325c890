/*
 * A WPF panel with the bookmark list filling the space above an Add and a Remove button, all
 * working on BookmarksService.Instance. Each Changed event of the list queues Refresh on the
 * control's dispatcher, which rebinds the list and sets both buttons' enabled states again.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View
{
    /// <summary>
    /// Shows the bookmarks service's list: Add bookmarks the current place, a double click jumps
    /// to a bookmark, Remove deletes the selected one.
    /// </summary>
    public class BookmarksUserControl : UserControl
    {
        /// <summary>
        /// Each BookmarkElement is shown by its Title.
        /// </summary>
        private readonly ListBox myList = new ListBox { DisplayMemberPath = "Title" };
        private readonly Button myAdd = new Button { Content = "Add Bookmark", Margin = new Thickness(2) };
        private readonly Button myRemove = new Button { Content = "Remove", Margin = new Thickness(2) };

        public BookmarksUserControl()
        {
            BookmarksService service = BookmarksService.Instance;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(myAdd);
            buttons.Children.Add(myRemove);
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            // The list is the last child, so it fills what the bottom-docked buttons leave.
            panel.Children.Add(myList);
            Content = panel;

            myAdd.Click += (sender, e) => service.AddBookmark();
            myRemove.Click += (sender, e) =>
            {
                BookmarkElement selected = myList.SelectedItem as BookmarkElement;
                if (selected != null)
                {
                    service.List.Remove(selected);
                }
            };
            myList.MouseDoubleClick += (sender, e) =>
            {
                BookmarkElement selected = myList.SelectedItem as BookmarkElement;
                if (selected != null)
                {
                    service.List.JumpTo(selected);
                }
            };
            // BeginInvoke runs the refresh on the control's thread whichever thread raised
            // Changed.
            service.List.Changed += (sender, e) => Dispatcher.BeginInvoke(new System.Action(Refresh));
            Refresh();
        }

        private void Refresh()
        {
            BookmarksService service = BookmarksService.Instance;
            // Items returns a new read-only wrapper on each call, so this assignment makes the
            // list box show the current bookmarks.
            myList.ItemsSource = service.List.Items;
            myAdd.IsEnabled = service.AddBookmarkEnabled;
            // Remove is enabled while any bookmark exists, even with none selected; its handler
            // ignores a click without a selection.
            myRemove.IsEnabled = service.List.Items.Count > 0;
        }
    }
}
