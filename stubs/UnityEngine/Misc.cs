// Stand-in for UnityEngine's small services (Unity 4 shapes): Time, Input, Screen, GUI, Debug, Application, PlayerPrefs, Resources, WWW, yield instructions, enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    /// <summary>
    /// The members here are numbered from 0 in order, unlike Unity's KeyCode, whose values follow
    /// key codes (Space is 32), so casting a KeyCode to or from int gives other numbers in this
    /// stub.
    /// </summary>
    public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0 }

    /// <summary>
    /// The required type is ignored: Unity adds the named component whenever a component with this
    /// attribute is added, and this stub never does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class AsyncOperation : YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal bool done;
        internal float waitTime;
        internal int waitFrame;
        internal Coroutine waitFor;
    }
    public class TrackedReference { }
    public class ParticleEmitter : Component { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        internal static void LogError(object message) { Host.Errors.Add(message.ToString()); Console.Error.WriteLine(message); }
        /// <summary>
        /// Break only counts the call in Host.Breaks, where the Unity editor pauses play.
        /// </summary>
        public static void Break() { Host.Breaks++; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static bool showCursor;
    }

    public static class QualitySettings { public static int antiAliasing; }

    public static class Handheld
    {
        /// <summary>
        /// Records the path in Host.Movies and returns true without playing anything, where Unity
        /// plays the movie full screen on a handheld device.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { Host.Movies.Add(path); return true; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly Dictionary<string, int[]> keys = new Dictionary<string, int[]>(); // name -> {held, downFrame, upFrame}
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition { get { return mouse; } }

        internal static string Name(KeyCode key) { return key == KeyCode.Mouse0 ? "mouse 0" : key.ToString().Replace("Arrow", "").ToLowerInvariant(); }
        internal static void Set(string name, bool down)
        {
            int[] k;
            if (!keys.TryGetValue(name, out k)) keys[name] = k = new int[3];
            if ((k[0] == 1) == down) return;
            k[0] = down ? 1 : 0;
            k[down ? 1 : 2] = Engine.frame + 1;
        }
        static int[] Get(string name) { int[] k; return keys.TryGetValue(name, out k) ? k : new int[3]; }

        public static bool GetKey(KeyCode key) { return Get(Name(key))[0] == 1; }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        public static bool GetKeyUp(KeyCode key) { return Get(Name(key))[2] == Engine.frame; }
        public static bool GetKeyDown(string name) { return Get(name)[1] == Engine.frame; }
        public static bool GetMouseButton(int button) { return Get("mouse " + button)[0] == 1; }
        public static bool GetMouseButtonDown(int button) { return Get("mouse " + button)[1] == Engine.frame; }
        public static bool GetMouseButtonUp(int button) { return Get("mouse " + button)[2] == Engine.frame; }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        internal static void BeginFrame() { Host.Buttons.Clear(); }
        /// <summary>
        /// A release inside the rect, on the frame the left button goes up, is enough here, and the
        /// rect is kept in Host.Buttons by its text; Unity's button also needs the press to have
        /// begun on it.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Host.Buttons[text] = position;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mouse.x, Screen.height - Input.mouse.y));
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName { get; private set; }
        public static int loadedLevel { get; private set; }
        /// <summary>
        /// Both paths give the same temporary folder from Host, which Host.Reset deletes and
        /// replaces, where Unity gives the game's data folder and a separate writable folder that
        /// persists.
        /// </summary>
        public static string persistentDataPath { get { return Host.DataPath; } }
        public static string dataPath { get { return Host.DataPath; } }
        public static void LoadLevel(int index) { Engine.levelAsked = index; }
        public static void LoadLevel(string name) { Engine.levelAsked = name; }
        public static void Quit() { Host.Quit = true; }
        internal static void Loaded(object level)
        {
            if (level is int) { loadedLevel = (int)level; loadedLevelName = ""; } else { loadedLevelName = (string)level; loadedLevel = -1; }
            Host.Levels.Add(level.ToString());
            if (Host.SceneBuilder != null) Host.SceneBuilder(level.ToString());
        }
        internal static void Reset() { loadedLevelName = ""; loadedLevel = 0; targetFrameRate = 0; }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>
        /// Values live only in the in-memory dictionary, so Save writes nothing and nothing
        /// outlasts the process, where Unity stores the preferences on disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Resources
    {
        public static Object Load(string path) { Object o; return Host.Assets.TryGetValue(path, out o) ? o : null; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class WWW
    {
        byte[] data;
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
        /// <summary>
        /// Only resizes the texture to two numbers read from fixed bytes of the data and copies no
        /// pixels, where Unity decodes the whole image into the texture; data under 24 bytes leaves
        /// the texture as it was.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (data == null || data.Length < 24) return;
            tex.Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
        }
        public void Dispose() { data = null; }
    }
}
