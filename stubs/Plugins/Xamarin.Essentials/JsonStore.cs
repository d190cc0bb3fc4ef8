// Stand-in for Xamarin.Essentials: the JSON file in the app's data folder that Preferences and SecureStorage keep.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Values are written as plain JSON text, while Essentials' SecureStorage encrypts them with
    /// the platform keystore.
    /// </summary>
    class JsonStore
    {
        readonly string _fileName;
        readonly object _lock = new object();

        public JsonStore(string fileName)
        {
            _fileName = fileName;
        }

        // The path is taken each time, so a test may point HostBridge.AppDataDirectory elsewhere.
        string FilePath => Path.Combine(HostBridge.AppDataDirectory, _fileName);

        public Dictionary<string, string> Read()
        {
            lock (_lock)
            {
                if (!File.Exists(FilePath))
                {
                    return new Dictionary<string, string>();
                }
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    ?? new Dictionary<string, string>();
            }
        }

        public void Write(Dictionary<string, string> values)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(HostBridge.AppDataDirectory);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }
    }
}
