// Stand-in for 32feet.NET's InTheHand.Net (BluetoothAddress, BluetoothDeviceInfo): the served
// 4.2.5 lacks BluetoothAddress.CreateFromBigEndian, and no Bluetooth stack is reachable here. Only
// the members 004's MainForm calls. A device's name comes from the machine's list of paired
// Bluetooth serial ports, bluetooth_ports.txt in the working directory (one port a line:
// "<port> <address as 12 hex digits> <name>"), the same list the System.Management stand-in
// reads; an address not in it is named by its hex digits.
using System;
using System.IO;

namespace InTheHand.Net
{
    public sealed class BluetoothAddress
    {
        private readonly ulong address;

        private BluetoothAddress(ulong address)
        {
            this.address = address;
        }

        /// <summary>
        /// The address from its six bytes, most significant first.
        /// </summary>
        public static BluetoothAddress CreateFromBigEndian(byte[] address)
        {
            if (address == null || address.Length != 6)
            {
                throw new ArgumentException("A Bluetooth address has six bytes.", "address");
            }
            ulong value = 0;
            foreach (byte b in address)
            {
                value = (value << 8) | b;
            }
            return new BluetoothAddress(value);
        }

        public override string ToString()
        {
            return address.ToString("X12");
        }
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        internal const string PairedPortsFile = "bluetooth_ports.txt";

        private readonly BluetoothAddress address;

        public BluetoothDeviceInfo(BluetoothAddress address)
        {
            this.address = address;
        }

        public string DeviceName
        {
            get
            {
                string hex = address.ToString();
                if (File.Exists(PairedPortsFile))
                {
                    foreach (string line in File.ReadAllLines(PairedPortsFile))
                    {
                        string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 3 && !parts[0].StartsWith("#")
                            && string.Equals(parts[1].Replace(":", ""), hex, StringComparison.OrdinalIgnoreCase))
                        {
                            return parts[2].Trim();
                        }
                    }
                }
                return hex;
            }
        }
    }
}
