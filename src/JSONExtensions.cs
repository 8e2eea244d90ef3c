/*
 * JSONObject helpers that escape a string value, or add a field only when its value is not the
 * default, which keeps payloads smaller.
 */
using SimpleJSON;

public static class JSONExtensions
{
    public static void AddFieldEscaped(this JSONObject json, string name, string value)
    {
        // Null is passed through as it is, and only non-null strings are escaped.
        json.AddField(name, value == null ? value : JSONNode.Escape(value));
    }

    public static void AddFieldIfNotZero(this JSONObject json, string name, int value)
    {
        // Zero is left out, so a reader must treat a missing field as 0.
        if (value != 0)
            json.AddField(name, value);
    }

    public static void AddFieldIfNotZero(this JSONObject json, string name, float value)
    {
        if (value != 0)
            json.AddField(name, value);
    }

    public static void AddFieldIfTrue(this JSONObject json, string name, bool value)
    {
        // False is left out, so a missing field means false.
        if (value)
            json.AddField(name, value);
    }

    public static void AddFieldIfNotNullAndNotEmpty(this JSONObject json, string name, string value)
    {
        // Null and empty strings are both left out.
        if (!string.IsNullOrEmpty(value))
            json.AddField(name, value);
    }
}
