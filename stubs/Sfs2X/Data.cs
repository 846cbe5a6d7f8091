// Stand-in for SmartFoxServer's typed data containers (Sfs2X.Entities.Data): SFSObject and SFSArray.
// Every value keeps its SmartFox type; a getter of another type throws as the real API does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING, TEXT, SFS_ARRAY, SFS_OBJECT
    }

    /// <summary>A value with its SmartFox type.</summary>
    public sealed class SFSDataWrapper
    {
        public SFSDataType Type { get; }
        public object Data { get; }

        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = data == null ? SFSDataType.NULL : type;
            Data = data;
        }

        internal T As<T>(SFSDataType wanted, string where)
        {
            if (Type == SFSDataType.NULL) throw new NullReferenceException(where + " is null");
            if (Type != wanted) throw new InvalidCastException(where + " holds " + Type + ", not " + wanted);
            return (T)Data;
        }

        internal string AsString(string where)
        {
            if (Type == SFSDataType.NULL) return null;
            if (Type != SFSDataType.TEXT && Type != SFSDataType.UTF_STRING)
                throw new InvalidCastException(where + " holds " + Type + ", not a string");
            return (string)Data;
        }

        internal T AsRef<T>(SFSDataType wanted, string where) where T : class
        {
            if (Type == SFSDataType.NULL) return null;
            if (Type != wanted) throw new InvalidCastException(where + " holds " + Type + ", not " + wanted);
            return (T)Data;
        }
    }

    public interface ISFSObject
    {
        bool IsNull(string key);
        bool ContainsKey(string key);
        void RemoveElement(string key);
        string[] GetKeys();
        int Size();
        SFSDataWrapper GetData(string key);

        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        string GetText(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);

        void PutNull(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutText(string key, string val);
        void PutSFSArray(string key, ISFSArray val);
        void PutSFSObject(string key, ISFSObject val);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();
        private readonly List<string> order = new List<string>();

        public static SFSObject NewInstance() => new SFSObject();

        public bool IsNull(string key) => !data.TryGetValue(key, out var w) || w.Type == SFSDataType.NULL;
        public bool ContainsKey(string key) => data.ContainsKey(key);
        public void RemoveElement(string key)
        {
            if (data.Remove(key)) order.Remove(key);
        }
        public string[] GetKeys() => order.ToArray();
        public int Size() => data.Count;

        public SFSDataWrapper GetData(string key) => data.TryGetValue(key, out var w) ? w : null;

        private SFSDataWrapper Wrapper(string key) =>
            data.TryGetValue(key, out var w) ? w : new SFSDataWrapper(SFSDataType.NULL, null);

        public bool GetBool(string key) => Wrapper(key).As<bool>(SFSDataType.BOOL, key);
        public byte GetByte(string key) => Wrapper(key).As<byte>(SFSDataType.BYTE, key);
        public short GetShort(string key) => Wrapper(key).As<short>(SFSDataType.SHORT, key);
        public int GetInt(string key) => Wrapper(key).As<int>(SFSDataType.INT, key);
        public long GetLong(string key) => Wrapper(key).As<long>(SFSDataType.LONG, key);
        public float GetFloat(string key) => Wrapper(key).As<float>(SFSDataType.FLOAT, key);
        public double GetDouble(string key) => Wrapper(key).As<double>(SFSDataType.DOUBLE, key);
        public string GetUtfString(string key) => Wrapper(key).AsString(key);
        public string GetText(string key) => Wrapper(key).AsString(key);
        public ISFSArray GetSFSArray(string key) => Wrapper(key).AsRef<ISFSArray>(SFSDataType.SFS_ARRAY, key);
        public ISFSObject GetSFSObject(string key) => Wrapper(key).AsRef<ISFSObject>(SFSDataType.SFS_OBJECT, key);

        public void Put(string key, SFSDataWrapper value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (!data.ContainsKey(key)) order.Add(key);
            data[key] = value;
        }

        public void PutNull(string key) => Put(key, new SFSDataWrapper(SFSDataType.NULL, null));
        public void PutBool(string key, bool val) => Put(key, new SFSDataWrapper(SFSDataType.BOOL, val));
        public void PutByte(string key, byte val) => Put(key, new SFSDataWrapper(SFSDataType.BYTE, val));
        public void PutShort(string key, short val) => Put(key, new SFSDataWrapper(SFSDataType.SHORT, val));
        public void PutInt(string key, int val) => Put(key, new SFSDataWrapper(SFSDataType.INT, val));
        public void PutLong(string key, long val) => Put(key, new SFSDataWrapper(SFSDataType.LONG, val));
        public void PutFloat(string key, float val) => Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val));
        public void PutDouble(string key, double val) => Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val));
        public void PutUtfString(string key, string val) => Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING, val));
        public void PutText(string key, string val) => Put(key, new SFSDataWrapper(SFSDataType.TEXT, val));
        public void PutSFSArray(string key, ISFSArray val) => Put(key, new SFSDataWrapper(SFSDataType.SFS_ARRAY, val));
        public void PutSFSObject(string key, ISFSObject val) => Put(key, new SFSDataWrapper(SFSDataType.SFS_OBJECT, val));

        /// <summary>
        /// GetDump here returns the single-line wire encoding. SmartFox's own GetDump prints an
        /// indented dump that names each value's type.
        /// </summary>
        public string GetDump() => Protocol.SFSWire.Encode(this);
        public override string ToString() => GetDump();
    }

    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        int Size();
        SFSDataWrapper GetWrappedElementAt(int index);

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        string GetText(int index);
        ISFSArray GetSFSArray(int index);
        ISFSObject GetSFSObject(int index);

        void AddNull();
        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddText(string val);
        void AddSFSArray(ISFSArray val);
        void AddSFSObject(ISFSObject val);
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> items = new List<SFSDataWrapper>();

        public static SFSArray NewInstance() => new SFSArray();

        public int Count => items.Count;
        public int Size() => items.Count;
        public SFSDataWrapper GetWrappedElementAt(int index) => items[index];

        /// <summary>Enumerates the stored values: SFSObject for objects, string for texts, boxed numbers.</summary>
        public IEnumerator GetEnumerator()
        {
            foreach (SFSDataWrapper w in items) yield return w.Data;
        }

        private static string At(int index) => "element " + index;
        public bool GetBool(int index) => items[index].As<bool>(SFSDataType.BOOL, At(index));
        public byte GetByte(int index) => items[index].As<byte>(SFSDataType.BYTE, At(index));
        public short GetShort(int index) => items[index].As<short>(SFSDataType.SHORT, At(index));
        public int GetInt(int index) => items[index].As<int>(SFSDataType.INT, At(index));
        public long GetLong(int index) => items[index].As<long>(SFSDataType.LONG, At(index));
        public float GetFloat(int index) => items[index].As<float>(SFSDataType.FLOAT, At(index));
        public double GetDouble(int index) => items[index].As<double>(SFSDataType.DOUBLE, At(index));
        public string GetUtfString(int index) => items[index].AsString(At(index));
        public string GetText(int index) => items[index].AsString(At(index));
        public ISFSArray GetSFSArray(int index) => items[index].AsRef<ISFSArray>(SFSDataType.SFS_ARRAY, At(index));
        public ISFSObject GetSFSObject(int index) => items[index].AsRef<ISFSObject>(SFSDataType.SFS_OBJECT, At(index));

        public void Add(SFSDataWrapper value) => items.Add(value);
        public void AddNull() => Add(new SFSDataWrapper(SFSDataType.NULL, null));
        public void AddBool(bool val) => Add(new SFSDataWrapper(SFSDataType.BOOL, val));
        public void AddByte(byte val) => Add(new SFSDataWrapper(SFSDataType.BYTE, val));
        public void AddShort(short val) => Add(new SFSDataWrapper(SFSDataType.SHORT, val));
        public void AddInt(int val) => Add(new SFSDataWrapper(SFSDataType.INT, val));
        public void AddLong(long val) => Add(new SFSDataWrapper(SFSDataType.LONG, val));
        public void AddFloat(float val) => Add(new SFSDataWrapper(SFSDataType.FLOAT, val));
        public void AddDouble(double val) => Add(new SFSDataWrapper(SFSDataType.DOUBLE, val));
        public void AddUtfString(string val) => Add(new SFSDataWrapper(SFSDataType.UTF_STRING, val));
        public void AddText(string val) => Add(new SFSDataWrapper(SFSDataType.TEXT, val));
        public void AddSFSArray(ISFSArray val) => Add(new SFSDataWrapper(SFSDataType.SFS_ARRAY, val));
        public void AddSFSObject(ISFSObject val) => Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val));

        /// <summary>
        /// As with SFSObject.GetDump, this returns the single-line wire encoding, not SmartFox's
        /// indented, type-annotated dump.
        /// </summary>
        public string GetDump() => Protocol.SFSWire.EncodeArray(this);
        public override string ToString() => GetDump();
    }
}
