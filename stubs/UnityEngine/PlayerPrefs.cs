// Stand-in for UnityEngine.PlayerPrefs: typed int / float / string values kept in a JSON file (playerprefs.json) under
// Application.persistentDataPath; written on Save, at the end of a frame that changed them, on Runner.Reset and at exit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";

        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_LoadedFrom;
        private static bool s_Dirty;

        static PlayerPrefs()
        {
            Runner.Resetting += Unload;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static void Ensure()
        {
            string path = FilePath;
            if (s_LoadedFrom == path)
            {
                return;
            }
            Flush();
            s_Values.Clear();
            s_LoadedFrom = path;
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement type;
                        JsonElement value;
                        if (!p.Value.TryGetProperty("type", out type) || !p.Value.TryGetProperty("value", out value))
                        {
                            continue;
                        }
                        switch (type.GetString())
                        {
                            case "int":
                                s_Values[p.Name] = value.GetInt32();
                                break;
                            case "float":
                                s_Values[p.Name] = (float)value.GetDouble();
                                break;
                            default:
                                s_Values[p.Name] = value.GetString();
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        internal static void Flush()
        {
            if (!s_Dirty || s_LoadedFrom == null)
            {
                return;
            }
            s_Dirty = false;
            JsonWriterOptions options = new JsonWriterOptions();
            options.Indented = true;
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in s_Values)
                    {
                        w.WriteStartObject(pair.Key);
                        if (pair.Value is int)
                        {
                            w.WriteString("type", "int");
                            w.WriteNumber("value", (int)pair.Value);
                        }
                        else if (pair.Value is float)
                        {
                            w.WriteString("type", "float");
                            w.WriteNumber("value", (float)pair.Value);
                        }
                        else
                        {
                            w.WriteString("type", "string");
                            w.WriteString("value", (string)pair.Value);
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
                string tmp = s_LoadedFrom + ".tmp";
                File.WriteAllBytes(tmp, ms.ToArray());
                File.Move(tmp, s_LoadedFrom, true);
            }
        }

        private static void Unload()
        {
            Flush();
            s_Values.Clear();
            s_LoadedFrom = null;
        }

        private static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            Ensure();
            s_Values[key] = value;
            s_Dirty = true;
            // Outside a frame every change is written to disk at once; Unity holds changes in
            // memory and writes them on Save or when the application quits.
            if (!Runner.InFrame)
            {
                Flush();
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Ensure();
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Ensure();
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            Ensure();
            object v;
            return key != null && s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Ensure();
            return key != null && s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Ensure();
            if (key != null && s_Values.Remove(key))
            {
                s_Dirty = true;
                if (!Runner.InFrame)
                {
                    Flush();
                }
            }
        }

        public static void DeleteAll()
        {
            Ensure();
            s_Values.Clear();
            s_Dirty = true;
            Flush();
        }

        public static void Save()
        {
            Ensure();
            s_Dirty = true;
            Flush();
        }
    }
}
