// Stand-in for Plugin.Permissions: the user has granted every permission the app asks for.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    class PermissionsImplementation : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (Permission permission in permissions)
            {
                results[permission] = PermissionStatus.Granted;
            }
            return Task.FromResult(results);
        }

        /// <summary>
        /// Opens nothing in this stub, unlike the plugin, which opens the app's page in the device
        /// settings; here it only prints and returns true.
        /// </summary>
        public bool OpenAppSettings()
        {
            HostBridge.Print("settings: open app settings");
            return true;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }

    public enum Permission
    {
        Camera = 2,
        Photos = 8,
        Storage = 12
    }

    public enum PermissionStatus
    {
        Denied = 0,
        Granted = 2
    }
}
