/*
 * Makes the tab control wrap each item in a TabItemEx, so every tab hosts its own SearchView.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalnoLor.Controls
{
    public class TabControlEx : TabControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabItemEx();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabItemEx;
        }
    }
}
