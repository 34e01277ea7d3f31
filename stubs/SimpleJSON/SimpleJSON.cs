// Stand-in for the SimpleJSON plug-in: JSON.Parse, read by System.Text.Json, and the JSONNode members the game reads.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // A key or index that is not there gives a node of kind Undefined, which counts as null.
        readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        internal static JSONNode Of(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : new JSONNode(element);
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                return element.ValueKind == JsonValueKind.Object && key != null && element.TryGetProperty(key, out child)
                    ? Of(child) : new JSONNode(default(JsonElement));
            }
        }

        public JSONNode this[int index]
        {
            // An int index on an object gives an Undefined node here. SimpleJSON returns the
            // object's value at that position.
            get { return index >= 0 && index < Count ? Of(element[index]) : new JSONNode(default(JsonElement)); }
        }

        /// <summary>
        /// An object counts 0 here. In SimpleJSON the Count of an object is its number of keys.
        /// </summary>
        public int Count { get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; } }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Object: case JsonValueKind.Array: case JsonValueKind.Undefined: return "";
                    default: return element.GetRawText();
                }
            }
        }

        public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        public long AsLong { get { long v; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        public bool AsBool { get { bool v; return bool.TryParse(Value, out v) && v; } }
        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONNode AsObject { get { return element.ValueKind == JsonValueKind.Object ? this : null; } }

        // The node as JSON text: a string keeps its quotes.
        public override string ToString() { return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText(); }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }

        static bool Missing(JSONNode node) { return ReferenceEquals(node, null) || node.element.ValueKind == JsonValueKind.Undefined; }
        public static bool operator ==(JSONNode a, object b)
        {
            return b == null ? Missing(a) : ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return element.GetHashCode(); }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element) { }
    }

    public static class JSON
    {
        // Null when the text is not JSON.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text)) return JSONNode.Of(doc.RootElement.Clone());
            }
            catch (JsonException) { return null; }
        }
    }
}
