// Stand-in for UnityEngine.JsonUtility with Unity's serializer rules: public and [SerializeField] fields (no properties,
// no static / readonly / [NonSerialized] fields), [Serializable] nested classes and structs, arrays and List<T> of them,
// enums as numbers, Unity's value types (Vector2/3/4, Quaternion, Color, Rect...) as objects of their fields,
// UnityEngine.Object references skipped; FromJsonOverwrite fills an existing object (MonoBehaviour, ScriptableObject too).
// The text is read with System.Text.Json's JsonDocument and written with Utf8JsonWriter.
#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] are Unity's serialization markers here
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            Object uo = obj as Object;
            if (!ReferenceEquals(uo, null) && !(uo is MonoBehaviour) && !(uo is ScriptableObject))
            {
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            }
            return Json.Write(obj, prettyPrint);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = Cloner.NewInstance(type);
            target = Json.Overwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            Object uo = objectToOverwrite as Object;
            if (!ReferenceEquals(uo, null) && !(uo is MonoBehaviour) && !(uo is ScriptableObject))
            {
                throw new ArgumentException("Engine types cannot be overwritten from JSON.");
            }
            if (objectToOverwrite.GetType().IsValueType)
            {
                throw new ArgumentException("Value types cannot be overwritten from JSON.");
            }
            Json.Overwrite(json, objectToOverwrite);
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Json
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Type found;
            if (s_Types.TryGetValue(name, out found))
            {
                return found;
            }
            found = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(name, false);
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (t.Name == name)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            s_Types[name] = found;
            return found;
        }

        // ---- which fields ----

        private static bool IsEngineStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && Cloner.IsStandIn(t);
        }

        private static bool IsSupported(Type t, bool refs)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            // With refs false, as for ToJson, FromJson and FromJsonOverwrite, UnityEngine.Object
            // fields are left out both when writing and when reading, whereas Unity's JsonUtility
            // writes such a field as an object holding the referenced object's instance ID.
            if (typeof(Object).IsAssignableFrom(t))
            {
                return refs;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSupported(t.GetElementType(), refs) && !t.GetElementType().IsArray;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return IsSupported(e, refs) && !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>));
            }
            if (IsEngineStruct(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition || t == typeof(object) || t == typeof(decimal))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0 && (t.IsClass || t.IsValueType);
        }

        private sealed class Member
        {
            public FieldInfo Field;
            public string Name;
            public string[] OldNames;
        }

        private static readonly Dictionary<(Type, bool), List<Member>> s_Members = new Dictionary<(Type, bool), List<Member>>();

        // With refs, UnityEngine.Object fields count too (the asset loader reads them as Resources paths).
        private static List<Member> Members(Type type, bool refs = false)
        {
            List<Member> list;
            if (s_Members.TryGetValue((type, refs), out list))
            {
                return list;
            }
            list = new List<Member>();
            if (type == typeof(Rect))
            {
                s_Members[(type, refs)] = list;
                return list;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                bool engine = IsEngineStruct(t);
                bool hasPublic = false;
                if (engine)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        hasPublic = true;
                    }
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                    {
                        continue;
                    }
                    string name = f.Name;
                    if (engine)
                    {
                        if (hasPublic && !f.IsPublic)
                        {
                            continue;
                        }
                        if (!hasPublic && name.StartsWith("m_") && name.Length > 2)
                        {
                            name = char.ToLowerInvariant(name[2]) + name.Substring(3);
                        }
                    }
                    else if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (!IsSupported(f.FieldType, refs))
                    {
                        continue;
                    }
                    Member m = new Member();
                    m.Field = f;
                    m.Name = name;
                    List<string> old = new List<string>();
                    foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                    {
                        old.Add(a.oldName);
                    }
                    m.OldNames = old.ToArray();
                    list.Add(m);
                }
            }
            s_Members[(type, refs)] = list;
            return list;
        }

        // ---- writing ----

        internal static string Write(object obj, bool pretty)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions();
                options.Indented = pretty;
                options.IndentSize = 4;
                options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                options.SkipValidation = true;
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
                {
                    Type t = obj.GetType();
                    if (t.IsPrimitive || t == typeof(string) || t.IsEnum || t.IsArray || obj is IList)
                    {
                        w.WriteStartObject();
                        w.WriteEndObject();
                    }
                    else
                    {
                        WriteObject(w, obj, 0);
                    }
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            Type type = obj.GetType();
            if (type == typeof(Rect))
            {
                Rect r = (Rect)obj;
                w.WriteNumber("x", r.x);
                w.WriteNumber("y", r.y);
                w.WriteNumber("width", r.width);
                w.WriteNumber("height", r.height);
            }
            else
            {
                foreach (Member m in Members(type))
                {
                    object v = m.Field.GetValue(obj);
                    Type ft = m.Field.FieldType;
                    if (depth >= MaxDepth && !(ft.IsPrimitive || ft.IsEnum || ft == typeof(string)))
                    {
                        continue;
                    }
                    w.WritePropertyName(m.Name);
                    WriteValue(w, ft, v, depth);
                }
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
                return;
            }
            if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
                return;
            }
            if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                return;
            }
            if (t == typeof(float))
            {
                float f = (float)v;
                if (float.IsNaN(f) || float.IsInfinity(f))
                {
                    w.WriteRawValue(f.ToString(CultureInfo.InvariantCulture) == "NaN" ? "NaN" : (f > 0 ? "Infinity" : "-Infinity"), true);
                }
                else
                {
                    w.WriteNumberValue(f);
                }
                return;
            }
            if (t == typeof(double))
            {
                double d = (double)v;
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    w.WriteRawValue(double.IsNaN(d) ? "NaN" : (d > 0 ? "Infinity" : "-Infinity"), true);
                }
                else
                {
                    w.WriteNumberValue(d);
                }
                return;
            }
            if (t == typeof(char))
            {
                w.WriteNumberValue((int)(char)v);
                return;
            }
            if (t == typeof(ulong))
            {
                w.WriteNumberValue((ulong)v);
                return;
            }
            if (t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                return;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                IEnumerable items = v as IEnumerable;
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        WriteValue(w, e, item, depth + 1);
                    }
                }
                w.WriteEndArray();
                return;
            }
            if (v == null)
            {
                v = Cloner.NewInstance(t);
            }
            WriteObject(w, v, depth + 1);
        }

        // ---- reading ----

        internal static object Overwrite(string json, object target)
        {
            return Overwrite(json, target, false);
        }

        // resolveRefs: an asset file's UnityEngine.Object fields given as strings are Resources paths, loaded.
        internal static object Overwrite(string json, object target, bool resolveRefs)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                return Populate(doc.RootElement, target, 0, resolveRefs);
            }
        }

        private static object Populate(JsonElement e, object target, int depth, bool refs)
        {
            Type type = target.GetType();
            if (type == typeof(Rect))
            {
                Rect r = (Rect)target;
                JsonElement p;
                if (e.TryGetProperty("x", out p)) r.x = (float)Number(p);
                if (e.TryGetProperty("y", out p)) r.y = (float)Number(p);
                if (e.TryGetProperty("width", out p)) r.width = (float)Number(p);
                if (e.TryGetProperty("height", out p)) r.height = (float)Number(p);
                return r;
            }
            foreach (Member m in Members(type, refs))
            {
                JsonElement p;
                bool found = e.TryGetProperty(m.Name, out p);
                for (int i = 0; !found && i < m.OldNames.Length; i++)
                {
                    found = e.TryGetProperty(m.OldNames[i], out p);
                }
                if (!found)
                {
                    continue;
                }
                object current = m.Field.GetValue(target);
                object value;
                if (TryRead(p, m.Field.FieldType, current, depth, refs, out value))
                {
                    m.Field.SetValue(target, value);
                }
            }
            return target;
        }

        private static double Number(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.True:
                    return 1;
                case JsonValueKind.False:
                    return 0;
                case JsonValueKind.String:
                    double d;
                    string s = e.GetString();
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        return d;
                    }
                    if (s == "NaN")
                    {
                        return double.NaN;
                    }
                    return 0;
                default:
                    return 0;
            }
        }

        private static bool TryRead(JsonElement e, Type t, object current, int depth, bool refs, out object result)
        {
            result = current;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (!refs || e.ValueKind != JsonValueKind.String)
                {
                    return false;
                }
                Object asset = Resources.Load(e.GetString(), t);
                if (asset == null)
                {
                    Debug.LogWarning("Asset reference '" + e.GetString() + "' (" + t.Name + ") not found under Resources.");
                }
                result = asset;
                return true;
            }
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    result = e.GetString();
                }
                else if (e.ValueKind == JsonValueKind.Null)
                {
                    result = "";
                }
                else if (e.ValueKind == JsonValueKind.Number || e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                {
                    result = e.GetRawText();
                }
                else
                {
                    return false;
                }
                return true;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                {
                    result = e.GetBoolean();
                    return true;
                }
                if (e.ValueKind == JsonValueKind.Number)
                {
                    result = e.GetDouble() != 0;
                    return true;
                }
                if (e.ValueKind == JsonValueKind.String)
                {
                    bool b;
                    if (bool.TryParse(e.GetString(), out b))
                    {
                        result = b;
                        return true;
                    }
                }
                return false;
            }
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    try
                    {
                        result = Enum.Parse(t, e.GetString(), true);
                        return true;
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }
                if (e.ValueKind != JsonValueKind.Number)
                {
                    return false;
                }
                long l;
                result = Enum.ToObject(t, e.TryGetInt64(out l) ? l : (long)e.GetDouble());
                return true;
            }
            if (t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number && e.ValueKind != JsonValueKind.String && e.ValueKind != JsonValueKind.True && e.ValueKind != JsonValueKind.False)
                {
                    return false;
                }
                if (t == typeof(float))
                {
                    result = (float)Number(e);
                    return true;
                }
                if (t == typeof(double))
                {
                    result = Number(e);
                    return true;
                }
                if (t == typeof(char))
                {
                    result = (char)(int)Number(e);
                    return true;
                }
                long l;
                ulong ul;
                if (e.ValueKind == JsonValueKind.Number && t == typeof(ulong) && e.TryGetUInt64(out ul))
                {
                    result = ul;
                    return true;
                }
                if (e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out l))
                {
                    result = Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                    return true;
                }
                double d = Math.Truncate(Number(e));
                try
                {
                    result = Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return false;
                }
                return true;
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object v;
                    if (!TryRead(item, et, DefaultOf(et), depth + 1, refs, out v))
                    {
                        v = DefaultOf(et);
                    }
                    items.Add(v);
                }
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    items.CopyTo(a, 0);
                    result = a;
                }
                else
                {
                    result = items;
                }
                return true;
            }
            if (depth >= MaxDepth || e.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            object target = current ?? Cloner.NewInstance(t);
            result = Populate(e, target, depth + 1, refs);
            return true;
        }

        private static object DefaultOf(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || typeof(Object).IsAssignableFrom(t))
            {
                return null;
            }
            return Cloner.NewInstance(t);
        }
    }
}
