// Stand-in for Plugin.Connectivity: the phone is always online (the server stand-in is local).
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected => true;
    }
}

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// There is no ConnectivityChanged event, unlike the plugin's interface.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}
