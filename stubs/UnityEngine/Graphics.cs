// Stand-in for Unity's graphics assets (Unity is not available here): textures (pixels kept in memory as a
// Color array, PNG read and written with BigGustave), sprites, materials (named property tables), shaders,
// fonts and flares. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>
    /// Pixels are stored row by row from the bottom row up, each channel kept to 8 bits as the texture
    /// formats here hold; formats without alpha read back alpha 1. Coordinates outside the texture repeat.
    /// </summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        int w, h;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture has out of range width / height");
            format = textureFormat;
            Allocate(width, height);
        }

        public override int width { get { return w; } set { throw new UnityException("Texture2D width can't be changed; use LoadImage."); } }
        public override int height { get { return h; } set { throw new UnityException("Texture2D height can't be changed; use LoadImage."); } }
        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;

        void Allocate(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }
        bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.DXT1; } }
        int Index(int x, int y) { return Mod(y, h) * w + Mod(x, w); }
        static int Mod(int v, int n) { int m = v % n; return m < 0 ? m + n : m; }
        void CheckReadable() { if (!isReadable) throw new UnityException("Texture '" + name + "' is not readable."); }

        Color Store(Color c)
        {
            Color32 q = c;
            Color s = q;
            if (!HasAlpha) s.a = 1f;
            return s;
        }

        public Color GetPixel(int x, int y) { CheckReadable(); return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { CheckReadable(); pixels[Index(x, y)] = Store(color); }
        public Color[] GetPixels() { CheckReadable(); return (Color[])pixels.Clone(); }
        public Color32[] GetPixels32()
        {
            CheckReadable();
            var result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }
        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(colors[i]);
        }

        /// <summary>Nothing is uploaded anywhere; makeNoLongerReadable drops the readable copy as Unity does.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            CheckReadable();
            if (makeNoLongerReadable) isReadable = false;
        }

        /// <summary>
        /// Decodes PNG data (the only image format read here), resizing the texture to the image. A texture
        /// that was DXT1 or DXT5 becomes DXT5, any other becomes ARGB32. Returns false and keeps the old
        /// contents when the data is not a PNG image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            format = format == TextureFormat.DXT1 || format == TextureFormat.DXT5 ? TextureFormat.DXT5 : TextureFormat.ARGB32;
            Allocate(png.Width, png.Height);
            isReadable = true;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var p = png.GetPixel(x, h - 1 - y);
                    pixels[y * w + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }

        /// <summary>PNG bytes of the texture, with an alpha channel when the format has one.</summary>
        public byte[] EncodeToPNG()
        {
            CheckReadable();
            var builder = PngBuilder.Create(w, h, HasAlpha);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, HasAlpha ? c.a : (byte)255, false), x, h - 1 - y);
                }
            using (var stream = new MemoryStream())
            {
                builder.Save(stream);
                return stream.ToArray();
            }
        }

        static readonly string[] questionMark = { "..XXXX..", ".XX..XX.", ".....XX.", "....XX..", "...XX...", "...XX...", "........", "...XX..." };

        /// <summary>
        /// Loads image data the way WWW does: data that is not a readable image gives the small 8x8 red
        /// question mark that Unity documents for that case.
        /// </summary>
        internal void LoadImageOrQuestionMark(byte[] data)
        {
            if (data != null && LoadImage(data)) return;
            Allocate(8, 8);
            isReadable = true;
            for (int row = 0; row < 8; row++)
                for (int x = 0; x < 8; x++)
                    pixels[(7 - row) * 8 + x] = questionMark[row][x] == 'X' ? Color.red : Store(Color.clear);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>pivot is given relative to the rect: (0,0) bottom-left, (1,1) top-right.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (ReferenceEquals(texture, null)) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
        }
    }

    public class Shader : Object { }

    /// <summary>
    /// A shader and its named properties (floats, colours, textures and texture offsets/scales). A copy made
    /// by Instantiate gets its own property tables on first use.
    /// </summary>
    public class Material : Object
    {
        sealed class Props
        {
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, Color> colors = new Dictionary<string, Color>();
            public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
            public Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
            public Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
            public Props Copy()
            {
                return new Props
                {
                    floats = new Dictionary<string, float>(floats), colors = new Dictionary<string, Color>(colors),
                    textures = new Dictionary<string, Texture>(textures), offsets = new Dictionary<string, Vector2>(offsets),
                    scales = new Dictionary<string, Vector2>(scales),
                };
            }
        }

        Props props = new Props();
        Material propsOwner;

        public Material(Shader shader)
        {
            if (ReferenceEquals(shader, null)) throw new ArgumentNullException(nameof(shader));
            this.shader = shader;
            propsOwner = this;
        }
        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            props = source.P.Copy();
            propsOwner = this;
        }

        Props P
        {
            get
            {
                if (!ReferenceEquals(propsOwner, this)) { props = props.Copy(); propsOwner = this; }
                return props;
            }
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return P.offsets.TryGetValue("_MainTex", out var v) ? v : Vector2.zero; } set { P.offsets["_MainTex"] = value; } }
        public Vector2 mainTextureScale { get { return P.scales.TryGetValue("_MainTex", out var v) ? v : new Vector2(1f, 1f); } set { P.scales["_MainTex"] = value; } }

        public void SetFloat(string name, float value) { P.floats[name] = value; }
        public float GetFloat(string name) { return P.floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetColor(string name, Color value) { P.colors[name] = value; }
        public Color GetColor(string name) { return P.colors.TryGetValue(name, out var v) ? v : Color.white; }
        public void SetTexture(string name, Texture value) { P.textures[name] = value; }
        public Texture GetTexture(string name) { return P.textures.TryGetValue(name, out var v) ? v : null; }
    }

    public class Font : Object { }
    public class Flare : Object { }
}
