// Stand-in for the Unity engine's services and built-in components. Nothing is rendered or played:
// what a player would see or hear is printed.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public static class Random
    {
        static System.Random random;
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : (random ??= new System.Random()).Next(min, max); }
    }

    public static class Input
    {
        // Set by the host for one frame.
        public static bool tap;
        public static KeyCode key;
        public static bool GetMouseButtonDown(int button) { return button == 0 && tap; }
        public static bool GetKeyDown(KeyCode k) { return key == k; }
    }

    public static class Application
    {
        // Set once Quit is called: the host ends.
        public static bool quit;
        public static void OpenURL(string url) { Console.WriteLine("open " + url); }
        public static void Quit() { quit = true; Console.WriteLine("quit"); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here whatever the window; Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main { get { return Engine.Find<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float w = orthographicSize * Screen.width / Screen.height;
            return new Vector3(c.x + (2f * p.x / Screen.width - 1) * w, c.y + (2f * p.y / Screen.height - 1) * orthographicSize, c.z + p.z);
        }
    }

    public static class PlayerPrefs
    {
        // The file kept between runs: this path, else $PLAYERPREFS, else playerprefs.txt.
        public static string path;
        static Dictionary<string, string> prefs;

        static string File { get { return path ?? Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (string line in System.IO.File.ReadAllLines(File))
                        prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                return prefs;
            }
        }

        static void Save() { System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value)); }

        /// <summary>
        /// Writes the whole file on every change, while Unity's PlayerPrefs keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int r) ? r : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Prefs.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    // http://HOST/PATH is read from <web root>/HOST/PATH; the web root is this, else $WEB_ROOT, else stubs/web.
    public class WWW
    {
        public static string root;
        public string text;
        public string error;
        byte[] bytes;

        public WWW(string url)
        {
            Uri uri = new Uri(url);
            string file = Path.Combine(root ?? Environment.GetEnvironmentVariable("WEB_ROOT") ?? "stubs/web", uri.Host, uri.AbsolutePath.TrimStart('/'));
            if (!System.IO.File.Exists(file)) { error = "404 Not Found"; return; }
            bytes = System.IO.File.ReadAllBytes(file);
            text = Encoding.UTF8.GetString(bytes);
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // The size comes from the PNG header.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            png = data;
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }

        /// <summary>
        /// Returns the bytes last given to LoadImage unchanged, or null if none were; Unity encodes
        /// the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return png; }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The texture and pivot are ignored and only the bounds size is set; Unity builds the
            // sprite from the texture.
            return new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class BoxCollider : Behaviour { }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        /// <summary>
        /// Starts at 0, so PlayOneShot prints nothing until the game sets a volume; Unity's
        /// listener volume starts at 1.
        /// </summary>
        public static float volume;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { if (AudioListener.volume != 0) Console.WriteLine("sound " + clip.name); }
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    public class ParticleSystem : Component
    {
        public bool isPaused;
        public void Play() { isPaused = false; }
        public void Pause() { isPaused = true; }
    }
}
