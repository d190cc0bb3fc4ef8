// Stand-in for Xamarin.Essentials: DeviceInfo, describing the machine the host runs on as an Android phone.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android in this stub, whatever the host is; Xamarin.Essentials reports the
        /// platform the app really runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        /// <summary>
        /// Read here from the host's Linux DMI files, or "unknown"; Xamarin.Essentials reads the
        /// device's own values.
        /// </summary>
        public static string Manufacturer => ReadDmi("sys_vendor");

        public static string Model => ReadDmi("product_name");

        public static string Name => Environment.MachineName;

        // The host machine's own vendor and product name (Linux), or "unknown".
        static string ReadDmi(string name)
        {
            string path = Path.Combine("/sys/devices/virtual/dmi/id", name);
            try
            {
                return File.ReadAllText(path).Trim();
            }
            catch (Exception)
            {
                return "unknown";
            }
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
