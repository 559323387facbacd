// Stand-in for Photon Bolt/UdpKit (not the real library): the wire format. A frame is [int32 length][byte Msg][body];
// values are written with a type tag byte (state, event, command slots), tokens as class name + their own bytes.
using System;
using System.Collections.Generic;
using System.IO;
using UdpKit;
using UnityEngine;

namespace Bolt
{
    internal enum Msg : byte { Connect, Accept, Refuse, Event, Create, Update, Control, Destroy, Command, Result, Scene }

    internal static class Wire
    {
        internal static byte[] Frame(Msg type, Action<BinaryWriter> body)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0);
            w.Write((byte)type);
            body?.Invoke(w);
            w.Flush();
            byte[] frame = ms.ToArray();
            BitConverter.TryWriteBytes(frame.AsSpan(0, 4), frame.Length - 4);
            return frame;
        }

        internal static void WriteValues(BinaryWriter w, object[] values)
        {
            w.Write((byte)(values?.Length ?? 0));
            if (values != null) foreach (object v in values) WriteValue(w, v);
        }

        internal static object[] ReadValues(BinaryReader r)
        {
            var values = new object[r.ReadByte()];
            for (int i = 0; i < values.Length; i++) values[i] = ReadValue(r);
            return values;
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            switch (v)
            {
                case int i: w.Write((byte)1); w.Write(i); break;
                case float f: w.Write((byte)2); w.Write(f); break;
                case bool b: w.Write((byte)3); w.Write(b); break;
                case string s: w.Write((byte)4); w.Write(s); break;
                case Vector3 p: w.Write((byte)5); WriteVector(w, p); break;
                case Quaternion q: w.Write((byte)6); WriteQuaternion(w, q); break;
                case Color c: w.Write((byte)7); w.Write(c.r); w.Write(c.g); w.Write(c.b); w.Write(c.a); break;
                case NetworkId id: w.Write((byte)8); w.Write(id.PackedValue); break;
                case BoltEntity e when e != null: w.Write((byte)8); w.Write(e.networkId.PackedValue); break;
                case NetworkTransform t: w.Write((byte)9); WriteVector(w, t.Position); WriteQuaternion(w, t.Rotation); break;
                default: w.Write((byte)0); break;
            }
        }

        static object ReadValue(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case 1: return r.ReadInt32();
                case 2: return r.ReadSingle();
                case 3: return r.ReadBoolean();
                case 4: return r.ReadString();
                case 5: return ReadVector(r);
                case 6: return ReadQuaternion(r);
                case 7: return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 8: return new NetworkId(r.ReadUInt64());
                case 9: return new NetworkTransform { Position = ReadVector(r), Rotation = ReadQuaternion(r) };
                default: return null;
            }
        }

        static void WriteVector(BinaryWriter w, Vector3 p) { w.Write(p.x); w.Write(p.y); w.Write(p.z); }
        static Vector3 ReadVector(BinaryReader r) { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
        static void WriteQuaternion(BinaryWriter w, Quaternion q) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
        static Quaternion ReadQuaternion(BinaryReader r) { return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }

        internal static void WriteToken(BinaryWriter w, IProtocolToken token)
        {
            w.Write(token == null ? "" : token.GetType().FullName);
            token?.Write(new UdpPacket(w));
        }

        // Only registered token classes are read; anything else comes back as null.
        internal static IProtocolToken ReadToken(BinaryReader r, Dictionary<string, Type> registered)
        {
            Type type;
            if (!registered.TryGetValue(r.ReadString(), out type)) return null;
            var token = (IProtocolToken)Activator.CreateInstance(type);
            token.Read(new UdpPacket(r));
            return token;
        }
    }
}
