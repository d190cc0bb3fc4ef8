// Stand-in for Xamarin.Essentials: PhoneDialer and Launcher, handed to the host, which prints them.
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            HostBridge.Print("dialer: " + number);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            HostBridge.Print("browser: " + uri);
            return Task.CompletedTask;
        }
    }
}
