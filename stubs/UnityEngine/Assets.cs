// Stand-in for the Unity engine: the application's folders and settings, the device, assets
// (textures decoded and encoded for real, sprites, text), and the plain components the game sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>GAME_DATA_PATH, else a folder of this user's.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ArrowGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");
    }

    public static class SystemInfo
    {
        /// <summary>GAME_DEVICE_ID, else this machine's id.</summary>
        public static string deviceUniqueIdentifier =>
            Environment.GetEnvironmentVariable("GAME_DEVICE_ID") is string id && id != "" ? id
            : File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    /// <summary>Kept in prefs.txt under persistentDataPath, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

        internal static void Load()
        {
            values = System.IO.File.Exists(File)
                ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetString(string key, string value)
        {
            Values[key] = value.Replace("\n", " ");
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] rgba;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            rgba = new byte[width * height * 4];
        }

        /// <summary>Decodes PNG or JPEG bytes into the texture; false for bytes it can't decode.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                rgba = image.Data;
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToJPG()
        {
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 90);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    /// <summary>Reads a local path or file:// URL at once; bytes are empty when it can't.</summary>
    public class WWW : IDisposable
    {
        public byte[] bytes { get; }

        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public void Dispose() { }
    }

    /// <summary>Remembers the clip that plays; clips are blank placeholders.</summary>
    public class Animation : Behaviour
    {
        public string playing;
        public void Play(string animation) { playing = animation; }
        public void Stop() { playing = null; }
        internal override string Show() => playing == null ? null : "playing " + playing;
    }

    public class AudioSource : Behaviour
    {
        public bool mute, isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        internal override string Show() => (isPlaying ? "audio playing" : "audio stopped") + (mute ? ", muted" : "");
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
        internal override string Show() => $"alpha {alpha}" + (interactable ? "" : ", not interactable");
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal override string Show() => $"at {transform.position}, velocity {velocity}";
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Renderer : Component
    {
        [NonSerialized] internal bool visible;
    }
}
