// Stand-in for Plugin.Connectivity (CrossConnectivity): the device's network state; connected
// unless the host says otherwise through IsConnected's setter.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// The plugin's interface also offers reachability checks, connection types and bandwidths;
    /// this stub has only the connected flag and its change event.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<ConnectivityImplementation> _current = new Lazy<ConnectivityImplementation>(() => new ConnectivityImplementation());

        public static IConnectivity Current => _current.Value;
    }

    public class ConnectivityImplementation : IConnectivity
    {
        bool _isConnected = true;

        /// <summary>Setting a new value raises ConnectivityChanged.</summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (_isConnected == value)
                    return;
                _isConnected = value;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
            }
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
