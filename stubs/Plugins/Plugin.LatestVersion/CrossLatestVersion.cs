// Stand-in for Plugin.LatestVersion: the installed app is the latest unless a test says a newer one is in the store.
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        // Test hook: set to true to make IsUsingLatestVersion() report that the store has a newer version.
        public static bool NewerVersionAvailable;

        public static LatestVersionImplementation Current { get; } = new LatestVersionImplementation();
    }

    public class LatestVersionImplementation
    {
        public Task<bool> IsUsingLatestVersion()
        {
            return Task.FromResult(!CrossLatestVersion.NewerVersionAvailable);
        }

        public Task OpenAppInStore()
        {
            HostBridge.Print("store: open app page");
            return Task.CompletedTask;
        }
    }
}
