// Stand-in for the multiplexer device: an SNMP v1/v2c agent on UDP at 127.0.0.1 (community public)
// that keeps the device's state in memory, seeded from device.xml beside it, and answers the
// nodes of src/Teltemex/TeltemexMuxerMib.cs. It reuses the BER code of stubs/SnmpSharpNet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using SnmpSharpNet;

namespace MuxDevice
{
    class Input
    {
        public XElement Stored;                             // the input as configured: config, then programs
        public List<XElement> Scan = new List<XElement>();  // the programs that the scan finds
        public int Signal = 2, Bitrate, CcErrors, Failovers, Buffer;
    }

    class Device
    {
        const string P = "1.3.6.1.4.1.35109.1.1.1.";
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        readonly List<Input> inputs = new List<Input>();
        readonly XElement adapters;
        XElement outputs;
        bool running;
        readonly DateTime started = DateTime.UtcNow;

        public Device(XElement seed)
        {
            XElement s = seed.Element("settings");
            ints["1.1.0"] = (int)s.Attribute("bitrate");
            ints["1.2.0"] = (int)s.Attribute("tsid");
            ints["1.3.0"] = (int)s.Attribute("nwid");
            ints["1.5.0"] = (int)s.Attribute("autostart");
            ints["1.11.0"] = (int)s.Attribute("orgnwid");
            ints["1.13.0"] = (int)s.Attribute("verbosity");
            strings["1.12.0"] = (string)s.Attribute("sixml");
            strings["2.6.0"] = (string)seed.Attribute("company");
            strings["2.7.0"] = (string)seed.Attribute("deviceid");
            strings["2.8.0"] = (string)seed.Attribute("lasterror");
            adapters = seed.Element("adapters");
            outputs = seed.Element("outputs");
            foreach (XElement e in seed.Element("inputs").Elements("input"))
            {
                inputs.Add(new Input
                {
                    Stored = new XElement("input", e.Element("config")),
                    Scan = e.Elements("program").ToList(),
                    Signal = (int)e.Attribute("signal"),
                    Bitrate = (int)e.Attribute("bitrate"),
                    CcErrors = (int)e.Attribute("cc"),
                    Failovers = (int)e.Attribute("failovers"),
                    Buffer = (int)e.Attribute("buffer")
                });
            }
        }

        /// <summary>The answer to one request, or null when it is not one to answer.</summary>
        public byte[] Answer(byte[] data)
        {
            Pdu pdu;
            try { pdu = Ber.Decode(data); }
            catch (FormatException) { return null; }
            catch (IndexOutOfRangeException) { return null; }
            if (pdu.Community != "public" || (pdu.Type != Ber.GetRequest && pdu.Type != Ber.SetRequest)) return null;
            bool set = pdu.Type == Ber.SetRequest;
            pdu.Type = Ber.Response;
            var answers = new List<Vb>();
            for (int i = 0; i < pdu.Vbs.Count && pdu.ErrorStatus == 0; i++)
            {
                string oid = pdu.Vbs[i].Oid.ToString();
                int error = Ber.NoSuchName;
                if (oid.StartsWith(P))
                    error = set ? Check(oid.Substring(P.Length), pdu.Vbs[i].Value) : 0;
                AsnType value = set || error != 0 ? pdu.Vbs[i].Value : Read(oid.Substring(P.Length));
                if (value == null) error = Ber.NoSuchName;
                pdu.ErrorStatus = error;
                pdu.ErrorIndex = error == 0 ? 0 : i + 1;
                answers.Add(new Vb(pdu.Vbs[i].Oid, value));
            }
            if (pdu.ErrorStatus == 0)
            {
                if (set) foreach (Vb vb in pdu.Vbs) Write(vb.Oid.ToString().Substring(P.Length), vb.Value);
                pdu.Vbs = answers;
            }
            return Ber.Encode(pdu);
        }

        AsnType Read(string oid)
        {
            if (ints.ContainsKey(oid)) return new Integer32(ints[oid]);
            if (strings.ContainsKey(oid)) return new OctetString(strings[oid]);
            switch (oid)
            {
                case "1.4.0": return new Integer32(running ? 1 : 0);
                case "1.7.0": return Xml(PidTree());
                case "1.8.0": return Xml(new XElement("inputs", inputs.Select(i => WithDefaults(i.Stored))));
                case "1.9.0": return Xml(outputs);
                case "1.10.0": return Xml(adapters);
                case "2.1.0": return new Integer32((int)(DateTime.UtcNow - started).TotalSeconds);
                case "2.2.0": return new Integer32(running ? 1 : 5);
                case "2.3.0": return new Integer32(inputs.Sum(i => i.CcErrors));
                case "2.4.0": return new Integer32(running ? ints["1.1.0"] : 0);
                case "2.5.0": return new Integer32(0);
            }
            Input input = Row(oid, "2.10.1.1.");
            if (input != null)
            {
                switch (oid.Split('.')[4])
                {
                    case "2": return new Integer32(input.CcErrors);
                    case "3": return new Integer32(input.Bitrate);
                    case "4": return new Integer32(input.Signal);
                    case "5": return new Integer32(input.Failovers);
                    case "6": return new Integer32(input.Buffer);
                }
                return null;
            }
            input = Row(oid, "2.20.1.1.2.");
            if (input != null)
                return Xml(WithDefaults(new XElement("input", input.Stored.Element("config"), input.Scan)));
            input = Row(oid, "2.20.1.1.3.");
            return input == null ? null : Xml(WithDefaults(input.Stored));
        }

        /// <summary>0 when the value may be written to the OID, else the SNMP error status.</summary>
        int Check(string oid, AsnType value)
        {
            bool integer = value is Integer32, text = value is OctetString;
            if (ints.ContainsKey(oid) || oid == "1.4.0" || oid == "1.14.0")
            {
                if (!integer) return Ber.BadValue;
                int v = (Integer32)value;
                if ((oid == "1.4.0" || oid == "1.5.0") && v != 0 && v != 1) return Ber.BadValue;
                if (oid == "1.14.0" && (v < 0 || v >= inputs.Count)) return Ber.BadValue;
                return 0;
            }
            if (oid == "1.12.0") return text ? 0 : Ber.BadValue;
            if (oid == "1.9.0" || oid == "1.15.0" || Row(oid, "2.20.1.1.3.") != null)
                return text && Parse(value) != null ? 0 : Ber.BadValue;
            return Read(oid) == null ? Ber.NoSuchName : Ber.ReadOnly;
        }

        void Write(string oid, AsnType value)
        {
            if (ints.ContainsKey(oid)) ints[oid] = (Integer32)value;
            else if (oid == "1.12.0") strings[oid] = value.ToString();
            else if (oid == "1.4.0") running = (Integer32)value == 1;
            else if (oid == "1.14.0") inputs.RemoveAt((Integer32)value);
            else if (oid == "1.9.0") outputs = Parse(value);
            else if (oid == "1.15.0") inputs.Add(new Input { Stored = Parse(value) });
            else
            {
                Input input = Row(oid, "2.20.1.1.3.");
                XElement replaced = Parse(value);
                if (replaced.Element("config") == null) replaced.AddFirst(input.Stored.Element("config"));
                input.Stored = replaced;
            }
        }

        /// <summary>The input that a table OID's last arc names (from 1), or null.</summary>
        Input Row(string oid, string column)
        {
            int n;
            if (!oid.StartsWith(column) || oid.Length == column.Length) return null;
            string rest = oid.Substring(column.Length);
            if (column == "2.10.1.1.") rest = rest.Substring(rest.IndexOf('.') + 1);
            return int.TryParse(rest, out n) && n >= 1 && n <= inputs.Count ? inputs[n - 1] : null;
        }

        /// <summary>multiplexer &gt; input &gt; program &gt; p, each with the text the tree shows.</summary>
        XElement PidTree()
        {
            return new XElement("multiplexer", inputs.Select((input, i) =>
            {
                XElement config = input.Stored.Element("config");
                var programs = input.Stored.Elements("program").Any() ? input.Stored.Elements("program") : input.Scan;
                return new XElement("input",
                    new XAttribute("view", "Input #" + (i + 1) + " (" + (string)config.Attribute("type") + ")"),
                    new XAttribute("id", i + 1),
                    programs.Select(p => new XElement("program",
                        new XAttribute("view", "Program " + (string)p.Attribute("number") + " (PMT PID " + (string)p.Attribute("PID") + ")"),
                        new XAttribute("PID", (string)p.Attribute("PID")),
                        p.Elements("p").Select(c => new XElement("p",
                            new XAttribute("view", "PID " + (string)c.Attribute("PID") + " (type " + (string)c.Attribute("type") + ")"),
                            new XAttribute("PID", (string)c.Attribute("PID")))))));
            }));
        }

        /// <summary>A copy in which every program and p has newPID (0) and pass (true).</summary>
        static XElement WithDefaults(XElement input)
        {
            var copy = new XElement(input);
            foreach (XElement e in copy.Descendants().Where(e => e.Name == "program" || e.Name == "p"))
            {
                if (e.Attribute("newPID") == null) e.SetAttributeValue("newPID", 0);
                if (e.Attribute("pass") == null) e.SetAttributeValue("pass", "true");
            }
            return copy;
        }

        static XElement Parse(AsnType value)
        {
            try { return XDocument.Parse(value.ToString()).Root; }
            catch (System.Xml.XmlException) { return null; }
        }

        static OctetString Xml(XElement e) { return new OctetString(e.ToString(SaveOptions.DisableFormatting)); }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.xml");
            var device = new Device(XElement.Load(seed));
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)))
            {
                Console.WriteLine("Multiplexer device stand-in: SNMP on udp://127.0.0.1:" + port);
                while (true)
                {
                    IPEndPoint from = null;
                    byte[] data;
                    try { data = udp.Receive(ref from); }
                    catch (SocketException) { continue; }
                    byte[] answer = device.Answer(data);
                    if (answer != null) udp.Send(answer, answer.Length, from);
                }
            }
        }
    }
}
