// Stand-in for the SnmpSharpNet library, which no registry serves: the value types that the site
// and the device stand-in exchange. Only the members that src/ calls are public.
using System;
using System.Linq;
using System.Text;

namespace SnmpSharpNet
{
    public enum SnmpVersion { Ver1 = 0, Ver2 = 1 }

    /// <summary>An object identifier; two with the same arcs are equal.</summary>
    public class Oid
    {
        internal readonly uint[] Arcs;

        public Oid(string oid)
        {
            Arcs = oid.Trim('.').Split('.').Select(uint.Parse).ToArray();
        }

        internal Oid(uint[] arcs) { Arcs = arcs; }

        public override bool Equals(object obj)
        {
            Oid other = obj as Oid;
            return other != null && other.Arcs.SequenceEqual(Arcs);
        }

        public override int GetHashCode()
        {
            return Arcs.Aggregate(17, (h, a) => h * 31 + (int)a);
        }

        public override string ToString() { return string.Join(".", Arcs); }
    }

    /// <summary>An SNMP value: its BER tag and content bytes.</summary>
    public abstract class AsnType
    {
        internal abstract byte Tag { get; }
        internal abstract byte[] Content();
    }

    public class Integer32 : AsnType
    {
        internal readonly int Value;

        public Integer32(int value) { Value = value; }

        public Integer32(string value) { Value = int.Parse(value); }

        public static implicit operator int(Integer32 value) { return value.Value; }

        internal override byte Tag { get { return Ber.Integer; } }

        internal override byte[] Content() { return Ber.IntegerContent(Value); }

        public override string ToString() { return Value.ToString(); }
    }

    public class OctetString : AsnType
    {
        internal readonly byte[] Bytes;

        public OctetString(string value) { Bytes = Encoding.UTF8.GetBytes(value); }

        internal OctetString(byte[] bytes) { Bytes = bytes; }

        internal override byte Tag { get { return Ber.OctetString; } }

        internal override byte[] Content() { return Bytes; }

        public override string ToString() { return Encoding.UTF8.GetString(Bytes); }
    }

    /// <summary>Any other value (NULL in requests, exceptions in v2c answers), kept as read.</summary>
    internal class RawValue : AsnType
    {
        private readonly byte tag;
        private readonly byte[] content;

        internal RawValue(byte tag, byte[] content) { this.tag = tag; this.content = content; }

        internal override byte Tag { get { return tag; } }

        internal override byte[] Content() { return content; }
    }

    /// <summary>One variable binding: an OID and its value.</summary>
    public class Vb
    {
        internal readonly Oid Oid;
        internal readonly AsnType Value;

        public Vb(Oid oid, AsnType value) { Oid = oid; Value = value; }
    }
}
