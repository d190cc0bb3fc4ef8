// Stand-in for Xamarin.Essentials: SecureStorage, kept in {HostBridge.AppDataDirectory}/securestorage.json.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        /// <summary>
        /// Values sit in a plain JSON file in this stub, unlike Xamarin.Essentials, which encrypts
        /// them with the platform keystore or keychain.
        /// </summary>
        static readonly JsonStore Store = new JsonStore("securestorage.json");
        static readonly object Lock = new object();

        public static Task<string> GetAsync(string key)
        {
            string value;
            Store.Read().TryGetValue(key, out value);
            return Task.FromResult(value);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Lock)
            {
                Dictionary<string, string> values = Store.Read();
                values[key] = value;
                Store.Write(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (Lock)
            {
                Dictionary<string, string> values = Store.Read();
                bool removed = values.Remove(key);
                Store.Write(values);
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (Lock)
            {
                Store.Write(new Dictionary<string, string>());
            }
        }
    }
}
