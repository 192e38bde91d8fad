/*
 * Returns a tab width for a TabControlEx from its actual width and item count; converting back is
 * not supported.
 */
namespace CalnoLor.UIHelpers
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using CalnoLor.Controls;

    public class TabSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            TabControlEx tab = values[0] as TabControlEx;
            double width = (tab.ActualWidth - 55) / tab.Items.Count;
            // Example: width 255 with 4 items gives (255 - 55) / 4 = 50, returned as 41; any
            // result at or below 1 becomes 0.
            return width <= 1 ? 0 : width - 9;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
