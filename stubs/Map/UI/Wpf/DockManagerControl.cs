// Stand-in for the outside framework's document dock (…Dalvevik.Map.UI.Wpf): tabs of documents; a
// tab whose dragging is enabled can be dragged off the tab strip into its own window, and closing
// that window docks it again.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public class DockManagerControl : ContentControl
    {
        public DockManagerControl()
        {
            DockContainer = new DockContainer();
            Content = DockContainer;
        }

        public DockContainer DockContainer { get; private set; }
    }

    public class DockContainer : TabControl
    {
        private readonly List<Window> myPopupItems = new List<Window>();

        /// <summary>
        /// Windows of the tabs dragged out; each window's Content is its DockManagerItem.
        /// </summary>
        public List<Window> PopupItems
        {
            get { return myPopupItems; }
        }

        public new DockManagerItem SelectedItem
        {
            get { return base.SelectedItem as DockManagerItem; }
        }

        internal void PopOut(DockManagerItem item, Point screenPoint)
        {
            Items.Remove(item);
            Window window = new Window
            {
                Title = Convert.ToString(item.Header), Left = screenPoint.X, Top = screenPoint.Y,
                Width = Math.Max(ActualWidth, 300), Height = Math.Max(ActualHeight, 200),
                Owner = Window.GetWindow(this), Content = item
            };
            window.Closed += (sender, e) =>
            {
                myPopupItems.Remove(window);
                if (window.Content == item)
                {
                    window.Content = null;
                    Items.Insert(Math.Min(item.TabItemIndex, Items.Count), item);
                }
            };
            myPopupItems.Add(window);
            window.Show();
        }
    }

    public class DockManagerItem : TabItem
    {
        private Point? myDragStart;

        /// <summary>
        /// Identifies the document shown (e.g. a form copy's address).
        /// </summary>
        public string Key { get; set; }

        public bool IsTabSelected
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }

        public bool IsDragEnabled { get; set; }

        /// <summary>
        /// Raised when the tab becomes the selected one.
        /// </summary>
        public event RoutedEventHandler Selected
        {
            add { AddHandler(Selector.SelectedEvent, value); }
            remove { RemoveHandler(Selector.SelectedEvent, value); }
        }

        /// <summary>
        /// Position the tab returns to when its window is closed.
        /// </summary>
        public int TabItemIndex { get; set; }

        /// <summary>
        /// Asks the document (when it is an ICommandTarget) whether it handles the command.
        /// </summary>
        public bool CanExecute(string messageKey)
        {
            ICommandTarget target = Content as ICommandTarget;
            return target != null && target.CanExecute(messageKey, EventArgs.Empty);
        }

        public bool Execute(string messageKey)
        {
            ICommandTarget target = Content as ICommandTarget;
            return target != null && target.Execute(messageKey, EventArgs.Empty);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            myDragStart = IsDragEnabled ? e.GetPosition(this) : (Point?)null;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            DockContainer container = Parent as DockContainer;
            if (myDragStart == null || e.LeftButton != MouseButtonState.Pressed || container == null)
            {
                return;
            }
            Point inContainer = e.GetPosition(container);
            if (inContainer.Y < -SystemParameters.MinimumVerticalDragDistance * 4 || inContainer.Y > container.ActualHeight)
            {
                myDragStart = null;
                container.PopOut(this, PointToScreen(e.GetPosition(this)));
            }
        }
    }
}
