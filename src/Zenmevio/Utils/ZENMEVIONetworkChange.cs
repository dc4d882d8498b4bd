using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Watches the machine's network: NetworkAvailabilityChanged passes on the system's
    /// notification, and NetworkRestored follows an address change while the network is up
    /// (an adapter came back or got a new address). Dispose stops watching.
    /// </summary>
    public class ZENMEVIONetworkChange : IDisposable
    {
        public event NetworkAvailabilityChangedEventHandler NetworkAvailabilityChanged;
        public event EventHandler NetworkRestored;

        private bool _disposed;

        public ZENMEVIONetworkChange()
        {
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            NetworkAvailabilityChangedEventHandler handler = NetworkAvailabilityChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            EventHandler handler = NetworkRestored;
            if (handler != null && NetworkInterface.GetIsNetworkAvailable())
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The adapter that holds the address of endPoint; null when none does.
        /// </summary>
        public static NetworkInterface GetAdapterByIP(IPEndPoint endPoint)
        {
            if (endPoint == null)
            {
                return null;
            }
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.Equals(endPoint.Address))
                    {
                        return nic;
                    }
                }
            }
            return null;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
            }
        }
    }
}
