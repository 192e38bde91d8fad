/*
 * Picks a tree item style by item type: SearchedFile items get FirstStyle, any other non-null item
 * gets SecondStyle, and a null item falls back to the base selector.
 */
namespace CalnoLor.UIHelpers
{
    using System.Windows;
    using System.Windows.Controls;
    using CalnoLor.Types;

    public class TreeViewItemStyleSelector : StyleSelector
    {
        public Style FirstStyle { get; set; }

        public Style SecondStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item != null)
            {
                return item is SearchedFile ? this.FirstStyle : this.SecondStyle;
            }

            return base.SelectStyle(item, container);
        }
    }
}
