// Stand-in for WMI's ManagementObjectSearcher (System.Management), whose Get() throws
// NotImplementedException under Mono: only the members 004's MainForm calls. It answers queries
// on Win32_SerialPort, the only class the app asks for, from the machine's list of paired
// Bluetooth serial ports, bluetooth_ports.txt in the working directory, one port a line:
// "<port> <address as 12 hex digits> <name>" ('#' starts a comment). Each port gives DeviceID
// (the port) and PNPDeviceID in the form Windows gives a Bluetooth serial port
// (BTHENUM\{00001101-...}_LOCALMFG&0002\7&...&0&<address>_C00000000). A where clause of the form
// "<property> like '<prefix>%'" filters on a property's start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        internal const string PairedPortsFile = "bluetooth_ports.txt";

        private static readonly Regex Query = new Regex(
            @"^\s*select\s+\*\s+from\s+(\w+)(?:\s+where\s+(\w+)\s+like\s+'([^'%]*)%'\s*)?$",
            RegexOptions.IgnoreCase);

        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match query = Query.Match(queryString);
            if (!query.Success || !string.Equals(query.Groups[1].Value, "Win32_SerialPort", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Only Win32_SerialPort is served: " + queryString);
            }
            List<ManagementBaseObject> ports = new List<ManagementBaseObject>();
            if (!File.Exists(PairedPortsFile))
            {
                return new ManagementObjectCollection(ports);
            }
            foreach (string line in File.ReadAllLines(PairedPortsFile))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                string address = parts[1].Replace(":", "").ToUpperInvariant();
                Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                properties["DeviceID"] = parts[0];
                properties["PNPDeviceID"] = @"BTHENUM\{00001101-0000-1000-8000-00805F9B34FB}_LOCALMFG&0002\7&"
                    + address.Substring(Math.Max(0, address.Length - 8)) + "&0&" + address + "_C00000000";
                ManagementBaseObject port = new ManagementBaseObject(properties);
                if (query.Groups[2].Success)
                {
                    object value = port[query.Groups[2].Value];
                    if (value == null || !value.ToString().StartsWith(query.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }
                ports.Add(port);
            }
            return new ManagementObjectCollection(ports);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public List<ManagementBaseObject>.Enumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }
}
