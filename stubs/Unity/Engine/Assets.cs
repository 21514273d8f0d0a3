// Stands in for Unity's engine core: assets (Resources, AssetBundle, textures, sprites, fonts, materials), cameras and canvases.
// Nothing is drawn; loads give blank assets named by their path, and images keep their bytes and size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34, ASTC_4x4 = 48 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public static class Resources
    {
        /// <summary>
        /// Asks for a GameObject here, whereas Unity's untyped Resources.Load takes the first asset
        /// at the path of any type.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                // A text kept in an Assets/Resources folder beside StreamingAssets is read; others stay blank.
                foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" })
                {
                    var file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            // A path with nothing behind it never gives null here, unlike Unity's Resources.Load,
            // which returns null for it.
            return Blank.Make(systemTypeInstance, path);
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset = Load(path, type) };
            // Completes before it is returned, where Unity finishes an asynchronous load on a
            // later frame.
            r.Complete();
            return r;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing and is done at once, unlike Unity, which unloads unreferenced assets
            // over later frames.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Blank assets named by their path: missing art stays blank, a prefab is an empty GameObject kept out of the scene.
    internal static class Blank
    {
        internal static Object Make(Type type, string path)
        {
            string name = Path.GetFileNameWithoutExtension(path ?? "");
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
            {
                return Rows(GameObject.MakeAsset(name));
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return GameObject.MakeAsset(name).GetComponent(type);
            }
            if (type == typeof(Sprite))
            {
                var tex = new Texture2D(1, 1) { name = name };
                return new Sprite(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)) { name = name };
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D(1, 1) { name = name };
            }
            if (type == typeof(AudioClip))
            {
                return AudioClip.Create(name, 0, 1, 44100, false);
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset("") { name = name };
            }
            if (type == typeof(Shader))
            {
                return Shader.Find(name);
            }
            if (type == typeof(Material))
            {
                return new Material((Shader)null) { name = name };
            }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // What a prefab lays out that the code counts (childCount) instead of finding by name, and the asset
        // components it puts on its objects and the texts of its labels: Assets/Prefabs/NAME.txt, one "PATH",
        // "PATH : Type" or "PATH = text" a line.
        static GameObject Rows(GameObject go)
        {
            var file = Path.Combine(Application.dataPath, "Prefabs", go.name + ".txt");
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                var text = line.Split(" = ", 2);
                var parts = text[0].Split(" : ");
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                {
                    var t = go.transform.Find(parts[0].Trim());
                    if (parts.Length > 1)
                    {
                        t.gameObject.AddComponent(typeof(Object).Assembly.GetType(parts[1].Trim(), true));
                    }
                    if (text.Length > 1)
                    {
                        t.GetComponent<UI.Text>().text = text[1];
                    }
                }
            }
            return go;
        }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<(string, Type), Object> m_Assets = new Dictionary<(string, Type), Object>();


        // The game's bundles are not shipped: a bundle opens empty and hands out blank assets named as asked.
        public static AssetBundle LoadFromFile(string path)
        {
            // The file is never read, so a path with no file still gives a bundle, where Unity
            // returns null.
            var b = new AssetBundle { name = Path.GetFileName(path) };
            s_Loaded.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (!m_Assets.TryGetValue((name, type), out var o) || o == null)
            {
                o = Blank.Make(type, name);
                m_Assets[(name, type)] = o;
            }
            return o;
        }
        /// <summary>
        /// Gives only assets already asked for through LoadAsset, whereas Unity returns everything
        /// the bundle holds.
        /// </summary>
        public Object[] LoadAllAssets() { return new List<Object>(m_Assets.Values).ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in m_Assets.Values)
            {
                if (o is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// Always true here, unlike Unity, which checks whether the bundle holds an asset of that
        /// name.
        /// </summary>
        public bool Contains(string name) { return true; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            if (unloadAllLoadedObjects)
            {
                m_Assets.Clear();
            }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        byte[] m_Bytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// A fresh texture on each read here, whereas Unity hands back one shared built-in white
        /// texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }

        static Color[] Fill(int n, Color c)
        {
            var a = new Color[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = c;
            }
            return a;
        }

        Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                {
                    m_Pixels = new Color[Math.Max(0, m_Width * m_Height)];
                }
                return m_Pixels;
            }
        }

        // Reads the size from PNG or JPEG bytes and keeps them; pixels are not decoded.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!ImageSize.TryRead(data, out int w, out int h, out bool png))
            {
                return false;
            }
            m_Width = w;
            m_Height = h;
            format = png ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            m_Bytes = data;
            // Because the pixels are cleared, later reads give transparent black everywhere, not
            // the image's colours as in Unity.
            m_Pixels = null;
            return true;
        }

        public byte[] EncodeToPNG() { return m_Bytes != null && ImageSize.IsPng(m_Bytes) ? m_Bytes : Png.Encode(m_Width, m_Height, Pixels); }
        /// <summary>
        /// Gives the loaded bytes unchanged, which may be a PNG, or else a PNG of the pixels, so it
        /// never makes JPEG data from the pixels as Unity does.
        /// </summary>
        public byte[] EncodeToJPG() { return m_Bytes ?? Png.Encode(m_Width, m_Height, Pixels); }
        /// <summary>
        /// quality is ignored here, while Unity uses it to set the JPEG compression.
        /// </summary>
        public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0)
            {
                return new Color(0, 0, 0, 0);
            }
            // Coordinates outside the texture are always clamped to the edge, whereas Unity
            // repeats them under the default Repeat wrap mode.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }
        /// <summary>
        /// No interpolation here: u and v pick one pixel by truncation, so on a 4-wide texture u =
        /// 0.6 gives x = (int)2.4 = 2, where Unity blends the four nearest pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                Pixels[y * m_Width + x] = color;
                m_Bytes = null;
            }
        }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var a = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    a[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return a;
        }
        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
            m_Bytes = null;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = null;
            m_Bytes = null;
            return true;
        }
        public bool Reinitialize(int width, int height) { return Resize(width, height); }
        // Nothing is rendered, so what is read from the active render texture is blank.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            m_Bytes = null;
        }
    }

    internal static class ImageSize
    {
        internal static bool IsPng(byte[] d) { return d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }

        internal static bool TryRead(byte[] d, out int w, out int h, out bool png)
        {
            w = h = 0;
            png = d != null && IsPng(d);
            if (png)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                int marker = d[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    i += 2;
                    continue;
                }
                int len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    // A plain RGBA PNG of the texture's pixels (a blank texture gives a transparent image of its size).
    internal static class Png
    {
        static uint[] s_Crc;

        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int i = y * width + x;
                        Color32 c = i < pixels.Length ? (Color32)pixels[i] : default(Color32);
                        row[1 + x * 4] = c.r;
                        row[2 + x * 4] = c.g;
                        row[3 + x * 4] = c.b;
                        row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, (uint)width);
            Put(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr);
            Chunk(o, "IDAT", raw.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void Put(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            o.Write(head, 0, 8);
            o.Write(data, 0, data.Length);
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    t[n] = c;
                }
                s_Crc = t;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++)
            {
                crc = s_Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            }
            foreach (var b in data)
            {
                crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            var tail = new byte[4];
            Put(tail, 0, crc ^ 0xFFFFFFFFu);
            o.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        /// <summary>
        /// A new texture on every call and nothing pooled, whereas Unity may hand back a released
        /// one of the same size.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    // The camera stand-in: a device exists when the setting CAMERA_FILE names an image; its frames have that image's size.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() : this(640, 480) { }
        public WebCamTexture(int requestedWidth, int requestedHeight) { m_Width = requestedWidth; m_Height = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : this(requestedWidth, requestedHeight) { this.deviceName = deviceName; }

        public static WebCamDevice[] devices
        {
            get
            {
                var file = Settings.Get("CAMERA_FILE", "");
                return file.Length > 0 && File.Exists(file) ? new[] { new WebCamDevice { name = "StandIn Camera" } } : new WebCamDevice[0];
            }
        }
        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }
        public void Play()
        {
            if (devices.Length == 0)
            {
                return;
            }
            var t = new Texture2D(2, 2);
            if (t.LoadImage(File.ReadAllBytes(Settings.Get("CAMERA_FILE", ""))))
            {
                m_Width = t.width;
                m_Height = t.height;
            }
            isPlaying = true;
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// All transparent black here, unlike Unity, which returns the camera's current frame.
        /// </summary>
        public Color[] GetPixels() { return new Color[m_Width * m_Height]; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = pivot;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture, rect, pivot) { name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, stored for later calls, unlike Unity, which returns null
            // for a shader it cannot find.
            if (!s_Shaders.TryGetValue(name ?? "", out var s))
            {
                s = new Shader { name = name ?? "" };
                s_Shaders[s.name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public float GetFloat(string name) { return m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetInt(string name, int value) { m_Values[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public Color GetColor(string name) { return m_Values.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return m_Values.TryGetValue(name, out var v) ? v as Texture : null; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads leave dest unchanged, since nothing is drawn, unlike Unity, which renders
        /// source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    // No glyphs are drawn: a character's advance is its share of the font size (wide for CJK, half for Latin).
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public int fontSize { get; set; } = 14;

        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        /// <summary>
        /// Always succeeds, even for characters never requested, unlike Unity, which returns false
        /// for them; at size 14 a space advances 14 / 3 = 4, 'a' (14 + 1) / 2 = 7, and a character
        /// from 0x2E80 up a full 14.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0)
            {
                size = fontSize;
            }
            int adv = ch < 0x2E80 ? (ch == ' ' ? size / 3 : (size + 1) / 2) : size;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = adv };
            return true;
        }
    }


    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public void Render() { }
        /// <summary>
        /// Returns the position unchanged here, unlike Unity, which projects it through the camera;
        /// RectTransformUtility.WorldToScreenPoint below also adds half the screen.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // Screen points and rects: the canvas is the screen, one unit a pixel, centred on each rect's pivot.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x + Screen.width / 2f, worldPoint.y + Screen.height / 2f);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.position;
            // Only the rect's position is used, not its rotation or scale: on a 1080 by 1920
            // screen, point (580, 960) over a rect at (0, 0) gives local (40, 0).
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - p.x, screenPoint.y - Screen.height / 2f - p.y);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // A 100 by 100 rect with a centred pivot has rect (-50, -50, 100, 100), so the local
            // point (40, 0) above lies inside it.
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local);
            return rect.rect.Contains(local);
        }
    }
}
