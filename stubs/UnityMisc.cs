// Stand-in for the Unity engine (UnityEngine): time, input, camera, logging, resources, player prefs, audio and graphics components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    // The player sets the finger between frames; Down and Up hold for the next Engine.Frame only.
    public static class Input
    {
        static bool down, held, up;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 ever reports anything in this stub; Unity also reports the right and
        /// middle buttons, 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void Press(Vector2 pixels) { mousePosition = pixels; held = down = true; }
        public static void Move(Vector2 pixels) { mousePosition = pixels; }
        public static void Release() { held = false; up = true; }

        internal static void EndFrame() { down = up = false; }
        internal static void Clear() { down = held = up = false; mousePosition = Vector3.zero; }
    }

    // Orthographic, over a 1080 x 1920 pixel screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first enabled camera on an active object in creation order, whatever its tag,
        /// unlike Unity's Camera.main, which only returns a camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy)
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        /// <summary>
        /// Ignores the camera's rotation, which Unity's ScreenToWorldPoint takes into account.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize;
            return new Vector3(c.x + (p.x / 1080f - 0.5f) * 2 * h * 1080f / 1920f, c.y + (p.y / 1920f - 0.5f) * 2 * h, c.z + p.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    // Texts from <app>/Resources/<path>.txt, prefabs from Engine.RegisterPrefab, blank placeholders for art and sound.
    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(Root, path + ".txt");
                return File.Exists(file) ? (T)(Object)ReadText(file) : null;
            }
            if (typeof(T) == typeof(GameObject)) return (T)(Object)Engine.Prefab(path);
            // Sprites and audio clips come back as shared placeholders even for paths with no
            // asset, where Unity returns null; every other type gives null here.
            if (typeof(T) != typeof(AudioClip) && typeof(T) != typeof(Sprite)) return null;
            string key = typeof(T).Name + ":" + path;
            if (!placeholders.TryGetValue(key, out Object asset))
                placeholders[key] = asset = typeof(T) == typeof(AudioClip) ? new AudioClip { name = path } : new Sprite { name = path };
            return (T)asset;
        }

        // Every .txt in the folder, sorted by name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            // Only text assets are listed; any other type gives an empty array in this stub, while
            // Unity loads every asset of that type in the folder.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return new T[0];
            string[] files = Directory.GetFiles(dir, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            return Array.ConvertAll(files, f => (T)(Object)ReadText(f));
        }

        static TextAsset ReadText(string file) =>
            new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };

        internal static void Reset() => placeholders.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    // A JSON file (PLAYERPREFS_FILE, else unity-playerprefs.json in the temp folder), read on each access.
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "unity-playerprefs.json") : path;
            }
        }

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static void DeleteAll() => Write(new Dictionary<string, string>());
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing: Play remembers the clip (playedClip) and counts (playCount) when enabled and active.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public AudioClip playedClip;
        public int playCount;

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            playedClip = clip;
            playCount++;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
        public Sprite sprite;
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
    }

    public class ParticleSystem : Component
    {
        public float time;

        /// <summary>
        /// No particles exist here: the call only resets and advances time, and withChildren is
        /// ignored, unlike Unity, which also simulates the child systems.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) time = 0;
            time += t;
        }
    }

    public class LineRenderer : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // The namespace is imported by the game's scripts; nothing in it is used.
    internal static class SceneManagementNamespace
    {
    }
}
