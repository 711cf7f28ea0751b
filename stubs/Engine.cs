// Stand-in for the Unity engine (no registry serves it): application settings, logging, resources,
// textures with a real PNG encoder, materials, audio and scene loading. Nothing renders: a camera
// image is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>A per-user folder; the PERSISTENT_DATA_PATH environment setting points it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cardgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var found)) return found;
            Object loaded = null;
            if (PlayerLoop.resources.TryGetValue(path, out var make)) loaded = make();
            else if (File.Exists(Path.Combine(Root, path + ".txt")))
                loaded = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(Path.Combine(Root, path + ".txt")) };
            else if (File.Exists(Path.Combine(Root, path + ".png")))
                loaded = Texture2D.FromPng(Path.GetFileName(path), File.ReadAllBytes(Path.Combine(Root, path + ".png")));
            if (loaded != null) cache[path] = loaded;
            return loaded;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            this.width = width; this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Only the width and height are read from the PNG header, so the pixels stay blank; a
        /// texture Unity loads from a PNG holds the image.
        /// </summary>
        internal static Texture2D FromPng(string name, byte[] png) =>
            new Texture2D((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19], (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]) { name = name };

        /// <summary>Copies a block of the active render texture into this texture at destX, destY.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            // With no active render texture nothing is copied, where Unity reads from the screen
            // instead.
            if (from == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= from.width || sy >= from.height || dx >= width || dy >= height) continue;
                    Array.Copy(from.pixels, (sy * from.width + sx) * 4, pixels, (dy * width + dx) * 4, 4);
                }
        }

        public byte[] EncodeToPNG()
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 4, width * 4);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var buffer = new byte[body.Length + 12];
            BigEndian(buffer, 0, body.Length);
            for (int i = 0; i < 4; i++) buffer[4 + i] = (byte)type[i];
            body.CopyTo(buffer, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc ^= buffer[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            BigEndian(buffer, body.Length + 8, (int)~crc);
            s.Write(buffer);
        }
    }

    public class RenderTexture : Texture
    {
        internal byte[] pixels;
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new byte[width * height * 4]; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        /// <summary>
        /// Unity's Material has no parameterless constructor; it takes a shader or another
        /// material.
        /// </summary>
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Renderer : Component
    {
        Material shared;
        /// <summary>
        /// Reading returns the stored material itself, made empty on first read, where Unity copies
        /// the shared material the first time a renderer reads this property.
        /// </summary>
        public Material material { get => shared ??= new Material(); set => shared = value; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>The host's stand-in for an imported clip: a name and a length in seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double startedAt = double.NaN;
        internal AudioClip lastOneShot;

        public bool isPlaying => clip != null && PlayerLoop.time < startedAt + clip.length;
        public void Play() => startedAt = PlayerLoop.time;
        public void Stop() => startedAt = double.NaN;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => PlayerLoop.Load(sceneName);
    }
}
