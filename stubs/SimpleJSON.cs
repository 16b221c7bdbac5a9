// Stand-in for the SimpleJSON library as the game's models call it: a JSON tree of objects, arrays,
// strings, numbers, booleans and null. The As* accessors also read numbers stored as strings;
// ToString writes JSON. Parsing hands on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable
    {
        public virtual JSONNode this[string key] { get { return null; } }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public virtual bool IsNull { get { return false; } }
        public virtual string Value { get { return ""; } }
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) { Add(null, item); }

        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONObject AsObject { get { return this as JSONObject; } }
        public int AsInt { get { return (int)AsDouble; } }
        public long AsLong { get { return long.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : (long)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public double AsDouble { get { return double.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : 0.0; } }
        /// <summary>
        /// A string that is neither a bool nor a number, such as "yes", gives false here, whereas
        /// SimpleJSON gives true for any non-empty Value.
        /// </summary>
        public bool AsBool { get { return bool.TryParse(Value, out var v) ? v : AsDouble != 0.0; } }

        public IEnumerator GetEnumerator() { return Children.GetEnumerator(); }
        public abstract void Write(Utf8JsonWriter writer);

        public override string ToString()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream)) Write(writer);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

        /// <summary>
        /// A missing key gives null here, whereas SimpleJSON returns a JSONLazyCreator that only
        /// compares equal to null.
        /// </summary>
        public override JSONNode this[string key] { get { return m_Dict.FirstOrDefault(p => p.Key == key).Value; } }
        public override IEnumerable<JSONNode> Children { get { return m_Dict.Select(p => p.Value); } }
        public override void Add(string key, JSONNode item)
        {
            m_Dict.RemoveAll(p => p.Key == key);
            m_Dict.Add(new KeyValuePair<string, JSONNode>(key, item));
        }

        public override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (var pair in m_Dict)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override IEnumerable<JSONNode> Children { get { return m_List; } }
        public override void Add(string key, JSONNode item) { m_List.Add(item); }

        public override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (var item in m_List) item.Write(writer);
            writer.WriteEndArray();
        }
    }

    public class JSONString : JSONNode
    {
        readonly string m_Data;
        public JSONString(string data) { m_Data = data; }
        public override string Value { get { return m_Data; } }
        public override void Write(Utf8JsonWriter writer) { writer.WriteStringValue(m_Data); }
    }

    public class JSONNumber : JSONNode
    {
        /// <summary>
        /// The number keeps its source text, so Value for 1.50 stays "1.50". SimpleJSON stores a
        /// double and gives "1.5".
        /// </summary>
        readonly string m_Data;
        public JSONNumber(string data) { m_Data = data; }
        public override string Value { get { return m_Data; } }
        public override void Write(Utf8JsonWriter writer) { writer.WriteRawValue(m_Data); }
    }

    public class JSONBool : JSONNode
    {
        readonly bool m_Data;
        public JSONBool(bool data) { m_Data = data; }
        public override string Value { get { return m_Data ? "true" : "false"; } }
        public override void Write(Utf8JsonWriter writer) { writer.WriteBooleanValue(m_Data); }
    }

    public class JSONNull : JSONNode
    {
        /// <summary>
        /// Each call makes a new node here, whereas SimpleJSON by default hands back one shared
        /// instance.
        /// </summary>
        public static JSONNull CreateOrGet() { return new JSONNull(); }
        public override bool IsNull { get { return true; } }
        public override string Value { get { return "null"; } }
        public override void Write(Utf8JsonWriter writer) { writer.WriteNullValue(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var document = JsonDocument.Parse(aJSON)) return Convert(document.RootElement);
        }

        static JSONNode Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONObject();
                    foreach (var p in element.EnumerateObject()) obj.Add(p.Name, Convert(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in element.EnumerateArray()) array.Add(Convert(item));
                    return array;
                case JsonValueKind.String: return new JSONString(element.GetString());
                case JsonValueKind.Number: return new JSONNumber(element.GetRawText());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return new JSONNull();
            }
        }
    }
}
