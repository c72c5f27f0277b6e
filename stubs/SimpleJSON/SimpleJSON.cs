// Replacement of SimpleJSON (the project's variant): JObject is the node type, JArray its array; JSON.Parse reads JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>A JSON node: an object, a value, JSON null ("null" as text) or a missing key (compares equal to null).</summary>
    public class JObject
    {
        internal enum Kind { Missing, Null, String, Number, Bool, Object, Array }
        internal Kind kind;
        internal string text = "";
        internal readonly OrderedDictionary<string, JObject> fields = new OrderedDictionary<string, JObject>();

        public JObject() { kind = Kind.Object; }
        internal JObject(Kind k, string t) { kind = k; text = t ?? ""; }
        static JObject Missing() { return new JObject(Kind.Missing, ""); }
        bool IsNullish { get { return kind == Kind.Missing; } }

        /// <summary>
        /// These indexers only read; SimpleJSON's node indexers also have setters, and writing
        /// through a missing key there adds that key to its parent.
        /// </summary>
        public virtual JObject this[string key]
        {
            get { return kind == Kind.Object && key != null && fields.TryGetValue(key, out JObject v) ? v : Missing(); }
        }
        public virtual JObject this[int index]
        {
            get { return kind == Kind.Object && index >= 0 && index < fields.Count ? fields.GetAt(index).Value : Missing(); }
        }
        public virtual int Count { get { return kind == Kind.Object ? fields.Count : 0; } }

        /// <summary>The value's text: a string's content, a number as written, "true"/"false", "null"; "" for objects, arrays and missing keys.</summary>
        public string Value { get { return kind == Kind.Object || kind == Kind.Array ? "" : text; } }

        public int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }
        public float AsFloat { get { return (float)AsDouble; } }
        public double AsDouble { get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0; } }
        public bool AsBool
        {
            get { return Value.Equals("true", StringComparison.OrdinalIgnoreCase) || AsDouble != 0; }
        }
        /// <summary>This array; an empty array for a missing key; null for other nodes.</summary>
        public JArray AsArray { get { return IsNullish ? new JArray() : this as JArray; } }
        /// <summary>This object; a missing key stays missing (== null); null for other nodes.</summary>
        public JObject AsObject { get { return kind == Kind.Object || IsNullish ? this : null; } }

        public static implicit operator string(JObject n) { return n is null || n.IsNullish ? null : n.Value; }

        public static bool operator ==(JObject a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool an = a is null || a.IsNullish, bn = b is null || (b is JObject j && j.IsNullish);
            return an && bn;
        }
        public static bool operator !=(JObject a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return IsNullish ? 0 : base.GetHashCode(); }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        internal virtual void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case Kind.Missing: return;
                case Kind.String: Quote(sb, text); return;
                case Kind.Object:
                    sb.Append('{');
                    bool first = true;
                    foreach (var p in fields)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Quote(sb, p.Key);
                        sb.Append(':');
                        p.Value.Write(sb);
                    }
                    sb.Append('}');
                    return;
                default: sb.Append(text); return;
            }
        }

        static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JArray : JObject
    {
        internal readonly List<JObject> items = new List<JObject>();

        public JArray() : base(Kind.Array, "") { }

        public override JObject this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JObject(Kind.Missing, ""); }
        }
        public override int Count { get { return items.Count; } }
        public void Add(JObject item) { items.Add(item ?? new JObject(Kind.Null, "null")); }
        public JObject Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JObject n = items[index];
            items.RemoveAt(index);
            return n;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public static class JSON
    {
        /// <summary>Parses JSON text; null when the text is empty or not well-formed JSON.</summary>
        public static JObject Parse(string json)
        {
            if (json == null) return null;
            int i = 0;
            try
            {
                JObject n = Read(json, ref i);
                Skip(json, ref i);
                return i == json.Length ? n : null;
            }
            catch (FormatException) { return null; }
            catch (IndexOutOfRangeException) { return null; }
            catch (ArgumentException) { return null; }
        }

        static void Skip(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        static JObject Read(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length) throw new FormatException();
            char c = s[i];
            if (c == '{')
            {
                var o = new JObject();
                i++; Skip(s, ref i);
                if (s[i] == '}') { i++; return o; }
                while (true)
                {
                    Skip(s, ref i);
                    if (s[i] != '"') throw new FormatException();
                    string key = ReadString(s, ref i);
                    Skip(s, ref i);
                    if (s[i++] != ':') throw new FormatException();
                    o.fields[key] = Read(s, ref i);
                    Skip(s, ref i);
                    char d = s[i++];
                    if (d == '}') return o;
                    if (d != ',') throw new FormatException();
                }
            }
            if (c == '[')
            {
                var a = new JArray();
                i++; Skip(s, ref i);
                if (s[i] == ']') { i++; return a; }
                while (true)
                {
                    a.Add(Read(s, ref i));
                    Skip(s, ref i);
                    char d = s[i++];
                    if (d == ']') return a;
                    if (d != ',') throw new FormatException();
                }
            }
            if (c == '"') return new JObject(JObject.Kind.String, ReadString(s, ref i));
            if (Word(s, ref i, "true")) return new JObject(JObject.Kind.Bool, "true");
            if (Word(s, ref i, "false")) return new JObject(JObject.Kind.Bool, "false");
            if (Word(s, ref i, "null")) return new JObject(JObject.Kind.Null, "null");
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            string num = s.Substring(start, i - start);
            if (!double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) throw new FormatException();
            return new JObject(JObject.Kind.Number, num);
        }

        static bool Word(string s, ref int i, string w)
        {
            if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
            i += w.Length;
            return true;
        }

        static string ReadString(string s, ref int i)
        {
            var sb = new StringBuilder();
            i++;
            while (true)
            {
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
