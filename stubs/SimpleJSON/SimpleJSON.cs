// Stand-in for SimpleJSON (the old API: JSONNode, JSONClass, JSONArray, JSONData, JSON.Parse).
// Real parsing and writing, handed on to System.Text.Json (JsonDocument / Utf8JsonWriter).
// Kept from the old library: a missing key or index reads as a "lazy" node that compares equal to null,
// converts to a null string and reads 0 through AsInt / AsFloat; writing through it (AsInt = 5, ["k"] = x,
// AsArray / AsObject) creates the value in its parent. Plain JSONData nodes have no children (their indexers
// give null), objects and arrays have Value "". Values keep their JSON kind: numbers and booleans are written
// unquoted, strings quoted, null as null (a JSON null reads as a null string).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual void Add(JSONNode aItem)
        {
            Add("", aItem);
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual int AsInt
        {
            get
            {
                int v;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get
            {
                float v;
                if (float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0f;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public override string ToString()
        {
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = false };
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        internal virtual void Write(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator)
                return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Escapes backslash, quote and control characters the way JSON text needs them.</summary>
        public static string Escape(string aText)
        {
            var result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        /// <summary>Parses JSON text; empty text gives null, malformed text throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            // A null text throws ArgumentNullException here, while SimpleJSON's own parser fails
            // on it with a NullReferenceException when it reads the length.
            if (aJSON == null)
                throw new ArgumentNullException("aJSON");
            if (aJSON.Trim().Length == 0)
                return null;
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 256 };
            // Malformed text throws System.Text.Json's JsonException here, which is strict and
            // only relaxed for comments and trailing commas. SimpleJSON's hand-written parser
            // throws a plain Exception only for the faults it detects and accepts much text that
            // this parser refuses.
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
            {
                return FromElement(doc.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.Number:
                    return new JSONData(e.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData("true", JSONData.Kind.Bool);
                case JsonValueKind.False:
                    return new JSONData("false", JSONData.Kind.Bool);
                default:
                    return new JSONData(null, JSONData.Kind.Null);
            }
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode n in m_List)
                yield return n;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode n in m_List)
                WriteChild(writer, n);
            writer.WriteEndArray();
        }

        internal static void WriteChild(Utf8JsonWriter writer, JSONNode n)
        {
            if (ReferenceEquals(n, null))
                writer.WriteNullValue();
            else
                n.Write(writer);
        }
    }

    /// <summary>A JSON object; keys keep their order of insertion.</summary>
    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        private readonly List<string> m_Keys = new List<string>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                // A null key gives a lazy node here, whereas SimpleJSON's dictionary lookup throws
                // ArgumentNullException. Writing through that lazy node has no key, so Set calls
                // Add(aVal), which passes "" and is stored under a new GUID key.
                if (aKey != null && m_Dict.TryGetValue(aKey, out n))
                    return n;
                return new JSONLazyCreator(this, aKey);
            }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                    return null;
                return m_Dict[m_Keys[aIndex]];
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                    return;
                m_Dict[m_Keys[aIndex]] = value;
            }
        }

        public override int Count
        {
            get { return m_Keys.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey))
                aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey))
                m_Keys.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        public override JSONNode Remove(string aKey)
        {
            JSONNode n;
            // A null key returns null here, while SimpleJSON's ContainsKey check throws
            // ArgumentNullException.
            if (aKey == null || !m_Dict.TryGetValue(aKey, out n))
                return null;
            m_Dict.Remove(aKey);
            m_Keys.Remove(aKey);
            return n;
        }

        /// <summary>Yields KeyValuePair&lt;string, JSONNode&gt; for each member.</summary>
        public IEnumerator GetEnumerator()
        {
            foreach (string key in m_Keys.ToArray())
                yield return new KeyValuePair<string, JSONNode>(key, m_Dict[key]);
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (string key in m_Keys)
            {
                writer.WritePropertyName(key);
                JSONArray.WriteChild(writer, m_Dict[key]);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>A JSON value (string, number, boolean or null).</summary>
    public class JSONData : JSONNode
    {
        internal enum Kind
        {
            String,
            Number,
            Bool,
            Null
        }

        private string m_Data;
        private Kind m_Kind;

        public JSONData(string aData)
        {
            m_Data = aData;
            m_Kind = Kind.String;
        }

        internal JSONData(string aData, Kind kind)
        {
            m_Data = aData;
            m_Kind = kind;
        }

        /// <summary>
        /// In SimpleJSON these constructors are public, and there are also public ones for double
        /// and bool. Here both are internal and the other two do not exist, so outside code can
        /// build a number node only through AsInt or AsFloat.
        /// </summary>
        internal JSONData(int aData)
        {
            AsInt = aData;
        }

        internal JSONData(float aData)
        {
            AsFloat = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
                m_Kind = Kind.String;
            }
        }

        public override int AsInt
        {
            get { return base.AsInt; }
            set
            {
                m_Data = value.ToString(CultureInfo.InvariantCulture);
                m_Kind = Kind.Number;
            }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set
            {
                m_Data = value.ToString("R", CultureInfo.InvariantCulture);
                m_Kind = Kind.Number;
            }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            if (m_Data == null || m_Kind == Kind.Null)
            {
                writer.WriteNullValue();
                return;
            }
            if (m_Kind == Kind.Number)
            {
                double d;
                if (double.TryParse(m_Data, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d))
                {
                    try
                    {
                        writer.WriteRawValue(m_Data);
                        return;
                    }
                    catch (Exception)
                    {
                        writer.WriteNumberValue(d);
                        return;
                    }
                }
            }
            else if (m_Kind == Kind.Bool)
            {
                writer.WriteBooleanValue(m_Data == "true");
                return;
            }
            writer.WriteStringValue(m_Data);
        }
    }

    /// <summary>What a missing key or index reads as: equal to null, and creating the value in its parent when written.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private void Set(JSONNode aVal)
        {
            // A second write through the same lazy node is silently ignored here, because m_Node
            // has been cleared. In SimpleJSON, Set does not make this check, so the second write
            // calls Add on null and throws NullReferenceException.
            if (ReferenceEquals(m_Node, null))
                return;
            if (m_Key == null)
                m_Node.Add(aVal);
            else
                m_Node.Add(m_Key, aVal);
            m_Node = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                var tmp = new JSONArray();
                tmp.Add(value);
                Set(tmp);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                var tmp = new JSONClass();
                tmp.Add(aKey, value);
                Set(tmp);
            }
        }

        public override void Add(JSONNode aItem)
        {
            var tmp = new JSONArray();
            tmp.Add(aItem);
            Set(tmp);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            var tmp = new JSONClass();
            tmp.Add(aKey, aItem);
            Set(tmp);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return true;
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "";
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteNullValue();
        }

        public override int AsInt
        {
            get
            {
                Set(new JSONData(0));
                return 0;
            }
            set { Set(new JSONData(value)); }
        }

        public override float AsFloat
        {
            get
            {
                Set(new JSONData(0.0f));
                return 0.0f;
            }
            set { Set(new JSONData(value)); }
        }

        public override JSONArray AsArray
        {
            get
            {
                var tmp = new JSONArray();
                Set(tmp);
                return tmp;
            }
        }

        public override JSONClass AsObject
        {
            get
            {
                var tmp = new JSONClass();
                Set(tmp);
                return tmp;
            }
        }
    }

    /// <summary>The old entry point: JSON.Parse(text).</summary>
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
