// Stand-in for Xamarin.Forms (no renderer): type converters used by the XAML loader and the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    static class ConverterText
    {
        public static double Number(string text)
        {
            return double.Parse(text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        public static double[] Numbers(string text)
        {
            return text.Split(',').Select(Number).ToArray();
        }
    }

    public class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
            {
                throw new InvalidOperationException("Cannot convert null into Xamarin.Forms.Color");
            }
            value = value.Trim();
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                return Color.FromHex(value);
            }
            // Only hex strings, Default and the names of public static Color fields (with or
            // without a leading "Color.", in any letter case) convert here. Xamarin.Forms also
            // parses rgb(), rgba(), hsl() and hsla() strings. Such a string finds no field here
            // and throws InvalidOperationException.
            string name = value.StartsWith("Color.", StringComparison.Ordinal) ? value.Substring(6) : value;
            if (string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase))
            {
                return Color.Default;
            }
            var field = typeof(Color).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null)
            {
                return field.GetValue(null);
            }
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Color");
        }
    }

    public class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var numbers = ConverterText.Numbers(value);
            switch (numbers.Length)
            {
                case 1:
                    return new Thickness(numbers[0]);
                case 2:
                    return new Thickness(numbers[0], numbers[1]);
                case 4:
                    return new Thickness(numbers[0], numbers[1], numbers[2], numbers[3]);
                default:
                    throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Thickness");
            }
        }
    }

    public class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string name = value.Trim();
            if (name.StartsWith("LayoutOptions.", StringComparison.Ordinal))
            {
                name = name.Substring(14);
            }
            var field = typeof(LayoutOptions).GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.LayoutOptions");
            }
            return field.GetValue(null);
        }
    }

    public class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string text = value.Trim();
            if (string.Equals(text, "auto", StringComparison.OrdinalIgnoreCase))
            {
                return GridLength.Auto;
            }
            if (text == "*")
            {
                return new GridLength(1, GridUnitType.Star);
            }
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                return new GridLength(ConverterText.Number(text.Substring(0, text.Length - 1)), GridUnitType.Star);
            }
            return new GridLength(ConverterText.Number(text));
        }
    }

    public class RectangleTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var numbers = ConverterText.Numbers(value);
            if (numbers.Length != 4)
            {
                throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Rectangle");
            }
            return new Rectangle(numbers[0], numbers[1], numbers[2], numbers[3]);
        }
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
            {
                return null;
            }
            Uri uri;
            if (Uri.TryCreate(value, UriKind.Absolute, out uri) && uri.Scheme != "file")
            {
                return ImageSource.FromUri(uri);
            }
            return ImageSource.FromFile(value);
        }
    }

    public class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            double size;
            if (double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out size))
            {
                return size;
            }
            NamedSize named;
            if (Enum.TryParse(value.Trim(), true, out named))
            {
                return Device.GetNamedSize(named, typeof(Label));
            }
            throw new InvalidOperationException("Cannot convert \"" + value + "\" into a font size");
        }
    }

    public class EasingTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            string name = value.Trim();
            if (name.StartsWith("Easing.", StringComparison.Ordinal))
            {
                name = name.Substring(7);
            }
            var field = typeof(Easing).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field == null)
            {
                throw new InvalidOperationException("Cannot convert \"" + value + "\" into Xamarin.Forms.Easing");
            }
            return field.GetValue(null);
        }
    }

    public class WebViewSourceTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new UrlWebViewSource { Url = value };
        }
    }
}
