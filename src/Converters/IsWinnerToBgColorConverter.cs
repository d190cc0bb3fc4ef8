/*
 * Maps true to a fixed highlight colour and anything else, including null, to Transparent.
 * ConvertBack returns true only when the colour equals that highlight exactly.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FendaRex.Solmeza.Converters
{
    /// <summary>
    /// Row background: the winner / selected row is highlighted, the others are transparent
    /// </summary>
    public class IsWinnerToBgColorConverter : IValueConverter
    {
        /// <summary>
        /// Parsed once into a static field; ConvertBack compares against this same value.
        /// </summary>
        static readonly Color HighlightColor = Color.FromHex("#F49470");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? HighlightColor : Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color && (Color)value == HighlightColor;
        }
    }
}
