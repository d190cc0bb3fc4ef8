// Stand-in for Plugin.Multilingual: the app's current culture and the device's culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public static class CrossMultilingual
    {
        public static Multilingual Current { get; } = new Multilingual();
    }

    public class Multilingual
    {
        // Setting it changes the culture the app formats and looks resources up with, as on the phone.
        public CultureInfo CurrentCultureInfo
        {
            get
            {
                return CultureInfo.CurrentUICulture;
            }
            set
            {
                CultureInfo.DefaultThreadCurrentCulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                CultureInfo.CurrentCulture = value;
                CultureInfo.CurrentUICulture = value;
            }
        }

        // The host's culture, or en-US when the host has none (the invariant culture).
        public CultureInfo DeviceCultureInfo
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                return string.IsNullOrEmpty(culture.Name) ? new CultureInfo("en-US") : culture;
            }
        }
    }
}
