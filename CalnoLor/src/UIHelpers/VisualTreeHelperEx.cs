/*
 * WPF visual-tree helpers. The extension methods cast an ItemsControl's generated container,
 * looked up by item or by index, to the requested type. FindVisualChild searches descendants
 * depth-first for the first element of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace CalnoLor.UIHelpers
{
    public static class UIExtensionMethods
    {
        public static T ContainerFromItem<T>(this System.Windows.Controls.ItemsControl control, object item) where T : DependencyObject
        {
            // A container of another type throws InvalidCastException. A null container, such as
            // one not yet generated, comes back as null.
            return (T)control.ItemContainerGenerator.ContainerFromItem(item);
        }

        public static T ContainerFromIndex<T>(this System.Windows.Controls.ItemsControl control, int index) where T : DependencyObject
        {
            return (T)control.ItemContainerGenerator.ContainerFromIndex(index);
        }
    }

    public static class VisualTreeHelperEx
    {
        /// <summary>
        /// Finds the first visual descendant of the given type, or returns null
        /// when no such child exists.
        /// </summary>
        public static T FindVisualChild<T>(Visual visual) where T : Visual
        {
            // The search is depth-first and pre-order: each child is tested before its own
            // descendants. For example, if child 0 has a matching grandchild and child 1 itself
            // matches, the grandchild is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child != null)
                {
                    T correctlyTyped = child as T;
                    if (correctlyTyped != null)
                    {
                        return correctlyTyped;
                    }
                    T descendent = FindVisualChild<T>(child);
                    if (descendent != null)
                    {
                        return descendent;
                    }
                }
            }
            return null;
        }
    }
}
