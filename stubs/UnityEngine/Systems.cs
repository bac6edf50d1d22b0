// Stand-in for Unity's runtime services: Time, Screen, Application, PlayerPrefs (kept in a file in
// the data folder), Resources (files under Application.dataPath/Resources), Debug, Input (touches
// and mouse fed by the host), Camera, Physics, and the renderer, audio and particle components,
// which keep their settings but draw and play nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        /// <summary>
        /// Fixed at one sixtieth of a second whatever the real frame took, unlike Unity, which
        /// measures it. So time counts frames: 120 calls to Advance make time 2.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)now; } }

        internal static void Advance()
        {
            frameCount++;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values stand in for the device's real screen, which Unity would report. Every
        /// screen-to-world conversion in Camera uses 1080 by 1920.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 320; } }
        public static int sleepTimeout { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, Japanese, Korean }

    public static class Application
    {
        internal static bool quitRequested;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Always English, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }

        /// <summary>GAME_OFFLINE=1 takes the network away.</summary>
        public static NetworkReachability internetReachability { get; set; } =
            Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>GAME_DATA_PATH, else the src folder of the checkout this runs from.</summary>
        public static string dataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? FindSource();

        /// <summary>GAME_DATA_FOLDER, else ~/.puzzle-game: PlayerPrefs and the cloud stand-in's store.</summary>
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_FOLDER")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");

        public static bool isQuitting { get { return quitRequested; } }

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        static string FindSource()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
                        return Path.Combine(d.FullName, "src");
            return "src";
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        /// <summary>Drops what is in memory, so the next read comes from the file.</summary>
        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// The int is stored as plain text in the same table as strings, so GetString on that key
        /// returns its digits, and GetInt parses a numeric string. Unity keeps the two types apart.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        readonly string text;

        public TextAsset(string text) { this.text = text; }

        /// <summary>
        /// There is no text property as in Unity; the contents come out only through ToString.
        /// </summary>
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
                return null;
            // Only a TextAsset load succeeds, from the first file with that base name and any
            // extension. Any other type gives null, where Unity would load sprites, audio and so
            // on.
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (systemTypeInstance == typeof(TextAsset))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Touches and keys come from the host. On a phone, mouse button 0 follows the first
    /// touch; in the editor there are no touches, only the mouse.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static bool escape;
        static Vector3 mouse;

        static bool Phone { get { return Application.platform != RuntimePlatform.WindowsEditor; } }

        public static int touchCount { get { return Phone ? touches.Count : 0; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0 && touches[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Ended; }

        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }

        /// <summary>Fingers down (or moved) at these screen points for the next frame.</summary>
        public static void SetFingers(Vector2[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                TouchPhase phase = i < touches.Count && touches[i].phase != TouchPhase.Ended ? TouchPhase.Moved : TouchPhase.Began;
                Touch t = new Touch { position = points[i], phase = phase };
                if (i < touches.Count)
                    touches[i] = t;
                else
                    touches.Add(t);
            }
            touches.RemoveRange(points.Length, touches.Count - points.Length);
            mouse = points[0];
        }

        /// <summary>Every finger lifts on the next frame.</summary>
        public static void LiftFingers()
        {
            for (int i = 0; i < touches.Count; i++)
                touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Ended };
        }

        public static void PressBack() { escape = true; }

        internal static void EndFrame()
        {
            escape = false;
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
                touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            touches.Clear();
            escape = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first Camera on any active, non-asset object in Engine.live order, where
        /// Unity looks for the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(p);
            return new Ray(new Vector3(o.x, o.y, transform.position.z));
        }
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>Rays run along +z: the nearest active box under the ray's origin is hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (GameObject go in Engine.Objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled || !go.activeInHierarchy)
                    continue;
                Vector3 s = Vector3.Scale(box.size, go.transform.lossyScale);
                Vector3 c = go.transform.position;
                if (Math.Abs(ray.origin.x - c.x) > Math.Abs(s.x) / 2 || Math.Abs(ray.origin.y - c.y) > Math.Abs(s.y) / 2)
                    continue;
                // An origin inside the box gives distance 0 and counts as a hit. Unity's Raycast
                // does not detect colliders that contain the ray's origin.
                float d = Math.Max(0, c.z - Math.Abs(s.z) / 2 - ray.origin.z);
                if (d > maxDistance || c.z + Math.Abs(s.z) / 2 < ray.origin.z || (found && d >= hitInfo.distance))
                    continue;
                found = true;
                hitInfo = new RaycastHit { transform = go.transform, distance = d };
            }
            return found;
        }
    }

    public class Sprite : Object
    {
        public float width = 100;
        public float height = 100;

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>(0, 0) is the bottom-left pixel, as in Unity.</summary>
        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        /// <summary>
        /// Empty here, as there is nothing to upload; in Unity, Apply sends the SetPixel changes to
        /// the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public void Play() { }

        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class ParticleSystem : Component
    {
        bool emissionOn = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emissionOn; }
                set { system.emissionOn = value; }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        /// <summary>The scene is built and swapped in at the end of the first frame that finds
        /// allowSceneActivation set.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Engine.loading.Add(op);
            return op;
        }
    }
}

// Namespaces the scripts import but take nothing from: the games platform is reached through
// stubs/Services.
namespace UnityEngine.SocialPlatforms { internal static class Unused { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class Unused { } }
namespace UnityEngine.Networking { internal static class Unused { } }
