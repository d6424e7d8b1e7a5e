// Stand-in for Unity's asset types: ScriptableObject, TextAsset, Texture/Texture2D (size kept, PNG bytes held),
// Sprite, AudioClip, Material, Font. Art is a blank placeholder: no pixels are drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }

        // A loaded asset gets its serialized fields before Awake and OnEnable.
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            if (fill != null) fill(so);
            EngineLoop.SendToAsset(so, "Awake");
            EngineLoop.SendToAsset(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }

        public override string ToString() { return text; }
    }

    public enum TextureFormat { RGBA32 = 4, RGBA4444 = 13 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Keeps the size and the encoded image it was given.
    public class Texture2D : Texture
    {
        byte[] encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mipChain arguments are ignored and no pixel data exists, unlike
            // Unity, which allocates pixels in the given format.
            this.width = width;
            this.height = height;
        }

        // Reads the size from a PNG or JPEG header and keeps the bytes.
        public bool LoadImage(byte[] data)
        {
            // Only the size is read and no pixels are decoded, unlike Unity, which decodes the
            // image into the texture.
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            encoded = data;
            return true;
        }

        /// <summary>
        /// A PNG loaded with LoadImage comes back byte for byte; any other texture, including one
        /// loaded from a JPEG, gives a fully transparent PNG of its size, whereas Unity encodes the
        /// texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return encoded != null && IsPng(encoded) ? encoded : BlankPng(width, height); }

        static bool IsPng(byte[] d) { return d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (IsPng(d))
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // A valid PNG of the given size, fully transparent.
        internal static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var raw = new byte[(width * 4 + 1) * height];
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", compressed);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The pivot and pixelsPerUnit arguments are dropped, unlike Unity's sprite, which
            // keeps them.
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // Keeps the values set on it by property name.
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal Material() { }

        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { values["_MainTex"] = value; } }

        T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) ? (T)v : fallback; }

        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 value) { values[propertyName + "_ST.offset"] = value; }
        public void SetTextureScale(string propertyName, Vector2 value) { values[propertyName + "_ST.scale"] = value; }
    }

    public class Font : Object
    {
    }
}

namespace UnityEngine
{
    // Stand-in for UnityEngine.ScreenCapture: nothing is rendered here, so a capture is a blank texture of the screen's size.
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height) { name = "Screenshot" }; }
    }
}
