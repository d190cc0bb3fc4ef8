/*
 * Turns a bool into a column width: true gives one star, so the column shares the remaining space,
 * and false or a non-bool gives zero width.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Converters
{
    /// <summary>
    /// Width of an optional grid column: true -> one star, false -> hidden (0)
    /// </summary>
    public class ValueToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any positive width reads back as true, e.g. 1* or 40 units; a width of zero reads as
            // false.
            return value is GridLength && ((GridLength)value).Value > 0;
        }
    }
}
