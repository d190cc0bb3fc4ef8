// Stand-in for Com.OneSignal: push registration; this install's player id and push token are made once and kept.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Com.OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        public OneSignalBuilder StartInit(string appId)
        {
            return new OneSignalBuilder();
        }

        // Calls back with the ids kept in {AppDataDirectory}/onesignal.json (made on first use).
        public void IdsAvailable(IdsAvailableCallback callback)
        {
            string path = Path.Combine(HostBridge.AppDataDirectory, "onesignal.json");
            Dictionary<string, string> ids = null;
            if (File.Exists(path))
            {
                ids = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            }
            if (ids == null)
            {
                ids = new Dictionary<string, string>
                {
                    ["playerId"] = Guid.NewGuid().ToString(),
                    ["pushToken"] = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N")
                };
                Directory.CreateDirectory(HostBridge.AppDataDirectory);
                File.WriteAllText(path, JsonConvert.SerializeObject(ids, Formatting.Indented));
            }
            callback(ids["playerId"], ids["pushToken"]);
        }
    }

    public class OneSignalBuilder
    {
        // Nothing to register with: there is no push service here.
        public void EndInit()
        {
        }
    }
}
