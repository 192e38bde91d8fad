/*
 * Gives each new tab a running number from a shared counter and a fresh SearchView, and disposes
 * that view when the tab leaves its visual parent.
 */
using System.Windows;
using System.Windows.Controls;
using CalnoLor.Views;

namespace CalnoLor.Controls
{
    public class TabItemEx : TabItem
    {
        private static int _tabCount;
        public int TabIndexEx { get; set; }

        public TabItemEx()
        {
            // Numbers start at 1 and are never reused.
            TabIndexEx = _tabCount += 1;

            Content = new SearchView();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            if (oldParent != null && Content != null)
            {
                ((SearchView)Content).Dispose();

                Content = null;
            }
        }
    }
}
