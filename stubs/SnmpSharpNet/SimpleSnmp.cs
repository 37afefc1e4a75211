// Stand-in for the SnmpSharpNet library: a v1/v2c manager over UDP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SnmpSharpNet
{
    public class SimpleSnmp
    {
        private static int nextRequestId = new Random().Next(1, 1 << 20);
        private readonly IPEndPoint agent;
        private readonly string community;
        private readonly int timeout;
        private readonly int retries;

        public SimpleSnmp(string peerName, int peerPort, string community, int timeout, int retries)
        {
            IPAddress address;
            if (!IPAddress.TryParse(peerName, out address))
                address = Dns.GetHostAddresses(peerName).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            agent = new IPEndPoint(address, peerPort);
            this.community = community;
            this.timeout = timeout;
            this.retries = retries;
        }

        /// <summary>Gets the values of the OIDs; null when the agent is silent or answers an error.</summary>
        public Dictionary<Oid, AsnType> Get(SnmpVersion version, string[] oids)
        {
            return Request(version, Ber.GetRequest, oids.Select(o => new Vb(new Oid(o), new RawValue(Ber.Null, new byte[0]))));
        }

        /// <summary>Sets the values; null when the agent is silent or answers an error.</summary>
        public Dictionary<Oid, AsnType> Set(SnmpVersion version, Vb[] vbs)
        {
            return Request(version, Ber.SetRequest, vbs);
        }

        private Dictionary<Oid, AsnType> Request(SnmpVersion version, byte type, IEnumerable<Vb> vbs)
        {
            var pdu = new Pdu { Version = version, Community = community, Type = type, RequestId = System.Threading.Interlocked.Increment(ref nextRequestId) };
            pdu.Vbs.AddRange(vbs);
            byte[] request = Ber.Encode(pdu);
            using (var udp = new UdpClient(agent.AddressFamily))
            {
                udp.Client.ReceiveTimeout = timeout;
                for (int attempt = 0; attempt <= retries; attempt++)
                {
                    try
                    {
                        udp.Send(request, request.Length, agent);
                        DateTime until = DateTime.UtcNow.AddMilliseconds(timeout);
                        while (DateTime.UtcNow < until)
                        {
                            IPEndPoint from = null;
                            Pdu answer = Ber.Decode(udp.Receive(ref from));
                            if (answer.Type != Ber.Response || answer.RequestId != pdu.RequestId) continue;
                            if (answer.ErrorStatus != 0) return null;
                            var result = new Dictionary<Oid, AsnType>();
                            foreach (Vb vb in answer.Vbs) result[vb.Oid] = vb.Value;
                            return result;
                        }
                    }
                    catch (SocketException)
                    {
                        // no answer within the timeout, or the port is closed: try again
                    }
                    catch (FormatException)
                    {
                        // not an SNMP message: wait for the next attempt
                    }
                }
            }
            return null;
        }
    }
}
