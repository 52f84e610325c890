// Stand-in for the outside framework's WPF tree helpers (…Dalvevik.Map.UI.Wpf.VisualTreeHelpers).
using System;
using System.Windows;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// The element itself or its nearest visual ancestor of the type (or a subtype); null if none.
        /// </summary>
        public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
        {
            while (element != null && !type.IsInstanceOfType(element))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element;
        }
    }
}
