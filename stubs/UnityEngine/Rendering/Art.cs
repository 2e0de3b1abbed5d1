// Stand-in for Unity's art assets: materials keep their properties, textures their size and pixels, sprites their texture; a texture read from a PNG file holds its pixels, the rest are blank placeholders.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        internal Material() { }
        internal Material(Material source) { name = source.name; renderQueue = source.renderQueue; foreach (var p in source.properties) properties[p.Key] = p.Value; }

        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get => properties.TryGetValue("_MainTex", out var t) ? (Texture)t : null; set => properties["_MainTex"] = value; }
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST"] = value;
    }

    public class Texture : Object
    {
        internal Texture() { }
        public int width { get; internal set; } = 8;
        public int height { get; internal set; } = 8;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels = new Color32[64];
        internal Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>A texture of a PNG file's size and pixels (blank pixels for an interlaced PNG), else 8 by 8.</summary>
        internal static Texture2D FromImage(byte[] data)
        {
            var t = new Texture2D();
            t.LoadImage(data);
            return t;
        }

        /// <summary>Takes a PNG file's size and pixels; false, with the texture left as it was, for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (!Png.Size(data, out int w, out int h)) return false;
            width = w;
            height = h;
            pixels = Png.Decode(data) ?? new Color32[w * h];
            return true;
        }

        public void Apply() { }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);
        /// <summary>Gives the texture a new size; its pixels are blank until set.</summary>
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
            return true;
        }

        /// <summary>Reads from the screen or the active RenderTexture; nothing is drawn there, so what it reads is opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        public byte[] EncodeToPNG() => Png.Encode(pixels, width, height);
        /// <summary>No JPEG codec here: the image is PNG-encoded.</summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        internal Sprite() { }
        public Texture2D texture => tex ??= new Texture2D { name = name };
    }

    public class Mesh : Object { }
}
