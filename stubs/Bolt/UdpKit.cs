// Stand-in for Photon Bolt/UdpKit (not the real library): endpoints, token packets and the token interface.
using System.Collections.Generic;
using System.IO;

namespace UdpKit
{
    public struct UdpEndPoint
    {
        public readonly string Host;
        public readonly ushort Port;

        public UdpEndPoint(string host, ushort port) { Host = host; Port = port; }

        // "host:port"; the host may be an IP or a name like "localhost".
        public static UdpEndPoint Parse(string text)
        {
            int i = text.LastIndexOf(':');
            return new UdpEndPoint(text.Substring(0, i), ushort.Parse(text.Substring(i + 1)));
        }

        public override string ToString() { return Host + ":" + Port; }
    }

    public class UdpPacket
    {
        readonly BinaryWriter writer;
        readonly BinaryReader reader;

        internal UdpPacket(BinaryWriter w) { writer = w; }
        internal UdpPacket(BinaryReader r) { reader = r; }

        public void WriteString(string value) { writer.Write(value ?? ""); }
        public string ReadString() { return reader.ReadString(); }
        public void WriteInt(int value) { writer.Write(value); }
        public int ReadInt() { return reader.ReadInt32(); }
    }

    /// <summary>
    /// This session is an empty class here, unlike UdpKit's, which carries an id, a host name and
    /// end points.
    /// </summary>
    public class UdpSession { }

    public class Map<TKey, TValue> : Dictionary<TKey, TValue> { }
}

namespace Bolt
{
    public interface IProtocolToken
    {
        void Read(UdpKit.UdpPacket packet);
        void Write(UdpKit.UdpPacket packet);
    }
}
