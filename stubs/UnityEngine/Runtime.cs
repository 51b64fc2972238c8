// Stand-in for the Unity engine (UnityEngine), not Unity itself: time, input, coroutine yields,
// resources, prefs, the application, audio, rendering components, 2D colliders and the Android
// bridge, each with only what the game's scripts call. Nothing is drawn or heard: audio prints a
// line when a clip starts or stops, and art that is missing loads as a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A fixed step of simulated time: 1/60 s a frame, scaled by timeScale.</summary>
    public static class Time
    {
        public const float Step = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Fed by the host: a press counts for the one frame that follows it.</summary>
    public static class Input
    {
        static bool s_mouseDown;
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        public static bool multiTouchEnabled;

        /// <summary>
        /// Only button 0 is ever reported, and only for the frame after a press; Unity reports a
        /// press of any mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
        public static void PressMouse() { s_mouseDown = true; }
        public static void PressKey(KeyCode key) { s_keys.Add(key); }

        internal static void EndFrame()
        {
            s_mouseDown = false;
            s_keys.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log: " + message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waited on frame by frame while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Reads 0.9 until the operation is done and 1 after, whereas Unity's progress climbs from
        /// 0 as the load goes on.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0.9f; } }
        internal void Finish() { isDone = true; }
    }

    public static class Resources
    {
        /// <summary>Prefabs come from the host's builders; a Sprite or AudioClip path gives a blank placeholder.</summary>
        public static T Load<T>(string path) where T : Object { return (T)Engine.LoadAsset(path, typeof(T)); }

        /// <summary>
        /// The operation is finished before it is returned, whereas Unity unloads over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    /// <summary>Kept in a file in the folder the host names (tests name a temporary one).</summary>
    public static class PlayerPrefs
    {
        static string s_folder;
        static Dictionary<string, int> s_values;

        public static string Folder
        {
            get { return s_folder; }
            set { s_folder = value; s_values = null; }
        }

        static string FilePath { get { return Path.Combine(s_folder ?? ".", "playerprefs.txt"); } }

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.LastIndexOf('\t');
                        if (tab > 0) s_values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
                    }
                return s_values;
            }
        }

        public static IEnumerable<KeyValuePair<string, int>> All { get { return Values.OrderBy(p => p.Key); } }
        public static int GetInt(string key, int defaultValue = 0) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(s_folder ?? ".");
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    /// <summary>A desktop player: isEditor is false, OpenURL and Quit are printed.</summary>
    public static class Application
    {
        /// <summary>The desktop player's; a test may pose as another platform.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate;
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool hasQuit { get; private set; }

        public static void OpenURL(string url) { Engine.Log("open url: " + url); }

        public static void Quit()
        {
            hasQuit = true;
            Engine.Log("quit");
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            hasQuit = false;
        }
    }

    /// <summary>The Java side of an Android device: static fields a test may set, calls printed.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public void Call(string methodName) { Engine.Log("android: " + className + "." + methodName + "()"); }
        /// <summary>
        /// Empty in this stub, whereas Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public static readonly Dictionary<string, object> Statics = new Dictionary<string, object>();

        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>
        /// Reads only what a test put in Statics, or makes a new AndroidJavaObject named after the
        /// field; any other field that is not set gives default(T), where Unity reads the Java
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            object v;
            if (Statics.TryGetValue(className + "." + fieldName, out v)) return (T)v;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    /// <summary>A blank clip of one second: nothing is heard.</summary>
    public class AudioClip : Object
    {
        public float length { get { return 1; } }
        internal AudioClip(string name) { m_name = name; }
    }

    /// <summary>Plays nothing; keeps its state and prints a line when a clip starts or stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        float m_start = float.NaN;

        public bool isPlaying { get { return !float.IsNaN(m_start) && (loop || clip == null || Time.time < m_start + clip.length); } }

        public void Play()
        {
            m_start = Time.time;
            Engine.Log("audio: play " + (clip ? clip.name : "nothing") + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Log("audio: stop " + (clip ? clip.name : "nothing"));
            m_start = float.NaN;
        }
    }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public bool packed { get { return false; } }

        /// <summary>
        /// This stub ignores rect, pivot, pixelsPerUnit, extrude and meshType and keeps only the
        /// texture and its name, unlike Unity, which shapes the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite { texture = texture, m_name = texture ? texture.name : "" };
        }

        internal static Sprite Placeholder(string path)
        {
            return new Sprite { texture = new Texture2D(8, 8) { m_name = path }, m_name = path };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
    }

    /// <summary>
    /// Reads the file of a file:// url at once; width and height come from its PNG or JPEG header. A
    /// missing file gives error and a small blank texture, as Unity does.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        public Texture2D textureNonReadable { get { return texture; } }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
            int w = 0, h = 0;
            if (bytes == null) error = "Couldn't open file " + path;
            else if (!ImageSize(bytes, out w, out h)) error = "Couldn't decode the image " + path;
            texture = error == null ? new Texture2D(w, h) : new Texture2D(8, 8);
            texture.name = Path.GetFileNameWithoutExtension(path);
        }

        static bool ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return true;
            }
            for (int i = 2; b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length;)
            {
                int marker = b[i + 1], length = b[i + 2] << 8 | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xC2)
                {
                    h = b[i + 5] << 8 | b[i + 6];
                    w = b[i + 7] << 8 | b[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        public void Dispose() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Play records the state it was asked for.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    /// <summary>The root of a UI: a higher sortingOrder is drawn over, and catches a pointer first.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Extents { get { return Vector2.zero; } }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = Center, b = other.Center;
            Vector2 ea = Extents, eb = other.Extents;
            return Math.Abs(a.x - b.x) <= ea.x + eb.x && Math.Abs(a.y - b.y) <= ea.y + eb.y;
        }

        Vector3 Center { get { return transform.position; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Only size and lossy scale count, so the box is centred on the transform and
        /// axis-aligned, whereas Unity's BoxCollider2D also applies its offset and rotation.
        /// </summary>
        internal override Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x * size.x) / 2, Math.Abs(s.y * size.y) / 2);
            }
        }
    }
}
