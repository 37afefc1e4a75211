// Stand-in for the framework's System.Management (WMI), which Mono leaves unimplemented on Linux.
// Win32_NetworkAdapter and Win32_NetworkAdapterConfiguration instances come from this machine's
// own adapters (System.Net.NetworkInformation, loopback left out). EnableStatic, SetGateways and
// SetDNSServerSearchOrder change this stand-in's own record of the adapter, never the machine;
// they refuse, with return value 70, any address that is not a dotted IPv4 one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class WqlObjectQuery
    {
        internal readonly string Text;

        public WqlObjectQuery(string query) { Text = query; }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string name]
        {
            get { object v; return Properties.TryGetValue(name, out v) ? v : null; }
            set { Properties[name] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        /// <summary>What EnableStatic, SetGateways and SetDNSServerSearchOrder set, by adapter name.</summary>
        private static readonly Dictionary<string, Dictionary<string, object>> changed = new Dictionary<string, Dictionary<string, object>>();
        internal string Adapter;

        public ManagementBaseObject GetMethodParameters(string method) { return new ManagementBaseObject(); }

        public ManagementBaseObject InvokeMethod(string method, ManagementBaseObject inParams, object options)
        {
            var result = new ManagementBaseObject();
            // Every address given must be a dotted IPv4 address, else nothing is changed and the
            // call returns 70 (invalid address).
            foreach (object value in inParams.Properties.Values)
            {
                if (value is string[] && !((string[])value).All(a => a.Split('.').Length == 4 && System.Net.IPAddress.TryParse(a, out _)))
                {
                    result["ReturnValue"] = 70u;
                    return result;
                }
            }
            var record = new Dictionary<string, object>();
            if (method == "EnableStatic")
            {
                record["IPAddress"] = inParams["IPAddress"];
                record["IPSubnet"] = inParams["SubnetMask"];
            }
            else if (method == "SetGateways") record["DefaultIPGateway"] = inParams["DefaultIPGateway"];
            else if (method == "SetDNSServerSearchOrder") record["DNSServerSearchOrder"] = inParams["DNSServerSearchOrder"];
            else throw new ArgumentException("Method not found: " + method);
            lock (changed)
            {
                if (!changed.ContainsKey(Adapter)) changed[Adapter] = new Dictionary<string, object>();
                foreach (var p in record) changed[Adapter][p.Key] = Properties[p.Key] = p.Value;
            }
            result["ReturnValue"] = 0u;
            return result;
        }

        /// <summary>The instances of a WMI class, built from this machine's adapters.</summary>
        internal static List<ManagementObject> Instances(string className)
        {
            var list = new List<ManagementObject>();
            uint index = 0;
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                index++;
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                IPInterfaceProperties ip = ni.GetIPProperties();
                var o = new ManagementObject { Adapter = ni.Name };
                o["MACAddress"] = string.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                o["InterfaceIndex"] = index;
                if (className == "Win32_NetworkAdapter")
                {
                    o["NetConnectionID"] = ni.Name;
                }
                else if (className == "Win32_NetworkAdapterConfiguration")
                {
                    var v4 = ip.UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork).ToArray();
                    o["Index"] = index;
                    o["IPEnabled"] = v4.Length > 0;
                    o["IPAddress"] = v4.Length > 0 ? v4.Select(a => a.Address.ToString()).ToArray() : null;
                    o["IPSubnet"] = v4.Length > 0 ? v4.Select(a => a.IPv4Mask == null ? "" : a.IPv4Mask.ToString()).ToArray() : null;
                    o["DefaultIPGateway"] = V4(ip.GatewayAddresses.Select(g => g.Address));
                    o["DNSServerSearchOrder"] = V4(ip.DnsAddresses);
                    lock (changed)
                    {
                        if (changed.ContainsKey(ni.Name))
                            foreach (var p in changed[ni.Name]) o[p.Key] = p.Value;
                    }
                }
                else throw new ArgumentException("Invalid class: " + className);
                list.Add(o);
            }
            return list;
        }

        private static string[] V4(IEnumerable<System.Net.IPAddress> addresses)
        {
            string[] v4 = addresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
            return v4.Length > 0 ? v4 : null;
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string path;

        public ManagementClass(string path) { this.path = path; }

        public ManagementObjectCollection GetInstances() { return new ManagementObjectCollection(Instances(path)); }
    }

    public class ManagementObjectSearcher
    {
        private readonly WqlObjectQuery query;

        public ManagementObjectSearcher(WqlObjectQuery query) { this.query = query; }

        /// <summary>SELECT * FROM class [WHERE property is not null | WHERE property=value].</summary>
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query.Text, @"FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*(?:(is\s+not\s+null)|=\s*(\w+)))?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new ArgumentException("Invalid query");
            var found = ManagementObject.Instances(m.Groups[1].Value).Where(o =>
                !m.Groups[2].Success ||
                (m.Groups[3].Success ? o[m.Groups[2].Value] != null
                    : string.Equals(Convert.ToString(o[m.Groups[2].Value]), m.Groups[4].Value, StringComparison.OrdinalIgnoreCase)));
            return new ManagementObjectCollection(found.ToList());
        }
    }
}
