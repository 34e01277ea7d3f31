// Stand-in for the SimpleJSON plug-in: JSON.Parse and the JSONNode tree (objects, arrays, values, missing keys).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONMissing(); } }
        public virtual JSONNode this[int index] { get { return new JSONMissing(); } }
        public virtual int Count { get { return 0; } }
        public virtual string Value { get { return ""; } }

        public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        public long AsLong { get { long v; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        public bool AsBool { get { bool v; return bool.TryParse(Value, out v) && v; } }
        public JSONArray AsArray { get { return this as JSONArray; } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }

        // A missing key's node counts as null.
        static object Real(object o) { return o is JSONMissing ? null : o; }
        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(Real(a), Real(b)); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    class JSONMissing : JSONNode
    {
        public override string ToString() { return ""; }
    }

    public class JSONData : JSONNode
    {
        readonly string value;
        readonly bool quoted;
        public JSONData(string value, bool quoted = true) { this.value = value; this.quoted = quoted; }
        public JSONData(long value) : this(value.ToString(CultureInfo.InvariantCulture), false) { }
        public JSONData(bool value) : this(value ? "true" : "false", false) { }
        public override string Value { get { return value; } }
        public override string ToString() { return quoted ? Quote(value) : value; }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNode this[int index] { get { return index >= 0 && index < items.Count ? items[index] : new JSONMissing(); } }
        public override int Count { get { return items.Count; } }
        public void Add(JSONNode node) { items.Add(node); }
        public override string ToString() { return "[" + string.Join(",", items) + "]"; }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();
        public override JSONNode this[string key] { get { JSONNode n; return fields.TryGetValue(key ?? "", out n) ? n : new JSONMissing(); } }
        public override int Count { get { return fields.Count; } }
        public void Add(string key, JSONNode node) { if (!fields.ContainsKey(key)) order.Add(key); fields[key] = node; }
        public override string ToString()
        {
            var parts = new List<string>();
            foreach (string k in order) parts.Add(Quote(k) + ":" + fields[k].ToString());
            return "{" + string.Join(",", parts) + "}";
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                int i = 0;
                JSONNode node = ReadValue(text, ref i);
                SkipSpace(text, ref i);
                return i == text.Length ? node : null;
            }
            catch (Exception) { return null; }
        }

        static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c) throw new FormatException("expected " + c);
            i++;
        }

        static JSONNode ReadValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONClass();
                i++;
                SkipSpace(s, ref i);
                if (s[i] == '}') { i++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref i);
                    string key = ReadString(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ReadValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (s[i++] == '}') return obj;
                    if (s[i - 1] != ',') throw new FormatException("expected , or }");
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (s[i] == ']') { i++; return arr; }
                while (true)
                {
                    arr.Add(ReadValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (s[i++] == ']') return arr;
                    if (s[i - 1] != ',') throw new FormatException("expected , or ]");
                }
            }
            if (c == '"') return new JSONData(ReadString(s, ref i));
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
            string lit = s.Substring(start, i - start);
            double d;
            if (lit == "true" || lit == "false" || lit == "null"
                || double.TryParse(lit, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new JSONData(lit, false);
            throw new FormatException("bad literal " + lit);
        }

        static string ReadString(string s, ref int i)
        {
            if (s[i] != '"') throw new FormatException("expected string");
            var sb = new StringBuilder();
            i++;
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                c = s[i++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                    default: sb.Append(c); break;
                }
            }
            i++;
            return sb.ToString();
        }
    }
}
