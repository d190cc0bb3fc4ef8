/*
 * Inverts a bound bool in both directions. Null or any non-bool counts as false, so both Convert
 * and ConvertBack return true for it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Converters
{
    /// <summary>
    /// true -> false, false -> true
    /// </summary>
    public class BooleanToInverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
