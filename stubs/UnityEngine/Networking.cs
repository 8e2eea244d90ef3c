// Stand-in for UnityEngine's web access and bundles: WWW, WWWForm, UnityEngine.Networking.UnityWebRequest (with its
// download / upload handlers), AssetBundle, AssetBundleRequest and AssetBundleCreateRequest.
// WWW and UnityWebRequest do real HTTP with System.Net.Http (file:// URLs read the file) on a Task; coroutines wait on
// them (WWW is a CustomYieldInstruction, Send/SendWebRequest give an AsyncOperation). As in Unity, error is null on
// success and "<code> <reason>" on a non-2xx answer, or the failure's message.
//
// AssetBundle content format (the stand-in's own, plain): a bundle is a zip archive whose entries are its assets, each
// entry named by its asset path (e.g. "Assets/SettingsBundles/quests.xml") or by the tail of it (a zip of the bundle's
// folder: "quests.xml", "Levels/Match3Levels.xml"). LoadAsset(name) finds, ignoring case, the entry whose path is name,
// else the longest entry path that name ends with, else the entry whose file name (or file name without extension) is
// name. What an entry gives:
//   .txt .xml .json .bytes .csv .html .htm .yaml .fnt  -> TextAsset (the entry's bytes)
//   .asset, or .json asked for as a ScriptableObject    -> the ScriptableObject: JSON of its serialized fields (JsonUtility's
//                                                           format) with a top-level "$type" naming the class (the same
//                                                           rule as Resources)
//   .png .jpg .jpeg                                     -> Texture2D (PNG decoded), or a Sprite over the whole texture
//                                                           (pivot at the centre, 100 pixels per unit) when a Sprite is asked
//   .mat                                                -> a blank Material named after the entry
//   .anim                                               -> an AnimationClip (optional JSON of its fields, e.g. m_Length)
//   .prefab                                             -> the prefab the host registered with Resources.RegisterPrefab
//                                                           under the path the entry's text names (or, when empty, under the
//                                                           entry's own path without extension)
// An asset path not in the zip falls back to what the host registered with Resources under that path (without extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Builds form bodies, runs web requests and opens zip-based asset bundles for code written
    /// against Unity's networking API. WWWForm turns its fields into either a url-encoded body or a
    /// multipart body. WWW and UnityWebRequest pass the url, verb, body and headers to
    /// HttpTransfer, which runs the exchange on a background task; callers poll it through IsDone,
    /// whose first check in each frame can block for up to PollWaitMilliseconds. UnityWebRequest
    /// copies the finished body into its download handler on the first status read after
    /// completion, and it refuses a second send. AssetBundle reads every zip entry into memory at
    /// load time and caches each created asset per entry and kind until Unload; a static list of
    /// open bundles is cleared on Runner.Resetting.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> _fieldNames = new List<string>();
        private readonly List<byte[]> _formData = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _types = new List<string>();
        private readonly byte[] _boundary;
        private bool _containsFiles;

        public WWWForm()
        {
            string b = "StandIn" + Guid.NewGuid().ToString("N").Substring(0, 24);
            _boundary = Encoding.ASCII.GetBytes(b);
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            _fieldNames.Add(fieldName);
            _fileNames.Add(null);
            _formData.Add(e.GetBytes(value ?? string.Empty));
            _types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _containsFiles = true;
            bool isPng = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4e
                && contents[3] == 0x47 && contents[4] == 0x0d && contents[5] == 0x0a && contents[6] == 0x1a && contents[7] == 0x0a;
            if (fileName == null) fileName = fieldName + (isPng ? ".png" : ".dat");
            if (mimeType == null) mimeType = isPng ? "image/png" : "application/octet-stream";
            _fieldNames.Add(fieldName);
            _fileNames.Add(fileName);
            _formData.Add(contents ?? new byte[0]);
            _types.Add(mimeType);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (_containsFiles) result["Content-Type"] = "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(_boundary) + "\"";
                else result["Content-Type"] = "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (_containsFiles)
                    {
                        byte[] dDash = Encoding.ASCII.GetBytes("--");
                        byte[] crlf = Encoding.ASCII.GetBytes("\r\n");
                        for (int i = 0; i < _formData.Count; i++)
                        {
                            ms.Write(crlf, 0, crlf.Length);
                            ms.Write(dDash, 0, dDash.Length);
                            ms.Write(_boundary, 0, _boundary.Length);
                            ms.Write(crlf, 0, crlf.Length);
                            StringBuilder head = new StringBuilder();
                            head.Append("Content-Type: ").Append(_types[i]).Append("\r\n");
                            head.Append("Content-disposition: form-data; name=\"").Append(_fieldNames[i]).Append("\"");
                            if (_fileNames[i] != null) head.Append("; filename=\"").Append(_fileNames[i]).Append("\"");
                            head.Append("\r\n\r\n");
                            byte[] h = Encoding.UTF8.GetBytes(head.ToString());
                            ms.Write(h, 0, h.Length);
                            ms.Write(_formData[i], 0, _formData[i].Length);
                        }
                        ms.Write(crlf, 0, crlf.Length);
                        ms.Write(dDash, 0, dDash.Length);
                        ms.Write(_boundary, 0, _boundary.Length);
                        ms.Write(dDash, 0, dDash.Length);
                        ms.Write(crlf, 0, crlf.Length);
                    }
                    else
                    {
                        for (int i = 0; i < _formData.Count; i++)
                        {
                            if (i > 0) ms.WriteByte((byte)'&');
                            byte[] k = Encoding.UTF8.GetBytes(WWW.EscapeURL(_fieldNames[i]));
                            byte[] v = Encoding.UTF8.GetBytes(WWW.EscapeURL(Encoding.UTF8.GetString(_formData[i])));
                            ms.Write(k, 0, k.Length);
                            ms.WriteByte((byte)'=');
                            ms.Write(v, 0, v.Length);
                        }
                    }
                    return ms.ToArray();
                }
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly HttpTransfer _transfer;
        // As in Unity, a download is seen done from the next frame on, never in the frame that started it.
        private readonly int _startFrame = Time.frameCount;
        private AssetBundle _assetBundle;
        private Texture2D _texture;

        public WWW(string url)
        {
            _transfer = HttpTransfer.Start(url, null, null, null);
        }

        public WWW(string url, WWWForm form)
        {
            _transfer = HttpTransfer.Start(url, "POST", form.data, form.headers);
        }

        public WWW(string url, byte[] postData)
        {
            _transfer = HttpTransfer.Start(url, postData == null ? null : "POST", postData, null);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _transfer = HttpTransfer.Start(url, postData == null ? null : "POST", postData, headers);
        }

        private string _cacheTo;

        // A version in the cache (Caching) is read from it; otherwise it is downloaded and kept there.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string cached = Caching.PathFor(url, version);
            if (Caching.IsVersionCached(url, version)) return new WWW(new Uri(cached).AbsoluteUri);
            WWW www = new WWW(url);
            www._cacheTo = Caching.enabled ? cached : null;
            return www;
        }

        public override bool keepWaiting { get { return !isDone; } }

        public string url { get { return _transfer.Url; } }
        public bool isDone
        {
            get
            {
                bool done = _transfer.IsDone && Time.frameCount != _startFrame;
                if (done && _cacheTo != null && _transfer.Error == null && _transfer.Body != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_cacheTo));
                    File.WriteAllBytes(_cacheTo, _transfer.Body);
                    _cacheTo = null;
                }
                return done;
            }
        }
        public float progress { get { return _transfer.IsDone ? 1f : _transfer.Progress; } }

        public string error
        {
            get { return _transfer.IsDone ? _transfer.Error : null; }
        }

        public byte[] bytes
        {
            get { return _transfer.IsDone && _transfer.Body != null ? _transfer.Body : new byte[0]; }
        }

        public string text
        {
            get { return _transfer.IsDone ? _transfer.DecodeText() : string.Empty; }
        }

        // Unity's WWW gives the header names in capitals, and the status line under "STATUS".
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (!_transfer.IsDone) return result;
                foreach (KeyValuePair<string, string> h in _transfer.ResponseHeaders) result[h.Key.ToUpperInvariant()] = h.Value;
                if (_transfer.StatusCode > 0) result["STATUS"] = "HTTP/1.1 " + _transfer.StatusCode + " " + _transfer.ReasonPhrase;
                return result;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && _transfer.IsDone && _transfer.Error == null)
                {
                    _assetBundle = AssetBundle.LoadFromMemory(bytes);
                    if (_assetBundle != null)
                    {
                        _assetBundle.SetNameFromUrl(url);
                    }
                }
                return _assetBundle;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    if (_transfer.IsDone && _transfer.Error == null) _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public void Dispose() { _transfer.Abort(); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        // Unity's escaping: form-url-encoding (space as '+', '%xx' for the rest).
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return string.Empty;
            byte[] raw = e.GetBytes(s);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in raw)
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(((int)b).ToString("x2"));
                }
            }
            return sb.ToString();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_AssetBundle;
        internal Func<AssetBundle> m_Load;

        public AssetBundle assetBundle { get { return m_AssetBundle; } }

        internal override void Tick()
        {
            if (m_Load != null)
            {
                m_AssetBundle = m_Load();
                m_Load = null;
            }
            SetDone();
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }

        internal override void Tick()
        {
            SetDone();
        }
    }

    public sealed class AssetBundle : Object
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        private readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private bool _unloaded;

        static AssetBundle()
        {
            Runner.Resetting += () => { lock (s_Loaded) s_Loaded.Clear(); };
        }

        private AssetBundle() { }

        internal void SetNameFromUrl(string url)
        {
            string path = url ?? string.Empty;
            int q = path.IndexOf('?');
            if (q >= 0) path = path.Substring(0, q);
            string last = path.TrimEnd('/');
            int slash = last.LastIndexOf('/');
            if (slash >= 0) last = last.Substring(slash + 1);
            name = Uri.UnescapeDataString(last);
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
        /// <summary>
        /// The crc argument is ignored in this stub; Unity compares a non-zero CRC with the
        /// bundle's contents and fails the load when they do not match.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null || binary.Length == 0) return null;
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        using (Stream s = entry.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle._entries[entry.FullName.Replace('\\', '/')] = ms.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            lock (s_Loaded) s_Loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            byte[] all = File.ReadAllBytes(path);
            if (offset > 0)
            {
                byte[] rest = new byte[all.Length - (int)offset];
                Array.Copy(all, (int)offset, rest, 0, rest.Length);
                all = rest;
            }
            AssetBundle bundle = LoadFromMemory(all, crc);
            if (bundle != null) bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.m_Load = () => LoadFromMemory(binary, crc);
            return r;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.m_Load = () => LoadFromFile(path, crc, offset);
            return r;
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string key in _entries.Keys) names.Add(key.ToLowerInvariant());
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        public bool Contains(string name) { return FindEntry(name, typeof(Object)) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (_unloaded) return null;
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (name.Length == 0) throw new ArgumentException("The input asset name cannot be empty.");
            if (type == null) type = typeof(Object);
            string entry = FindEntry(name, type);
            if (entry == null)
            {
                // Not in the zip: what the host registered under the same path.
                string ext = Path.GetExtension(name);
                string withoutExt = ext.Length > 0 ? name.Substring(0, name.Length - ext.Length) : name;
                return Resources.Load(withoutExt, type);
            }
            return LoadEntry(entry, type);
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            // The asset is loaded at once, when the request is created, so the request finishes on
            // its first Tick; Unity loads the asset in the background over later frames.
            r.m_Asset = LoadAsset(name, type);
            return r;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T)))
            {
                T t = o as T;
                if (t != null) result.Add(t);
            }
            return result.ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> result = new List<Object>();
            if (_unloaded) return result.ToArray();
            List<string> keys = new List<string>(_entries.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                if (!Fits(key, type)) continue;
                Object o = LoadEntry(key, type);
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in _loaded.Values)
                {
                    if (!(o is GameObject) && o != null) DestroyImmediate(o, true);
                }
            }
            _loaded.Clear();
            lock (s_Loaded) s_Loaded.Remove(this);
        }

        // The entry named name exactly, else the one whose path is the tail of name (a bundle zipped from a folder keeps the
        // paths inside it: "Levels/Match3Levels.xml" answers "Assets/SettingsBundles/Levels/Match3Levels.xml"), else by file
        // name, else by file name without extension.
        private string FindEntry(string name, Type type)
        {
            string wanted = name.Replace('\\', '/');
            string byTail = null, byFileName = null, byShortName = null;
            List<string> keys = new List<string>(_entries.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                if (!Fits(key, type)) continue;
                if (string.Equals(key, wanted, StringComparison.OrdinalIgnoreCase)) return key;
                if (wanted.EndsWith("/" + key, StringComparison.OrdinalIgnoreCase) && (byTail == null || key.Length > byTail.Length)) byTail = key;
                string file = Path.GetFileName(key);
                if (byFileName == null && string.Equals(file, wanted, StringComparison.OrdinalIgnoreCase)) byFileName = key;
                if (byShortName == null && string.Equals(Path.GetFileNameWithoutExtension(key), wanted, StringComparison.OrdinalIgnoreCase)) byShortName = key;
            }
            return byTail ?? byFileName ?? byShortName;
        }

        private static bool Fits(string entry, Type type)
        {
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            bool text = Array.IndexOf(s_TextExtensions, ext) >= 0;
            bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            if (type == typeof(Object)) return true;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ext == ".asset" || ext == ".json";
            if (typeof(TextAsset).IsAssignableFrom(type)) return text;
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture)) return image;
            if (type == typeof(Material)) return ext == ".mat";
            if (type == typeof(AnimationClip) || type == typeof(Motion)) return ext == ".anim";
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return ext == ".prefab";
            return false;
        }

        private Object LoadEntry(string entry, Type type)
        {
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            string kind;
            if (ext == ".asset" || (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))) kind = "asset";
            else if (Array.IndexOf(s_TextExtensions, ext) >= 0) kind = "text";
            else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") kind = type == typeof(Sprite) ? "sprite" : "texture";
            else kind = ext;
            string key = entry + "|" + kind;
            Object cached;
            if (!_loaded.TryGetValue(key, out cached) || cached == null)
            {
                cached = CreateAsset(entry, kind, _entries[entry], type);
                if (cached == null) return null;
                _loaded[key] = cached;
            }
            if (type.IsInstanceOfType(cached)) return cached;
            GameObject go = cached as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static Object CreateAsset(string entry, string kind, byte[] data, Type type)
        {
            string shortName = Path.GetFileNameWithoutExtension(entry);
            switch (kind)
            {
                case "text":
                    return new TextAsset(data, shortName);
                case "asset":
                    return CreateScriptable(entry, shortName, Encoding.UTF8.GetString(data), type);
                case "texture":
                case "sprite":
                {
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(data);
                    tex.name = shortName;
                    if (kind == "texture") return tex;
                    Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
                    sprite.name = shortName;
                    return sprite;
                }
                case ".mat":
                {
                    Material m = new Material();
                    m.name = shortName;
                    return m;
                }
                case ".anim":
                {
                    AnimationClip clip = new AnimationClip();
                    string json = Encoding.UTF8.GetString(data).Trim();
                    if (json.StartsWith("{")) JsonUtility.FromJsonOverwrite(json, clip);
                    clip.name = shortName;
                    return clip;
                }
                case ".prefab":
                {
                    string path = Encoding.UTF8.GetString(data).Trim();
                    if (path.Length == 0) path = entry.Substring(0, entry.Length - Path.GetExtension(entry).Length);
                    GameObject prefab = Resources.Load<GameObject>(path);
                    if (prefab == null) Debug.LogWarning("AssetBundle: no prefab registered for " + entry);
                    return prefab;
                }
            }
            return null;
        }

        // The same rule as Resources: JsonUtility's JSON of the serialized fields, a top-level "$type" naming the class.
        private static Object CreateScriptable(string entry, string shortName, string json, Type type)
        {
            Type actual = typeof(ScriptableObject).IsAssignableFrom(type) ? type : typeof(ScriptableObject);
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    JsonElement t;
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out t) && t.ValueKind == JsonValueKind.String)
                    {
                        Type named = Json.FindType(t.GetString());
                        if (named == null)
                        {
                            Debug.LogError("AssetBundle: " + entry + " names an unknown type " + t.GetString());
                            return null;
                        }
                        if (!actual.IsAssignableFrom(named)) return null;
                        actual = named;
                    }
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("AssetBundle: " + entry + " is not valid JSON: " + e.Message);
                return null;
            }
            if (actual.IsAbstract) return null;
            ScriptableObject so = ScriptableObject.Create(actual);
            if (so == null) return null;
            so.name = shortName;
            Json.Overwrite(json, so, true);
            Blanks.FillObject(so, null);
            Lifecycle.CallAny(so, "Awake");
            Lifecycle.CallAny(so, "OnEnable");
            return so;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d == null ? null : HttpTransfer.DecodeBytes(d, null);
        }

        internal virtual void Receive(byte[] body)
        {
            m_Data = body;
            m_IsDone = true;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;

        internal override void Tick()
        {
            if (m_Request.isDone) SetDone();
            else SetProgress(m_Request.downloadProgress);
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private HttpTransfer _transfer;
        private bool _delivered;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }
        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? string.Empty));
        }

        // Unity 5.6/2017: Post(uri, string) sends the string form-url-encoded.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData))
            {
                string escaped = WWWTranscoder.URLEncode(postData);
                r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(escaped));
                r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            }
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                r.uploadHandler = new UploadHandlerRaw(formData.data);
                foreach (KeyValuePair<string, string> h in formData.headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) r.uploadHandler.contentType = h.Value;
                    else r.SetRequestHeader(h.Key, h.Value);
                }
            }
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm form = new WWWForm();
            if (formFields != null) foreach (KeyValuePair<string, string> f in formFields) form.AddField(f.Key, f.Value);
            return Post(uri, form);
        }

        public static string EscapeURL(string s) { return WWW.EscapeURL(s); }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }

        public bool isDone { get { Deliver(); return _transfer != null && _transfer.IsDone; } }
        public long responseCode { get { Deliver(); return _transfer != null && _transfer.IsDone ? _transfer.StatusCode : -1; } }
        public bool isNetworkError { get { Deliver(); return _transfer != null && _transfer.IsDone && _transfer.StatusCode <= 0 && _transfer.Error != null; } }
        public bool isHttpError { get { Deliver(); return _transfer != null && _transfer.IsDone && _transfer.StatusCode >= 400; } }
        [Obsolete("UnityWebRequest.isError has been renamed to isNetworkError for clarity.")]
        public bool isError { get { return isNetworkError; } }
        // Unity's UnityWebRequest.error names network failures; an HTTP error status is left to responseCode / isHttpError.
        public string error
        {
            get
            {
                Deliver();
                if (_transfer == null || !_transfer.IsDone) return null;
                return _transfer.StatusCode <= 0 ? _transfer.Error : null;
            }
        }
        public float downloadProgress { get { return _transfer == null ? -1f : (_transfer.IsDone ? 1f : _transfer.Progress); } }

        /// <summary>
        /// Unity throws an ArgumentException for a null or empty header name, but this stub stores
        /// any name; only a null name fails, and it fails in the dictionary with
        /// ArgumentNullException.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            if (_transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            _requestHeaders[name] = value;
        }

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            Dictionary<string, string> headers = new Dictionary<string, string>(_requestHeaders);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (uploadHandler != null && !string.IsNullOrEmpty(uploadHandler.contentType) && !headers.ContainsKey("Content-Type"))
            {
                headers["Content-Type"] = uploadHandler.contentType;
            }
            _transfer = HttpTransfer.Start(url, method, body, headers, timeout);
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.m_Request = this;
            return op;
        }

        /// <summary>
        /// Only an unfinished transfer is aborted here, and the download and upload handlers are
        /// not disposed; Unity's Dispose also disposes both handlers by default.
        /// </summary>
        public void Dispose()
        {
            if (_transfer != null && !_transfer.IsDone) _transfer.Abort();
        }

        private void Deliver()
        {
            if (_delivered || _transfer == null || !_transfer.IsDone) return;
            _delivered = true;
            if (downloadHandler != null) downloadHandler.Receive(_transfer.Body ?? new byte[0]);
        }
    }

    internal static class WWWTranscoder
    {
        public static string URLEncode(string s) { return WWW.EscapeURL(s); }
    }
}

namespace UnityEngine.StandIn
{
    // One HTTP exchange on a Task (or a file read for file:// URLs). Finished values are read once IsDone is true.
    internal sealed class HttpTransfer
    {
        private static readonly HttpClient s_Client = CreateClient();

        // While a transfer runs, each frame that polls it waits up to this long (real time) for it to finish, so a
        // player loop that runs frames faster than real time (tests) still sees loopback answers in a few frames.
        public static int PollWaitMilliseconds = 100;

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly ManualResetEventSlim _finished = new ManualResetEventSlim(false);
        private int _lastWaitFrame = -1;
        private volatile bool _done;
        private volatile bool _sent;
        private long _received;
        private long _expected = -1;

        public string Url;
        public byte[] Body;
        public string Error;
        public int StatusCode;
        public string ReasonPhrase = string.Empty;
        public string Charset;
        public Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private static HttpClient CreateClient()
        {
            HttpClientHandler handler = new HttpClientHandler();
            handler.AllowAutoRedirect = true;
            handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            HttpClient client = new HttpClient(handler);
            client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
            return client;
        }

        public bool IsDone
        {
            get
            {
                if (!_done && PollWaitMilliseconds > 0 && _lastWaitFrame != Time.frameCount)
                {
                    _lastWaitFrame = Time.frameCount;
                    _finished.Wait(PollWaitMilliseconds);
                }
                return _done;
            }
        }
        public bool RequestSent { get { return _sent; } }

        public float Progress
        {
            get
            {
                long expected = Interlocked.Read(ref _expected);
                if (expected <= 0) return 0f;
                return Math.Min(0.99f, Interlocked.Read(ref _received) / (float)expected);
            }
        }

        public static HttpTransfer Start(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            return Start(url, method, body, headers, 0);
        }

        public static HttpTransfer Start(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
        {
            HttpTransfer t = new HttpTransfer();
            t.Url = url;
            Task.Run(() => t.Run(url, method, body, headers, timeoutSeconds));
            return t;
        }

        public void Abort()
        {
            if (_done) return;
            try { _cancel.Cancel(); } catch (ObjectDisposedException) { }
        }

        private async Task Run(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
        {
            try
            {
                Uri uri;
                if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    Error = "Malformed URL";
                    return;
                }
                if (uri.IsFile)
                {
                    _sent = true;
                    string path = uri.LocalPath;
                    if (File.Exists(path))
                    {
                        Body = File.ReadAllBytes(path);
                        StatusCode = 0;
                    }
                    else
                    {
                        Error = "Couldn't open file " + path;
                    }
                    return;
                }
                if (timeoutSeconds > 0) _cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                string verb = method ?? (body != null ? "POST" : "GET");
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(verb), uri))
                {
                    string contentType = null;
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        contentType = "application/x-www-form-urlencoded";
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                contentType = h.Value;
                                continue;
                            }
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    if (request.Content != null && contentType != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token).ConfigureAwait(false))
                    {
                        _sent = true;
                        StatusCode = (int)response.StatusCode;
                        ReasonPhrase = response.ReasonPhrase ?? string.Empty;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) ResponseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) ResponseHeaders[h.Key] = string.Join(", ", h.Value);
                        if (response.Content.Headers.ContentType != null) Charset = response.Content.Headers.ContentType.CharSet;
                        long? length = response.Content.Headers.ContentLength;
                        Interlocked.Exchange(ref _expected, length.HasValue ? length.Value : -1);
                        using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token).ConfigureAwait(false)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                Interlocked.Add(ref _received, n);
                            }
                            Body = ms.ToArray();
                        }
                        if (StatusCode < 200 || StatusCode >= 300)
                        {
                            Error = StatusCode + " " + ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                StatusCode = 0;
                Error = _cancel.IsCancellationRequested && !_sent ? "Request timeout" : "Request aborted";
            }
            catch (HttpRequestException e)
            {
                StatusCode = 0;
                Error = e.InnerException != null ? "Cannot connect to destination host (" + e.InnerException.Message + ")" : e.Message;
            }
            catch (Exception e)
            {
                StatusCode = 0;
                Error = e.Message;
            }
            finally
            {
                _done = true;
                _finished.Set();
            }
        }

        public string DecodeText()
        {
            return Body == null ? string.Empty : DecodeBytes(Body, Charset);
        }

        internal static string DecodeBytes(byte[] data, string charset)
        {
            Encoding enc = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try { enc = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { enc = Encoding.UTF8; }
            }
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            return enc.GetString(data);
        }
    }
}
