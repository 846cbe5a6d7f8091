// Stand-in for SmartFoxServer's binary protocol: the loopback wire format shared by the Sfs2X stand-in
// and the GameServer stand-in. One message is one SFSObject written as one JSON line, each value as
// [typeCode, value] so that its SmartFox type survives the trip:
//   n null, b bool, y byte, s short, i int, l long, f float, d double, u utf string, t text,
//   a array ([[code, value], ...]), o object ({key: [code, value], ...}).
// Envelope: "m" (Text) names the message; its other keys are where each is built: client to server in
// Sfs2X/Requests.cs (login, logout, join, leave, ext) and SmartFox.SendPing (ping), server to client in
// GameServer/Requests.cs and Session.cs (listed at the top of Sfs2X/SmartFox.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Sfs2X.Entities.Data;

namespace Sfs2X.Protocol
{
    public static class SFSWire
    {
        private static readonly Dictionary<SFSDataType, string> Codes = new Dictionary<SFSDataType, string>
        {
            { SFSDataType.NULL, "n" }, { SFSDataType.BOOL, "b" }, { SFSDataType.BYTE, "y" },
            { SFSDataType.SHORT, "s" }, { SFSDataType.INT, "i" }, { SFSDataType.LONG, "l" },
            { SFSDataType.FLOAT, "f" }, { SFSDataType.DOUBLE, "d" }, { SFSDataType.UTF_STRING, "u" },
            { SFSDataType.TEXT, "t" }, { SFSDataType.SFS_ARRAY, "a" }, { SFSDataType.SFS_OBJECT, "o" },
        };

        public static string Encode(ISFSObject obj)
        {
            JsonWriter w = new JsonWriter();
            WriteObject(w, obj);
            return w.ToString();
        }

        public static string EncodeArray(ISFSArray arr)
        {
            JsonWriter w = new JsonWriter();
            WriteArray(w, arr);
            return w.ToString();
        }

        /// <summary>Reads one line written by Encode. Throws FormatException on anything else.</summary>
        public static SFSObject Decode(string line)
        {
            JsonData root;
            try { root = JsonMapper.ToObject(line); }
            catch (Exception e) { throw new FormatException("not a wire message: " + e.Message, e); }
            if (root == null || !root.IsObject) throw new FormatException("not a wire object");
            return ReadObject(root);
        }

        private static void WriteObject(JsonWriter w, ISFSObject obj)
        {
            w.WriteObjectStart();
            foreach (string key in obj.GetKeys())
            {
                w.WritePropertyName(key);
                WriteValue(w, obj.GetData(key));
            }
            w.WriteObjectEnd();
        }

        private static void WriteArray(JsonWriter w, ISFSArray arr)
        {
            w.WriteArrayStart();
            for (int i = 0; i < arr.Count; i++) WriteValue(w, arr.GetWrappedElementAt(i));
            w.WriteArrayEnd();
        }

        private static void WriteValue(JsonWriter w, SFSDataWrapper v)
        {
            w.WriteArrayStart();
            w.Write(Codes[v.Type]);
            switch (v.Type)
            {
                case SFSDataType.NULL: w.Write((string)null); break;
                case SFSDataType.BOOL: w.Write((bool)v.Data); break;
                case SFSDataType.BYTE: w.Write((int)(byte)v.Data); break;
                case SFSDataType.SHORT: w.Write((int)(short)v.Data); break;
                case SFSDataType.INT: w.Write((int)v.Data); break;
                case SFSDataType.LONG: w.Write((long)v.Data); break;
                // A float goes as the shortest text that reads back to the same float.
                case SFSDataType.FLOAT: w.Write(((float)v.Data).ToString("R", CultureInfo.InvariantCulture)); break;
                case SFSDataType.DOUBLE: w.Write(((double)v.Data).ToString("R", CultureInfo.InvariantCulture)); break;
                case SFSDataType.UTF_STRING:
                case SFSDataType.TEXT: w.Write((string)v.Data); break;
                case SFSDataType.SFS_ARRAY: WriteArray(w, (ISFSArray)v.Data); break;
                case SFSDataType.SFS_OBJECT: WriteObject(w, (ISFSObject)v.Data); break;
            }
            w.WriteArrayEnd();
        }

        private static SFSObject ReadObject(JsonData j)
        {
            SFSObject obj = new SFSObject();
            foreach (string key in j.Keys) obj.Put(key, ReadValue(j[key]));
            return obj;
        }

        private static SFSArray ReadArray(JsonData j)
        {
            if (!j.IsArray) throw new FormatException("array expected");
            SFSArray arr = new SFSArray();
            for (int i = 0; i < j.Count; i++) arr.Add(ReadValue(j[i]));
            return arr;
        }

        private static SFSDataWrapper ReadValue(JsonData pair)
        {
            if (pair == null || !pair.IsArray || pair.Count != 2 || !pair[0].IsString)
                throw new FormatException("[type, value] expected");
            string code = (string)pair[0];
            JsonData v = pair[1];
            switch (code)
            {
                case "n": return new SFSDataWrapper(SFSDataType.NULL, null);
                case "b": return new SFSDataWrapper(SFSDataType.BOOL, (bool)v);
                case "y": return new SFSDataWrapper(SFSDataType.BYTE, checked((byte)Whole(v)));
                case "s": return new SFSDataWrapper(SFSDataType.SHORT, checked((short)Whole(v)));
                case "i": return new SFSDataWrapper(SFSDataType.INT, checked((int)Whole(v)));
                case "l": return new SFSDataWrapper(SFSDataType.LONG, Whole(v));
                case "f": return new SFSDataWrapper(SFSDataType.FLOAT, float.Parse((string)v, CultureInfo.InvariantCulture));
                case "d": return new SFSDataWrapper(SFSDataType.DOUBLE, double.Parse((string)v, CultureInfo.InvariantCulture));
                case "u": return new SFSDataWrapper(SFSDataType.UTF_STRING, v == null ? null : (string)v);
                case "t": return new SFSDataWrapper(SFSDataType.TEXT, v == null ? null : (string)v);
                case "a": return new SFSDataWrapper(SFSDataType.SFS_ARRAY, v == null ? null : ReadArray(v));
                case "o": return new SFSDataWrapper(SFSDataType.SFS_OBJECT, v == null ? null : ReadObject(v));
                default: throw new FormatException("unknown type code " + code);
            }
        }

        private static long Whole(JsonData v)
        {
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            throw new FormatException("whole number expected");
        }
    }
}
