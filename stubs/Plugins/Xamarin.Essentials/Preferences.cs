// Stand-in for Xamarin.Essentials: Preferences, read from {HostBridge.AppDataDirectory}/preferences.json.
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly JsonStore Store = new JsonStore("preferences.json");

        public static int Get(string key, int defaultValue)
        {
            string value;
            if (Store.Read().TryGetValue(key, out value))
            {
                // Values are stored as text in this stub and parsed back; Xamarin.Essentials
                // stores ints as typed platform settings.
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        public static string Get(string key, string defaultValue)
        {
            string value;
            return Store.Read().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            var values = Store.Read();
            values[key] = value;
            Store.Write(values);
        }
    }
}
