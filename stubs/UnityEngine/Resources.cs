// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset: Load reads the project's data folder
// (<app base>/Resources, where src/Resources is copied): a ScriptableObject from <path>.json, a TextAsset from
// <path>.txt|.xml|.json|.bytes|.csv|.html|.htm|.yaml; GameObject prefabs (and other assets) come from builders the host
// registers (Resources.RegisterPrefab / Register, the stand-in's own). A path that holds nothing gives null, as in Unity.
// Loaded assets are cached: loading the same path twice gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes;
        internal string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? "";
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            this.name = name;
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    m_Text = DecodeText(m_Bytes);
                }
                return m_Text;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (m_Bytes == null)
                {
                    m_Bytes = Encoding.UTF8.GetBytes(m_Text ?? "");
                }
                return m_Bytes;
            }
        }

        public override string ToString()
        {
            return text;
        }

        private static string DecodeText(byte[] b)
        {
            if (b == null)
            {
                return "";
            }
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(b, 3, b.Length - 3);
            }
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
            {
                return Encoding.Unicode.GetString(b, 2, b.Length - 2);
            }
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
            }
            return Encoding.UTF8.GetString(b);
        }
    }

    public sealed class Resources
    {
        // Nothing is held beyond what the code references: unloading finishes at the next frame.
        private sealed class FinishedOperation : AsyncOperation
        {
            internal override void Tick()
            {
                SetDone();
            }
        }

        private static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Func<Object>> s_Builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static string s_Root;

        static Resources()
        {
            Runner.Resetting += () => s_Cache.Clear();
        }

        // The data folder Resources.Load reads (the stand-in's own; tests may point it elsewhere; null = <app base>/Resources).
        public static string DataFolder
        {
            get { return s_Root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set
            {
                s_Root = value;
                s_Cache.Clear();
            }
        }

        // The stand-in's own: what a prefab under Resources holds, as code that builds it. The builder runs once, on the first
        // Load, with the objects it makes kept out of the scene (a prefab asset: no Awake, no Update); Instantiate copies it.
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_Builders[Normalize(path)] = () => build();
            s_Cache.Remove(Normalize(path) + "|prefab");
        }

        // The stand-in's own: any other asset under Resources (a sprite, a clip, a ScriptableObject made in code).
        public static void Register(string path, Func<Object> build)
        {
            s_Builders[Normalize(path)] = build;
            s_Cache.Remove(Normalize(path) + "|prefab");
        }

        private static string Normalize(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            return path;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == null)
            {
                systemTypeInstance = typeof(Object);
            }
            path = Normalize(path);
            Object built = LoadBuilt(path, systemTypeInstance);
            if (built != null)
            {
                return built;
            }
            string file = FindFile(path, systemTypeInstance);
            if (file == null)
            {
                return null;
            }
            return LoadFile(path, file, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                T t = o as T;
                if (t != null)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            List<Object> list = new List<Object>();
            string prefix = path.Length == 0 ? "" : path + "/";
            foreach (string key in new List<string>(s_Builders.Keys))
            {
                if (key.Equals(path, StringComparison.OrdinalIgnoreCase) || key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    Object o = LoadBuilt(key, systemTypeInstance);
                    if (o != null)
                    {
                        list.Add(o);
                    }
                }
            }
            string dir = ResolveDirectory(path);
            if (dir != null)
            {
                List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string rel = Path.GetRelativePath(DataFolder, file).Replace('\\', '/');
                    string assetPath = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (s_Builders.ContainsKey(assetPath) || !Fits(file, systemTypeInstance))
                    {
                        continue;
                    }
                    Object o = LoadFile(assetPath, file, systemTypeInstance);
                    if (o != null && !list.Contains(o))
                    {
                        list.Add(o);
                    }
                }
            }
            else
            {
                string file = FindFile(path, systemTypeInstance);
                if (file != null)
                {
                    Object o = LoadFile(path, file, systemTypeInstance);
                    if (o != null)
                    {
                        list.Add(o);
                    }
                }
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new FinishedOperation();
        }

        // The asset under the data folder named after the type (e.g. GeneralSettings.json for GeneralSettings), or null.
        internal static Object FindByTypeName(Type type)
        {
            string root = DataFolder;
            if (!Directory.Exists(root))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(root, type.Name + ".*", SearchOption.AllDirectories))
            {
                if (!Fits(file, type))
                {
                    continue;
                }
                string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                string assetPath = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                Object o = Load(assetPath, type);
                if (o != null)
                {
                    return o;
                }
            }
            return null;
        }

        // ---- registered builders ----

        private static Object LoadBuilt(string path, Type type)
        {
            string key = null;
            foreach (string k in s_Builders.Keys)
            {
                if (string.Equals(k, path, StringComparison.OrdinalIgnoreCase))
                {
                    key = k;
                    break;
                }
            }
            if (key == null)
            {
                return null;
            }
            Object asset;
            if (!s_Cache.TryGetValue(key + "|prefab", out asset) || asset == null)
            {
                asset = Build(s_Builders[key]);
                if (asset == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(asset.name))
                {
                    int slash = key.LastIndexOf('/');
                    asset.name = slash >= 0 ? key.Substring(slash + 1) : key;
                }
                s_Cache[key + "|prefab"] = asset;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static Object Build(Func<Object> build)
        {
            World.AssetDepth++;
            Lifecycle.Suspend();
            Object asset = null;
            try
            {
                asset = build();
                GameObject go = asset as GameObject;
                if (go != null)
                {
                    MarkAsset(go);
                    Blanks.Fill(go);
                }
            }
            catch (Exception e)
            {
                Lifecycle.Report(e);
            }
            finally
            {
                World.AssetDepth--;
                World.PendingActivation.RemoveAll(g => g.m_IsAsset);
                Lifecycle.Resume();
            }
            return asset;
        }

        private static void MarkAsset(GameObject go)
        {
            if (!go.m_IsAsset)
            {
                go.m_IsAsset = true;
                World.GameObjects.Remove(go);
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkAsset(child.gameObject);
            }
        }

        // ---- files ----

        private static bool Fits(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // In Unity a .json file under Resources only ever loads as a TextAsset, and a
                // .asset file holds Unity's own serialized format rather than JSON, so asking
                // Unity for a ScriptableObject finds neither; this stub reads both kinds of file
                // as JSON into a ScriptableObject.
                return ext == ".json" || ext == ".asset";
            }
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
            {
                // In this stub a .asset file also answers a TextAsset request and is returned as
                // raw text, whereas Unity imports .asset files as serialized objects and never as
                // a TextAsset.
                return Array.IndexOf(s_TextExtensions, ext) >= 0 || ext == ".asset";
            }
            // Every other requested type, such as GameObject, Texture2D, Sprite, AudioClip or
            // Material, is never read from a file here, so only a registered builder can supply
            // it; Unity loads such assets from their imported files under Resources.
            return false;
        }

        private static string ResolveDirectory(string path)
        {
            string dir = DataFolder;
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    {
                        next = d;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                dir = next;
            }
            return dir;
        }

        private static string FindFile(string path, Type type)
        {
            int slash = path.LastIndexOf('/');
            string dir = ResolveDirectory(slash >= 0 ? path.Substring(0, slash) : "");
            if (dir == null)
            {
                return null;
            }
            string name = slash >= 0 ? path.Substring(slash + 1) : path;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && Fits(f, type))
                {
                    return f;
                }
            }
            // Unity allows the extension in the name for nothing, but a name with dots (e.g. "quests.xml") is a name.
            foreach (string f in files)
            {
                if (string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase) && Fits(f, type))
                {
                    return f;
                }
            }
            return null;
        }

        private static Object LoadFile(string path, string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool wantsAsset = typeof(ScriptableObject).IsAssignableFrom(type) || (type == typeof(Object) && ext == ".asset");
            string key = path + "|" + (wantsAsset ? "asset" : "text");
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null)
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            Object result = null;
            if (wantsAsset)
            {
                result = LoadScriptable(path, file, type);
            }
            else
            {
                result = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            }
            if (result != null)
            {
                s_Cache[key] = result;
            }
            return result != null && type.IsInstanceOfType(result) ? result : null;
        }

        // A ScriptableObject asset: the JSON of its serialized fields (JsonUtility's format). A top-level "$type" names the
        // class when the asked-for type is a base class; a reference to another asset is its Resources path as a string.
        private static Object LoadScriptable(string path, string file, Type type)
        {
            int slash = path.LastIndexOf('/');
            return ScriptableFromJson(File.ReadAllText(file), type, slash >= 0 ? path.Substring(slash + 1) : path);
        }

        // For the stand-in's other loaders (asset bundles): a ScriptableObject asset of the given (base) type from its JSON;
        // null when the JSON's "$type" names a class that is not one.
        internal static ScriptableObject ScriptableFromJson(string json, Type type, string name)
        {
            Type actual = type;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    JsonElement t;
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out t) && t.ValueKind == JsonValueKind.String)
                    {
                        Type named = Json.FindType(t.GetString());
                        if (named != null && type.IsAssignableFrom(named))
                        {
                            actual = named;
                        }
                        else if (named != null)
                        {
                            return null;
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + name + " is not valid JSON: " + e.Message);
                return null;
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(actual) || actual.IsAbstract)
            {
                return null;
            }
            ScriptableObject so = ScriptableObject.Create(actual);
            if (so == null)
            {
                return null;
            }
            so.name = name;
            Json.Overwrite(json, so, true);
            Blanks.FillObject(so, null);
            Lifecycle.CallAny(so, "Awake");
            Lifecycle.CallAny(so, "OnEnable");
            return so;
        }
    }
}
