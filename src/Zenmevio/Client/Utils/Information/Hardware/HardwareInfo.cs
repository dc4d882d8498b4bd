/*
 * Reports facts about this machine as strings: network adapters, processor, physical memory and
 * screens. Each class has one shared static instance, and every property reads the system again on
 * each call, so values follow changes such as an adapter going down. NetworkInfo's three
 * properties all filter adapters the same way, through ActiveInterfaces.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils.Information.Hardware
{
    /// <summary>
    /// The network adapters of this machine that are up (loopback and tunnels left out).
    /// </summary>
    public class NetworkInfo
    {
        private static readonly NetworkInfo _instance = new NetworkInfo();

        public static NetworkInfo Instance
        {
            get { return _instance; }
        }

        private static List<NetworkInterface> ActiveInterfaces()
        {
            List<NetworkInterface> list = new List<NetworkInterface>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only adapters that are up are kept, and loopback and tunnel adapters are left
                // out.
                if (nic.OperationalStatus == OperationalStatus.Up
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                {
                    list.Add(nic);
                }
            }
            return list;
        }

        /// <summary>
        /// One line an adapter: its name, type and IPv4 addresses.
        /// </summary>
        public string Network
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (NetworkInterface nic in ActiveInterfaces())
                {
                    List<string> addresses = new List<string>();
                    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses are listed. An adapter with none still gets a line,
                        // ending after the colon.
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            addresses.Add(address.Address.ToString());
                        }
                    }
                    sb.AppendFormat("\t{0} ({1}): {2}\r\n", nic.Description, nic.NetworkInterfaceType, string.Join(", ", addresses.ToArray()));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The types of the adapters, separated by ";".
        /// </summary>
        public string NetworkInterfaceTypeString
        {
            get
            {
                List<string> types = new List<string>();
                foreach (NetworkInterface nic in ActiveInterfaces())
                {
                    types.Add(nic.NetworkInterfaceType.ToString());
                }
                // This gives a string such as "Ethernet;Wireless80211", or an empty string when no
                // adapter is up.
                return string.Join(";", types.ToArray());
            }
        }

        public int NetworkCardNumber
        {
            // The adapters are listed again on each call, so the count can differ from what
            // Network showed a moment earlier.
            get { return ActiveInterfaces().Count; }
        }
    }

    public class CpuInfo
    {
        private static readonly CpuInfo _instance = new CpuInfo();

        public static CpuInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The processor name (from the environment) and its count of logical processors.
        /// </summary>
        public string CpuString
        {
            get
            {
                // When PROCESSOR_IDENTIFIER is missing or empty, only the bitness of the operating
                // system is shown, as in "64-bit x8". The count is Environment.ProcessorCount.
                string name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
                return string.Format("{0} x{1}", string.IsNullOrEmpty(name) ? (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit") : name, Environment.ProcessorCount);
            }
        }
    }

    public class MemoryInfo
    {
        private static readonly MemoryInfo _instance = new MemoryInfo();

        public static MemoryInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The physical memory in MB.
        /// </summary>
        public string MemoryString
        {
            get
            {
                // ComputerInfo comes from the Microsoft.VisualBasic assembly. The division
                // truncates, so 8,589,934,592 bytes show as "8192MB".
                ulong bytes = new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
                return string.Format("{0}MB", bytes / (1024 * 1024));
            }
        }
    }

    public class MonitorInfo
    {
        private static readonly MonitorInfo _instance = new MonitorInfo();

        public static MonitorInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The primary screen's size and colour depth, as "1024*768*32".
        /// </summary>
        public string Resolution
        {
            get
            {
                Screen screen = Screen.PrimaryScreen;
                // Bounds is the whole screen, taskbar included; BitsPerPixel is the colour depth.
                return string.Format("{0}*{1}*{2}", screen.Bounds.Width, screen.Bounds.Height, screen.BitsPerPixel);
            }
        }

        /// <summary>
        /// The screens, one "name width*height" each, separated by ";".
        /// </summary>
        public string MonitorString
        {
            get
            {
                List<string> screens = new List<string>();
                foreach (Screen screen in Screen.AllScreens)
                {
                    // Screens appear in the order Screen.AllScreens gives them, each under its
                    // device name.
                    screens.Add(string.Format("{0} {1}*{2}", screen.DeviceName, screen.Bounds.Width, screen.Bounds.Height));
                }
                return string.Join(";", screens.ToArray());
            }
        }
    }
}
