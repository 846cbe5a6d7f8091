// Stand-in for the SFSLitJson namespace bundled with SmartFoxServer's client: JsonMapper.ToObject and
// JsonData, handing on to the LitJson package (its casts throw as LitJson's do, e.g. (double) on an int).
namespace SFSLitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => JsonData.Wrap(LitJson.JsonMapper.ToObject(json));
    }

    public class JsonData
    {
        private readonly LitJson.JsonData inner;

        private JsonData(LitJson.JsonData inner) { this.inner = inner; }

        internal static JsonData Wrap(LitJson.JsonData inner) => inner == null ? null : new JsonData(inner);

        public JsonData this[string prop_name] => Wrap(inner[prop_name]);
        public JsonData this[int index] => Wrap(inner[index]);
        public int Count => inner.Count;
        public override string ToString() => inner.ToString();

        public static explicit operator int(JsonData data) => (int)data.inner;
        public static explicit operator long(JsonData data) => (long)data.inner;
        public static explicit operator double(JsonData data) => (double)data.inner;
        public static explicit operator bool(JsonData data) => (bool)data.inner;
        public static explicit operator string(JsonData data) => data == null ? null : (string)data.inner;
    }
}
