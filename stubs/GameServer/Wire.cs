// Stand-in game server: the wire message of the game's WebSocket, a protobuf message with two
// string fields (1: the action name, 2: a JSON object as text), encoded and decoded by hand.
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    public static class Wire
    {
        public static void Decode(byte[] data, out string action, out string json)
        {
            action = null;
            json = null;
            int i = 0;
            while (i < data.Length)
            {
                ulong key = ReadVarint(data, ref i);
                int field = (int)(key >> 3);
                // A field number of 0 is read and ignored here, and wire types 3 and 4 (groups)
                // throw. A standard protobuf parser does the reverse: it rejects field 0 as an
                // invalid tag and skips unknown groups.
                switch ((int)(key & 7))
                {
                    case 0: ReadVarint(data, ref i); break;
                    case 1: i += 8; break;
                    case 5: i += 4; break;
                    case 2:
                        int length = (int)ReadVarint(data, ref i);
                        if (length < 0 || i + length > data.Length) throw new InvalidDataException("length beyond the message");
                        string text = Encoding.UTF8.GetString(data, i, length);
                        i += length;
                        if (field == 1) action = text;
                        else if (field == 2) json = text;
                        break;
                    default: throw new InvalidDataException("unsupported wire type " + (key & 7));
                }
            }
        }

        public static byte[] Encode(string action, string json)
        {
            var stream = new MemoryStream();
            WriteString(stream, 1, action);
            WriteString(stream, 2, json);
            return stream.ToArray();
        }

        static void WriteString(Stream stream, int field, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            WriteVarint(stream, (ulong)(field << 3 | 2));
            WriteVarint(stream, (ulong)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        static void WriteVarint(Stream stream, ulong value)
        {
            while (value >= 0x80)
            {
                stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            stream.WriteByte((byte)value);
        }

        static ulong ReadVarint(byte[] data, ref int i)
        {
            ulong value = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                if (i >= data.Length) throw new InvalidDataException("truncated varint");
                byte b = data[i++];
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new InvalidDataException("varint too long");
        }
    }
}
