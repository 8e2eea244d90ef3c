// Stand-in for UnityEngine's rendering: Texture / Texture2D (pixels kept, real PNG encode and a plain PNG decode),
// RenderTexture, Font, Sprite, Shader, Material, MaterialPropertyBlock, Renderer and its kinds (SpriteRenderer,
// MeshRenderer, SkinnedMeshRenderer, LineRenderer, TrailRenderer), Mesh, MeshFilter, Camera (main = the enabled camera
// tagged MainCamera; the orthographic and perspective screen / viewport / world maths), Canvas, CanvasGroup,
// CanvasRenderer, SortingLayer, LayerMask (the project's layer names get free user layers on first use: its tag manager
// is not in the repo), Gizmos. Values are kept; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{

    /// <summary>
    /// Imitates Unity's rendering types without drawing anything; its shader cache and its
    /// sorting-layer and layer-name tables are static, so names added on first use stay for the
    /// rest of the process.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        PVRTC_RGB2 = 30,
        PVRTC_RGBA2 = 31,
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5 }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        // A blank placeholder texture.
        internal Texture2D() : this(4, 4, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            mipmapCount = mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            _pixels = new Color[Math.Max(0, width * height)];
            // A new Texture2D is opaque white... Unity fills it with a grey/white pattern; white keeps values plain.
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white;
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            // Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
            // repeats them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
        /// <summary>
        /// The mip level is ignored and the full-size pixels are returned, unlike Unity, which
        /// returns the pixels of that mip level.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            }
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != _pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data does not match the texture");
            Array.Copy(colors, _pixels, colors.Length);
        }
        /// <summary>
        /// The mip level is ignored, so the colours always go to the full-size pixels; Unity writes
        /// them to that mip level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
            }
        }

        /// <summary>
        /// Apply does nothing in this stub, where Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // Reads the active render target: nothing is drawn, so the pixels read are opaque black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
            }
        }

        public byte[] EncodeToPNG() { return PngCodec.Encode(width, height, _pixels); }

        // PNG bytes are read (8-bit, not interlaced); other data keeps the size and gives white pixels, as a blank placeholder.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored and the pixels stay readable; in Unity, passing true makes
        /// the texture no longer readable from script.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            Color[] pixels;
            if (!PngCodec.TryDecode(data, out w, out h, out pixels))
            {
                if (!PngCodec.TryReadSize(data, out w, out h)) return false;
                pixels = new Color[w * h];
                for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
            }
            m_Width = w;
            m_Height = h;
            _pixels = pixels;
            return true;
        }
    }

    // Plain PNG writing (RGBA, 8 bits) and reading (8-bit grey, grey+alpha, RGB, RGBA; not interlaced).
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(Signature, 0, Signature.Length);
                byte[] ihdr = new byte[13];
                WriteInt(ihdr, 0, width);
                WriteInt(ihdr, 4, height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                WriteChunk(output, "IHDR", ihdr);
                byte[] raw = new byte[(width * 4 + 1) * height];
                int p = 0;
                // PNG rows go top to bottom; Unity's pixel rows go bottom to top.
                for (int y = height - 1; y >= 0; y--)
                {
                    raw[p++] = 0;
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        raw[p++] = c.r;
                        raw[p++] = c.g;
                        raw[p++] = c.b;
                        raw[p++] = c.a;
                    }
                }
                byte[] compressed;
                using (MemoryStream z = new MemoryStream())
                {
                    using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
                    compressed = z.ToArray();
                }
                WriteChunk(output, "IDAT", compressed);
                WriteChunk(output, "IEND", new byte[0]);
                return output.ToArray();
            }
        }

        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return width > 0 && height > 0;
        }

        public static bool TryDecode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            pixels = null;
            if (!TryReadSize(data, out width, out height)) return false;
            try
            {
                int bitDepth = data[24], colorType = data[25], interlace = data[28];
                int channels;
                switch (colorType)
                {
                    case 0: channels = 1; break;
                    case 2: channels = 3; break;
                    case 4: channels = 2; break;
                    case 6: channels = 4; break;
                    default: return false;
                }
                if (bitDepth != 8 || interlace != 0) return false;
                MemoryStream idat = new MemoryStream();
                int pos = 8;
                while (pos + 8 <= data.Length)
                {
                    int length = ReadInt(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (type == "IDAT") idat.Write(data, pos + 8, length);
                    if (type == "IEND") break;
                    pos += 12 + length;
                }
                idat.Position = 0;
                int stride = width * channels;
                byte[] raw = new byte[(stride + 1) * height];
                using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = zs.Read(raw, read, raw.Length - read);
                        if (n <= 0) return false;
                        read += n;
                    }
                }
                byte[] prev = new byte[stride];
                byte[] line = new byte[stride];
                pixels = new Color[width * height];
                for (int row = 0; row < height; row++)
                {
                    int filter = raw[row * (stride + 1)];
                    Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? line[i - channels] : 0;
                        int b = prev[i];
                        int c = i >= channels ? prev[i - channels] : 0;
                        int v = line[i];
                        switch (filter)
                        {
                            case 1: v += a; break;
                            case 2: v += b; break;
                            case 3: v += (a + b) / 2; break;
                            case 4: v += Paeth(a, b, c); break;
                        }
                        line[i] = (byte)v;
                    }
                    int y = height - 1 - row;
                    for (int x = 0; x < width; x++)
                    {
                        int o = x * channels;
                        Color32 col;
                        switch (channels)
                        {
                            case 1: col = new Color32(line[o], line[o], line[o], 255); break;
                            case 2: col = new Color32(line[o], line[o], line[o], line[o + 1]); break;
                            case 3: col = new Color32(line[o], line[o + 1], line[o + 2], 255); break;
                            default: col = new Color32(line[o], line[o + 1], line[o + 2], line[o + 3]); break;
                        }
                        pixels[y * width + x] = col;
                    }
                    byte[] t = prev;
                    prev = line;
                    line = t;
                }
                return true;
            }
            catch (Exception)
            {
                pixels = null;
                return false;
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }

        private static void WriteInt(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] header = new byte[8];
            WriteInt(header, 0, body.Length);
            for (int i = 0; i < 4; i++) header[4 + i] = (byte)type[i];
            output.Write(header, 0, 8);
            output.Write(body, 0, body.Length);
            uint crc = Crc(header, 4, 4, 0xFFFFFFFFu);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            output.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] data, int offset, int count, uint crc)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            for (int i = offset; i < offset + count; i++) crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        /// <summary>
        /// Nothing is allocated and the result is always true, where Unity creates the GPU
        /// resource.
        /// </summary>
        public bool Create() { return true; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;
        private Vector4 _border;

        // A blank placeholder: a small white texture, pivot at the centre.
        public Sprite()
        {
            _texture = new Texture2D(4, 4);
            _rect = new Rect(0f, 0f, 4f, 4f);
            _pivot = new Vector2(2f, 2f);
            _pixelsPerUnit = 100f;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }
        // pivot is normalised (0..1 of the rect), as Unity takes it; Sprite.pivot answers it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (ReferenceEquals(texture, null)) throw new ArgumentNullException("texture");
            Sprite s = new Sprite();
            s._texture = texture;
            s._rect = rect;
            s._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s._pixelsPerUnit = pixelsPerUnit;
            s._border = border;
            s.name = texture.name;
            return s;
        }

        public Texture2D texture { get { return _texture; } }
        public Rect rect { get { return _rect; } }
        public Vector2 pivot { get { return _pivot; } }
        public float pixelsPerUnit { get { return _pixelsPerUnit; } }
        public Bounds bounds
        {
            get
            {
                Vector2 size = _rect.size / _pixelsPerUnit;
                Vector2 center = (_rect.size * 0.5f - _pivot) / _pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        // Every shader the code names exists in the stand-in: it draws nothing.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }

        internal static string IDToName(int id)
        {
            foreach (KeyValuePair<string, int> pair in s_PropertyIds)
            {
                if (pair.Value == id) return pair.Key;
            }
            return "#" + id;
        }

        /// <summary>
        /// Every shader reports 2000 in this stub, where Unity reads the queue from the shader
        /// itself.
        /// </summary>
        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        // One shader property a material holds (kept in a list of plain values so Instantiate copies it).
        [Serializable]
        internal sealed class Property
        {
            public string name;
            public float number;
            public Color color;
            public Vector4 vector;
            public Texture texture;
            public int kind; // 0 float, 1 color, 2 vector, 3 texture
        }

        private List<Property> _properties = new List<Property>();
        private List<string> _keywords = new List<string>();
        private int _renderQueue = -1;
        private Shader _shader;

        public Material(Shader shader)
        {
            _shader = shader;
        }

        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) throw new ArgumentNullException("source");
            _shader = source._shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        // A blank material (for placeholders).
        public Material() : this(Shader.Find("Sprites/Default")) { }

        public Shader shader { get { return _shader; } set { _shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public int renderQueue
        {
            get { return _renderQueue >= 0 ? _renderQueue : (_shader != null ? _shader.renderQueue : 2000); }
            set { _renderQueue = value; }
        }
        public string[] shaderKeywords
        {
            get { return _keywords.ToArray(); }
            set { _keywords = value != null ? new List<string>(value) : new List<string>(); }
        }
        /// <summary>
        /// Fixed at one pass for every material; Unity counts the passes in the material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        private Property Find(string propertyName, int kind)
        {
            foreach (Property p in _properties)
            {
                if (p.kind == kind && p.name == propertyName) return p;
            }
            return null;
        }

        private Property Make(string propertyName, int kind)
        {
            Property p = Find(propertyName, kind);
            if (p == null)
            {
                p = new Property();
                p.name = propertyName;
                p.kind = kind;
                _properties.Add(p);
            }
            return p;
        }

        public bool HasProperty(string propertyName)
        {
            foreach (Property p in _properties)
            {
                if (p.name == propertyName) return true;
            }
            // _Color and _MainTex count as present on every material here, whatever its shader;
            // Unity answers only from the shader's properties.
            return propertyName == "_Color" || propertyName == "_MainTex";
        }
        public bool HasProperty(int nameID) { return HasProperty(Shader.IDToName(nameID)); }

        public void SetFloat(string name, float value) { Make(name, 0).number = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
        public float GetFloat(string name) { Property p = Find(name, 0); return p != null ? p.number : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { Make(name, 1).color = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IDToName(nameID), value); }
        public Color GetColor(string name) { Property p = Find(name, 1); return p != null ? p.color : Color.white; }
        public Color GetColor(int nameID) { return GetColor(Shader.IDToName(nameID)); }
        public void SetVector(string name, Vector4 value) { Make(name, 2).vector = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IDToName(nameID), value); }
        public Vector4 GetVector(string name) { Property p = Find(name, 2); return p != null ? p.vector : Vector4.zero; }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.IDToName(nameID)); }
        public void SetTexture(string name, Texture value) { Make(name, 3).texture = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IDToName(nameID), value); }
        public Texture GetTexture(string name) { Property p = Find(name, 3); return p != null ? p.texture : null; }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IDToName(nameID)); }

        // Unity keeps a texture's scale and offset in the vector <name>_ST (xy scale, zw offset).
        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = TextureST(name);
            SetVector(name + "_ST", new Vector4(st.x, st.y, value.x, value.y));
        }
        public Vector2 GetTextureOffset(string name) { Vector4 st = TextureST(name); return new Vector2(st.z, st.w); }
        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = TextureST(name);
            SetVector(name + "_ST", new Vector4(value.x, value.y, st.z, st.w));
        }
        public Vector2 GetTextureScale(string name) { Vector4 st = TextureST(name); return new Vector2(st.x, st.y); }

        private Vector4 TextureST(string name)
        {
            Property p = Find(name + "_ST", 2);
            return p != null ? p.vector : new Vector4(1f, 1f, 0f, 0f);
        }

        public void EnableKeyword(string keyword) { if (!_keywords.Contains(keyword)) _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }
        /// <summary>
        /// No pass is activated and the result is always true; in Unity this sets up that shader
        /// pass for drawing.
        /// </summary>
        public bool SetPass(int pass) { return true; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (Property p in mat._properties)
            {
                Property q = Make(p.name, p.kind);
                q.number = p.number;
                q.color = p.color;
                q.vector = p.vector;
                q.texture = p.texture;
            }
            foreach (string k in mat._keywords) EnableKeyword(k);
            _renderQueue = mat._renderQueue;
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (Property p in start._properties)
            {
                if (p.kind == 0) SetFloat(p.name, Mathf.Lerp(p.number, end.GetFloat(p.name), t));
                else if (p.kind == 1) SetColor(p.name, Color.Lerp(p.color, end.GetColor(p.name), t));
            }
        }
    }

    // Per-renderer shader values, copied in and out of a renderer (Renderer.Get/SetPropertyBlock).
    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        internal Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IDToName(nameID), value); }

        public void Clear()
        {
            m_Floats.Clear();
            m_Colors.Clear();
            m_Vectors.Clear();
            m_Textures.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Floats = new Dictionary<string, float>(other.m_Floats);
            m_Colors = new Dictionary<string, Color>(other.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(other.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(other.m_Textures);
        }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _sharedMaterials = new Material[0];
        private bool _materialsInstanced;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        internal override bool IsEnabledFlag { get { return _enabled; } }
        /// <summary>
        /// Only the enabled flag and the object's active state decide this here, while Unity
        /// reports whether any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
                _materialsInstanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; _materialsInstanced = false; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared one (a blank one when none is set).
        public Material material
        {
            get
            {
                InstanceMaterials();
                return _sharedMaterials[0];
            }
            set { sharedMaterial = value; _materialsInstanced = true; }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; _materialsInstanced = true; }
        }

        private void InstanceMaterials()
        {
            if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
            if (_materialsInstanced) return;
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                Material source = _sharedMaterials[i];
                Material copy = ReferenceEquals(source, null) ? new Material() : new Material(source);
                copy.name = (ReferenceEquals(source, null) ? "Default-Material" : source.name) + " (Instance)";
                _sharedMaterials[i] = copy;
            }
            _materialsInstanced = true;
        }

        // World bounds: the local bounds of what it draws, scaled and moved by the transform.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        private MaterialPropertyBlock _propertyBlock;

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (dest == null) throw new ArgumentNullException("dest");
            if (_propertyBlock == null) dest.Clear();
            else dest.CopyFrom(_propertyBlock);
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { _propertyBlock = null; return; }
            _propertyBlock = new MaterialPropertyBlock();
            _propertyBlock.CopyFrom(properties);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Color _color = Color.white;

        public Sprite sprite { get; set; }
        public Color color { get { return _color; } set { _color = value; } }
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }

        internal override Bounds LocalBounds()
        {
            if (ReferenceEquals(sprite, null)) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds b = sprite.bounds;
            if (drawMode != SpriteDrawMode.Simple) b = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0.2f));
            return b;
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Bounds _bounds;

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = value != null ? (int[])value.Clone() : new int[0]; RecalculateBounds(); } }
        public Vector3[] normals { get; set; }
        public Vector4[] tangents { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color[] colors { get; set; }
        public Color32[] colors32 { get; set; }
        public Bounds bounds { get { return _bounds; } set { _bounds = value; } }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            normals = null;
            tangents = null;
            uv = null;
            uv2 = null;
            colors = null;
            colors32 = null;
            _bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { _bounds = new Bounds(); return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            for (int i = 1; i < _vertices.Length; i++)
            {
                min = Vector3.Min(min, _vertices[i]);
                max = Vector3.Max(max, _vertices[i]);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            _bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[_vertices.Length];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
                Vector3 n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++) result[i] = result[i].normalized;
            normals = result;
        }

        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        private bool _instanced;

        public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; _instanced = false; } }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (ReferenceEquals(filter, null) || ReferenceEquals(filter.sharedMesh, null)) return new Bounds();
            return filter.sharedMesh.bounds;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }

        internal override Bounds LocalBounds()
        {
            return ReferenceEquals(sharedMesh, null) ? localBounds : sharedMesh.bounds;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }
        [Obsolete("Use positionCount instead")]
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public bool useWorldSpace { get; set; }
        public bool loop { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public float widthMultiplier { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }

        public LineRenderer()
        {
            useWorldSpace = true;
            startWidth = 1f;
            endWidth = 1f;
            widthMultiplier = 1f;
            startColor = Color.white;
            endColor = Color.white;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Length; i++) _positions[i] = positions[i];
        }
        [Obsolete("Use positionCount instead")]
        public void SetVertexCount(int count) { positionCount = count; }
        [Obsolete("Use startWidth and endWidth instead")]
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        [Obsolete("Use startColor and endColor instead")]
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public float widthMultiplier { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        /// <summary>
        /// Fixed at 0 here: no trail points are ever recorded, whereas Unity counts the points the
        /// trail currently has.
        /// </summary>
        public int positionCount { get { return 0; } }
        /// <summary>
        /// Does nothing in this stub; Unity removes every point of the trail.
        /// </summary>
        public void Clear() { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // A camera keeps its values and does the maths between screen, viewport and world, orthographic or perspective.
    public sealed class Camera : Behaviour
    {
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        private float _aspect = -1f;

        public float orthographicSize { get; set; }
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; }
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; }
        public int eventMask { get; set; }
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        public Camera()
        {
            orthographicSize = 5f;
            fieldOfView = 60f;
            nearClipPlane = 0.3f;
            farClipPlane = 1000f;
            backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
            clearFlags = CameraClearFlags.Skybox;
            cullingMask = -1;
            eventMask = -1;
        }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> result = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled) result.Add(c);
                }
                result.Sort((a, b) => a.depth.CompareTo(b.depth));
                return result.ToArray();
            }
        }

        public Rect rect { get { return _rect; } set { _rect = value; } }
        public Rect pixelRect
        {
            get { return new Rect(_rect.x * ScreenWidth, _rect.y * ScreenHeight, _rect.width * ScreenWidth, _rect.height * ScreenHeight); }
            set { _rect = new Rect(value.x / ScreenWidth, value.y / ScreenHeight, value.width / ScreenWidth, value.height / ScreenHeight); }
        }
        public float aspect
        {
            get { return _aspect > 0f ? _aspect : (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
            set { _aspect = value; }
        }

        private float ScreenWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float ScreenHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// Does nothing here, where Unity renders the camera's view on demand.
        /// </summary>
        public void Render() { }

        // Half extents of the view at a distance in front of the camera.
        private Vector2 HalfExtents(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float vx = half.x != 0f ? local.x / half.x * 0.5f + 0.5f : 0.5f;
            float vy = half.y != 0f ? local.y / half.y * 0.5f + 0.5f : 0.5f;
            return new Vector3(vx, vy, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 forward = transform.rotation * Vector3.forward;
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private float _scaleFactor = 1f;

        public static event WillRenderCanvases willRenderCanvases;
        public delegate void WillRenderCanvases();

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
        public float referencePixelsPerUnit { get; set; }
        public float scaleFactor { get { return _scaleFactor; } set { _scaleFactor = value; } }

        public Canvas()
        {
            planeDistance = 100f;
            referencePixelsPerUnit = 100f;
        }

        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        public static void ForceUpdateCanvases()
        {
            WillRenderCanvases handler = willRenderCanvases;
            if (handler != null) handler();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public CanvasGroup()
        {
            interactable = true;
            blocksRaycasts = true;
        }

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; }
        public bool blocksRaycasts { get; set; }
        public bool ignoreParentGroups { get; set; }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;

        public void SetColor(Color color) { _color = color; }
        /// <summary>
        /// Does nothing in this stub; Unity clears the geometry held by the renderer.
        /// </summary>
        public void Clear() { }
    }

    public struct SortingLayer
    {
        // Unity's own "Default" layer is id 0; the project's names get ids on first use (its tag manager is not in the repo).
        private static readonly List<string> s_Names = new List<string> { "Default" };

        private int m_Id;

        public string name { get { return IDToName(m_Id); } }
        public int value { get { return GetLayerValueFromID(m_Id); } }

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int index = s_Names.IndexOf(name);
            if (index < 0)
            {
                s_Names.Add(name);
                index = s_Names.Count - 1;
            }
            return index;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < s_Names.Count ? s_Names[id] : "<unknown layer>";
        }

        /// <summary>
        /// The id is returned as the value; in Unity the value is the layer's place in the sorting
        /// order, which the ids do not follow.
        /// </summary>
        public static int GetLayerValueFromID(int id) { return id; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the project's layer names take the free user layers (8..31) on first use,
        // as its tag manager (not in the repo) would have them.
        private static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>
        /// An unknown name takes the first free slot from 8 up instead of giving -1 as in Unity; -1
        /// comes only for an empty name or once all 24 user slots are taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++)
            {
                if (s_Names[i] == layerName) return i;
            }
            for (int i = 8; i < 32; i++)
            {
                if (s_Names[i] == null)
                {
                    s_Names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    // Gizmos are drawn in the editor only: the stand-in keeps the colour and draws nothing.
    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawMesh(Mesh mesh) { }
    }
}

namespace UnityEngine.Rendering
{
}
