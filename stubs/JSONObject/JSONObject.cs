// Stand-in for JSONObject (the global class of the "JSONObject" Unity library), used to build request bodies:
// new JSONObject() / new JSONObject(Type), AddField(name, value), Add(value), ToString(). Writing is real and
// handed on to System.Text.Json (Utf8JsonWriter).
// Kept from the library: a new JSONObject is of Type.NULL and prints "null" until a field (it becomes an OBJECT)
// or an element (it becomes an ARRAY) is added; string values are kept as JSON-escaped text (the callers escape
// them with JSONNode.Escape first) and a null string prints as "".
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL,
        BAKED
    }

    private Type type = Type.NULL;
    private List<JSONObject> list;
    private List<string> keys;
    private string str;
    private double n;
    private bool useInt;
    private long i;
    private bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        switch (t)
        {
            case Type.ARRAY:
                list = new List<JSONObject>();
                break;
            case Type.OBJECT:
                list = new List<JSONObject>();
                keys = new List<string>();
                break;
        }
    }

    private static JSONObject Create(Type t)
    {
        return new JSONObject(t);
    }

    private static JSONObject CreateString(string val)
    {
        var obj = Create(Type.STRING);
        obj.str = val;
        return obj;
    }

    public void Add(string val)
    {
        Add(CreateString(val));
    }

    public void Add(JSONObject obj)
    {
        if (obj == null)
            return;
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null)
                list = new List<JSONObject>();
        }
        list.Add(obj);
    }

    public void AddField(string name, string val)
    {
        AddField(name, CreateString(val));
    }

    public void AddField(string name, bool val)
    {
        var obj = Create(Type.BOOL);
        obj.b = val;
        AddField(name, obj);
    }

    public void AddField(string name, int val)
    {
        AddField(name, (long)val);
    }

    public void AddField(string name, long val)
    {
        var obj = Create(Type.NUMBER);
        obj.useInt = true;
        obj.i = val;
        obj.n = val;
        AddField(name, obj);
    }

    public void AddField(string name, float val)
    {
        var obj = Create(Type.NUMBER);
        obj.n = val;
        obj.i = (long)val;
        obj.str = val.ToString("R", CultureInfo.InvariantCulture);
        AddField(name, obj);
    }

    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
            return;
        if (type != Type.OBJECT)
        {
            if (keys == null)
                keys = new List<string>();
            if (type == Type.ARRAY)
            {
                for (int k = 0; k < list.Count; k++)
                    keys.Add(k.ToString(CultureInfo.InvariantCulture));
            }
            else if (list == null)
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public override string ToString()
    {
        var stream = new MemoryStream();
        var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        using (var writer = new Utf8JsonWriter(stream, options))
        {
            Write(writer);
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int k = 0; k < list.Count; k++)
                {
                    writer.WritePropertyName(keys[k] ?? "");
                    list[k].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                    item.Write(writer);
                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(Unescape(str));
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            case Type.NUMBER:
                if (useInt)
                    writer.WriteNumberValue(i);
                else if (double.IsNaN(n) || double.IsInfinity(n))
                    writer.WriteNullValue();
                else if (str != null)
                    writer.WriteRawValue(str);
                else
                    writer.WriteNumberValue(n);
                break;
            case Type.BAKED:
                writer.WriteRawValue(str ?? "null");
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }

    // String values hold JSON-escaped text; read it back to the plain text the writer escapes again.
    // Text that is not valid escaped JSON (a bare quote, a lone backslash) is taken as it stands.
    private static string Unescape(string escaped)
    {
        if (escaped == null)
            return "";
        if (escaped.IndexOf('\\') < 0 && escaped.IndexOf('"') < 0)
            return escaped;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse("\"" + escaped + "\""))
            {
                return doc.RootElement.GetString();
            }
        }
        catch (JsonException)
        {
            return escaped;
        }
    }
}
