// Stand-in for Unity's rendering side (renderers, materials, textures, camera, screen, device info): it keeps values and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // The material instance of each renderer that has made its own copy.
        static readonly ConditionalWeakTable<Material, Renderer> s_InstanceOwner = new ConditionalWeakTable<Material, Renderer>();

        Material m_Material;
        bool m_Enabled = true;
        int m_SortingLayerID;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        // Reading gives this renderer its own copy of its material the first time, so changes
        // do not reach other renderers sharing it; setting uses the given material as it is.
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = DefaultMaterial();
                if (m_Material == null)
                    return null;
                Renderer owner;
                if (!s_InstanceOwner.TryGetValue(m_Material, out owner) || !ReferenceEquals(owner, this))
                {
                    m_Material = new Material(m_Material);
                    s_InstanceOwner.AddOrUpdate(m_Material, this);
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        internal virtual Material DefaultMaterial()
        {
            return null;
        }

        // The box the renderer covers in local space; a plain renderer covers a point.
        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // World-space axis-aligned box around what is drawn.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Bounds local = LocalBounds();
                Vector3 c = local.center;
                Vector3 e = local.size * 0.5f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3(
                        c.x + ((i & 1) == 0 ? -e.x : e.x),
                        c.y + ((i & 2) == 0 ? -e.y : e.y),
                        c.z + ((i & 4) == 0 ? -e.z : e.z));
                    Vector3 w = t.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    /// <summary>
    /// A sprite has no public members here, while Unity's Sprite exposes its texture, rect, pivot
    /// and bounds.
    /// </summary>
    public sealed class Sprite : Object
    {
        // The sprite's box in local units (pixels / pixels-per-unit), centred on its pivot.
        internal Bounds localBounds;
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public Color color { get { return m_Color; } set { m_Color = value; } }

        static Material s_DefaultMaterial;

        // Unity's shared sprite material, used until another is set.
        internal override Material DefaultMaterial()
        {
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = new Material(Shader.Find("Sprites/Default"));
                s_DefaultMaterial.name = "Sprites-Default";
            }
            return s_DefaultMaterial;
        }

        internal override Bounds LocalBounds()
        {
            return m_Sprite != null ? m_Sprite.localBounds : base.LocalBounds();
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        float m_Time = 5f;

        // How long, in seconds, a trail point lasts.
        public float time { get { return m_Time; } set { m_Time = value; } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        // The shader of that name (the same object for the same name).
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader shader;
                // Any name gives a shader here, made on its first request; Unity's Shader.Find
                // returns null for a name it doesn't know.
                if (!s_Shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader();
                    shader.name = name;
                    s_Shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    // Keeps the shader and every property set on it, and gives them back.
    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
        /// <summary>
        /// Floats, colours and texture offsets are stored but can't be read back, since this class
        /// has no GetFloat, GetColor or GetTextureOffset, which Unity's Material has.
        /// </summary>
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // A copy of source, named "<name> (Instance)" as Unity names renderer copies.
        internal Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return m_Textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        // (1, 1) until set.
        public Vector2 GetTextureScale(string name)
        {
            Vector2 s;
            return m_TextureScales.TryGetValue(name, out s) ? s : new Vector2(1f, 1f);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_TextureScales[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_TextureOffsets[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width { get { return m_Width; } }

        public int height { get { return m_Height; } }

        public TextureWrapMode wrapMode { get; set; }
    }

    // Keeps its pixels (RGBA bytes, bottom row first, as Unity orders them) and encodes and
    // decodes real PNG files.
    public sealed class Texture2D : Texture
    {
        static readonly byte[] s_PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        readonly TextureFormat m_Format;
        byte[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            // Each pixel is always kept as four bytes whatever the format, which only decides
            // whether EncodeToPNG writes RGB (for RGB24) or RGBA. The mipmap argument is ignored,
            // so no mip levels are kept.
            m_Format = format;
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = new byte[w * h * 4];
        }

        // Sends the pixels to the graphics card: nothing to do here.
        public void Apply()
        {
        }

        // Copies a rectangle of the screen into the texture at (destX, destY). Nothing is drawn
        // here, so the screen is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            // Only the size of source is used, since the screen is uniformly black. The copy is
            // clipped to the texture: a 100x100 source at dest (1250, 700) on a 1280x720 texture
            // fills only its 30x20 top-right block.
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                {
                    int i = (y * m_Width + x) * 4;
                    m_Pixels[i] = 0;
                    m_Pixels[i + 1] = 0;
                    m_Pixels[i + 2] = 0;
                    m_Pixels[i + 3] = 255;
                }
            }
        }

        // A PNG file of the pixels: RGB for an RGB24 texture, RGBA otherwise.
        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            int stride = m_Width * channels + 1;
            byte[] raw = new byte[stride * m_Height];
            for (int row = 0; row < m_Height; row++)
            {
                int src = (m_Height - 1 - row) * m_Width * 4;
                int dst = row * stride + 1; // filter byte 0 (none)
                for (int x = 0; x < m_Width; x++, src += 4, dst += channels)
                {
                    raw[dst] = m_Pixels[src];
                    raw[dst + 1] = m_Pixels[src + 1];
                    raw[dst + 2] = m_Pixels[src + 2];
                    if (alpha)
                        raw[dst + 3] = m_Pixels[src + 3];
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(s_PngSignature, 0, s_PngSignature.Length);
            byte[] ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, m_Width);
            WriteBigEndian(ihdr, 4, m_Height);
            ihdr[8] = 8;                      // bits per channel
            ihdr[9] = (byte)(alpha ? 6 : 2);  // colour type: RGBA or RGB
            WriteChunk(png, "IHDR", ihdr);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                z.Write(raw, 0, raw.Length);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Replaces the texture with the PNG image in data (8 or 16 bits per channel, not
        // interlaced) and returns true. Other data (JPEG included: no decoder here) gives false
        // and, as in Unity, an 8x8 red texture.
        public bool LoadImage(byte[] data)
        {
            if (TryDecodePng(data))
                return true;
            Resize(8, 8);
            for (int i = 0; i < m_Pixels.Length; i += 4)
            {
                m_Pixels[i] = 255;
                m_Pixels[i + 3] = 255;
            }
            return false;
        }

        bool TryDecodePng(byte[] data)
        {
            if (data == null || data.Length < 8)
                return false;
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != s_PngSignature[i])
                    return false;
            }
            int w = 0, h = 0, depth = 0, colorType = -1, interlace = 0;
            byte[] palette = null;
            byte[] paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = ReadBigEndian(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length > data.Length)
                    return false;
                if (type == "IHDR")
                {
                    w = ReadBigEndian(data, start);
                    h = ReadBigEndian(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(data, start, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    paletteAlpha = new byte[length];
                    Array.Copy(data, start, paletteAlpha, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = start + length + 4; // skip the CRC
            }

            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }
            if (w <= 0 || h <= 0 || interlace != 0 || !(depth == 8 || (depth == 16 && colorType != 3)))
                return false;
            if (colorType == 3 && palette == null)
                return false;

            int bpp = channels * depth / 8;
            int stride = w * bpp;
            byte[] raw = new byte[(stride + 1) * h];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = z.Read(raw, read, raw.Length - read);
                        if (n <= 0)
                            return false;
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }

            // Undo the per-row filters, in place.
            for (int row = 0; row < h; row++)
            {
                int line = row * (stride + 1);
                int filter = raw[line];
                for (int i = 0; i < stride; i++)
                {
                    int at = line + 1 + i;
                    int a = i >= bpp ? raw[at - bpp] : 0;
                    int b = row > 0 ? raw[at - stride - 1] : 0;
                    int c = (i >= bpp && row > 0) ? raw[at - stride - 1 - bpp] : 0;
                    int predictor;
                    switch (filter)
                    {
                        case 0: predictor = 0; break;
                        case 1: predictor = a; break;
                        case 2: predictor = b; break;
                        case 3: predictor = (a + b) / 2; break;
                        case 4: predictor = Paeth(a, b, c); break;
                        default: return false;
                    }
                    raw[at] = (byte)(raw[at] + predictor);
                }
            }

            Resize(w, h);
            int step = depth / 8; // the first (high) byte of a 16-bit sample is used
            for (int row = 0; row < h; row++)
            {
                int src = row * (stride + 1) + 1;
                int dst = (h - 1 - row) * w * 4;
                for (int x = 0; x < w; x++, src += bpp, dst += 4)
                {
                    byte r, g, bl, al = 255;
                    switch (colorType)
                    {
                        case 0:
                            r = g = bl = raw[src];
                            break;
                        case 3:
                            int index = raw[src];
                            if (index * 3 + 2 >= palette.Length)
                                return false;
                            r = palette[index * 3];
                            g = palette[index * 3 + 1];
                            bl = palette[index * 3 + 2];
                            if (paletteAlpha != null && index < paletteAlpha.Length)
                                al = paletteAlpha[index];
                            break;
                        case 4:
                            r = g = bl = raw[src];
                            al = raw[src + step];
                            break;
                        case 2:
                            r = raw[src];
                            g = raw[src + step];
                            bl = raw[src + 2 * step];
                            break;
                        default:
                            r = raw[src];
                            g = raw[src + step];
                            bl = raw[src + 2 * step];
                            al = raw[src + 3 * step];
                            break;
                    }
                    m_Pixels[dst] = r;
                    m_Pixels[dst + 1] = g;
                    m_Pixels[dst + 2] = bl;
                    m_Pixels[dst + 3] = al;
                }
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
                return a;
            return pb <= pc ? b : c;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
            crc = Crc32(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint[] s_CrcTable;

        static uint Crc32(uint crc, byte[] buf, int offset, int count)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
                crc = s_CrcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        static void WriteBigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static int ReadBigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    // An orthographic camera: maps between the screen (pixels, origin bottom-left), the viewport
    // (0..1) and the world through its transform, orthographicSize and the screen's aspect.
    public sealed class Camera : Behaviour
    {
        float m_OrthographicSize = 5f;
        float m_NearClipPlane = 0.3f;

        // Half the height of the view, in world units.
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }

        // z is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // The aspect is always that of the full screen, 1280/720 ≈ 1.78, and the projection is
            // always orthographic, whereas Unity uses the camera's own pixel rect and also has
            // perspective cameras. For a camera at the origin, unrotated, with size 5, viewport
            // (1, 0.5, 10) maps to (8.89, 0, 10).
            float aspect = Screen.width / (float)Screen.height;
            Vector3 local = new Vector3(
                (position.x - 0.5f) * 2f * m_OrthographicSize * aspect,
                (position.y - 0.5f) * 2f * m_OrthographicSize,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // x and y in pixels, z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float aspect = Screen.width / (float)Screen.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / (2f * m_OrthographicSize * aspect) + 0.5f) * Screen.width,
                (local.y / (2f * m_OrthographicSize) + 0.5f) * Screen.height,
                local.z);
        }

        // Starts on the near plane under the screen point and runs along the camera's forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }

    /// <summary>
    /// No light settings here; Unity's Light has a type, colour, intensity, range and more.
    /// </summary>
    public sealed class Light : Behaviour
    {
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    // Editor drawing aids: they draw nothing outside the editor.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    // Immediate-mode GUI: nothing is shown, so no button is ever pressed.
    public static class GUI
    {
        static Matrix4x4 s_Matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }

        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }

    // A landscape phone screen of 1280x720 pixels.
    public static class Screen
    {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 320f; } }

        public static ScreenOrientation orientation { get { return ScreenOrientation.LandscapeLeft; } }

        /// <summary>
        /// The value is only stored and changes nothing else here, while Unity passes it to the
        /// device's sleep setting.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed model name, whatever machine runs the code.
        /// </summary>
        public static string deviceModel { get { return "StandIn Android"; } }

        // 32 hex digits, the same on every run on this machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
                    StringBuilder sb = new StringBuilder(32);
                    foreach (byte b in hash)
                        sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }
    }

    public static class Caching
    {
        // The download cache is always ready here.
        public static bool ready { get { return true; } }
    }

    // A bundle of assets; the stand-in never holds any.
    public sealed class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
