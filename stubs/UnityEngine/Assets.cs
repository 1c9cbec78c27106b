// Stand-in for the engine's assets and devices (UnityEngine): Resources, textures, sprites,
// materials, sound, Animator, Canvas, Camera and the webcam. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    /// <summary>
    /// Files under Resources/ beside the program, path without extension: .png gives a Texture2D
    /// (or a Sprite over it), .wav an AudioClip; a prefab path gives the host's registered prefab.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(root, path);
            if (!Directory.Exists(folder)) {
                return new T[0];
            }
            return Directory.GetFiles(folder).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(path + "/" + n, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        private static Object Load(string path, Type type)
        {
            GameObject prefab = Engine.prefabProvider?.Invoke(path);
            if (prefab != null) {
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            string key = path + "|" + type.Name;
            if (!cache.TryGetValue(key, out Object asset)) {
                string file = Path.Combine(root, path);
                if (File.Exists(file + ".png")) {
                    Texture2D texture = Texture2D.FromFile(file + ".png");
                    asset = type == typeof(Sprite) ? new Sprite(texture) : texture;
                } else if (File.Exists(file + ".wav")) {
                    asset = new AudioClip { name = Path.GetFileName(path) };
                }
                cache[key] = asset;
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>Bottom row first, as the engine keeps them.</summary>
        internal Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        internal static Texture2D FromFile(string file)
        {
            using (FileStream stream = File.OpenRead(file)) {
                Png png = Png.Open(stream);
                Texture2D texture = new Texture2D(png.Width, png.Height);
                texture.name = Path.GetFileNameWithoutExtension(file);
                for (int y = 0; y < png.Height; y++) {
                    for (int x = 0; x < png.Width; x++) {
                        Pixel p = png.GetPixel(x, y);
                        texture.pixels[(png.Height - 1 - y) * png.Width + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                }
                return texture;
            }
        }

        /// <summary>Nothing renders, so the screen read is blank (transparent black).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int i = 0; i < pixels.Length; i++) {
                pixels[i] = new Color32(0, 0, 0, 0);
            }
        }

        public void Apply() { }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            }
            using (MemoryStream stream = new MemoryStream()) {
                builder.Save(stream);
                return stream.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        internal Sprite(Texture2D texture)
        {
            this.texture = texture;
            name = texture.name;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
    }

    public class AudioClip : Object { }

    /// <summary>The speaker: a played clip is shown as an [audio] line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            isPlaying = true;
            Console.Out.WriteLine("[audio] " + (clip == null ? "" : clip.name));
        }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>
    /// Keeps the values set on it, and sends its clip's events (seconds after its object became
    /// active, method name) to its game object, as an animation clip's events do.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        private float playedTime;
        private int nextEvent;
        public string playingState { get; private set; }

        public void AddEvent(float seconds, string methodName)
        {
            events.Add(new KeyValuePair<float, string>(seconds, methodName));
            events.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void Play(string stateName, int layer, float normalizedTime) { playingState = stateName; }

        private void OnEnable()
        {
            playedTime = 0;
            nextEvent = 0;
        }

        private void Update()
        {
            playedTime += Time.deltaTime;
            while (nextEvent < events.Count && events[nextEvent].Key <= playedTime) {
                gameObject.SendMessage(events[nextEvent++].Value, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>No camera is modelled.</summary>
        public static Camera main { get { return null; } }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// The device's camera: there is one when WEBCAM_IMAGE names a PNG, and its frames are that
    /// image's pixels.
    /// </summary>
    public class WebCamTexture : Texture
    {
        private Texture2D frame;
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }

        public static WebCamDevice[] devices
        {
            get {
                string image = Environment.GetEnvironmentVariable("WEBCAM_IMAGE");
                return string.IsNullOrEmpty(image) ? new WebCamDevice[0] : new[] { new WebCamDevice { name = "WEBCAM_IMAGE" } };
            }
        }

        public WebCamTexture()
        {
            frame = Texture2D.FromFile(Environment.GetEnvironmentVariable("WEBCAM_IMAGE"));
            width = frame.width;
            height = frame.height;
        }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public Color32[] GetPixels32() { return frame.GetPixels32(); }
    }
}
