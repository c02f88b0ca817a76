// The host side of the stand-in engine, for whoever plays the engine's part (Play and the tests): steps frames, sets the screen, feeds the mouse and keys, registers assets and records what the game asked of the engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        public static string DataPath = NewDataPath();
        public static readonly List<string> Levels = new List<string>();
        public static readonly List<string> Played = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> Movies = new List<string>();
        public static readonly Dictionary<string, Rect> Buttons = new Dictionary<string, Rect>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static readonly List<Texture2D> Textures = new List<Texture2D>(); // every Texture2D made since Reset
        public static Action<string> SceneBuilder;
        public static bool Quit;
        public static int Breaks;

        public static void Reset()
        {
            foreach (GameObject g in Engine.objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            Engine.Reset(); Physics.Reset(); Application.Reset();
            Input.keys.Clear(); Input.mouse = Vector3.zero;
            PlayerPrefs.DeleteAll();
            Levels.Clear(); Played.Clear(); Errors.Clear(); Movies.Clear(); Buttons.Clear(); Assets.Clear(); Textures.Clear();
            SceneBuilder = null; Quit = false; Breaks = 0;
            Time.time = 0f; Time.deltaTime = 0f;
            SetScreen(1024, 768);
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
            DataPath = NewDataPath();
            GUI.color = Color.white;
        }

        static string NewDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void Step(float dt = 1f / 60f) { Engine.Step(dt); }
        public static void Steps(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Engine.Step(dt); }
        public static void Run(float seconds, float dt = 1f / 60f) { for (float t = 0; t < seconds; t += dt) Engine.Step(dt); }

        public static void MoveMouse(Vector3 screen) { Input.mouse = screen; }
        public static void MouseDown(Vector3 screen, int button = 0) { Input.mouse = screen; Input.Set("mouse " + button, true); }
        public static void MouseUp(Vector3 screen, int button = 0) { Input.mouse = screen; Input.Set("mouse " + button, false); }
        public static void Click(Vector3 screen) { MouseDown(screen); Step(); MouseUp(screen); Step(); }
        public static void KeyDown(KeyCode key) { Input.Set(Input.Name(key), true); }
        public static void KeyUp(KeyCode key) { Input.Set(Input.Name(key), false); }
        public static void KeyDown(string name) { Input.Set(name, true); }
        public static void KeyUp(string name) { Input.Set(name, false); }

        // Where a world point shows on the main camera's screen.
        public static Vector3 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
        public static Vector3 ScreenOf(GameObject go) { return ScreenOf(go.transform.position); }

        // A prefab: kept out of the scene (no messages, not found), copied by Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in Engine.Tree(go)) g.isPrefab = true;
            return go;
        }
        public static AudioClip Clip(string name, float length) { return new AudioClip { name = name, seconds = length }; }
        public static void AddClip(Animation animation, string name, float length, bool loop = false, params object[] events)
        {
            var s = new AnimationState { name = name, len = length, loop = loop };
            for (int i = 0; i + 2 < events.Length; i += 3)
                s.events.Add(new KeyValuePair<float, KeyValuePair<string, object>>(Convert.ToSingle(events[i]), new KeyValuePair<string, object>((string)events[i + 1], events[i + 2])));
            animation.states.Add(s);
        }
        // A position curve of a clip added by AddClip: the child at path ("" = the animated object) goes through keys (time, x, y, z, time, ...) in local space.
        public static void AddCurve(Animation animation, string clip, string path, params float[] keys) { animation[clip].curves.Add(new KeyValuePair<string, float[]>(path, keys)); }
        public static bool Destroyed(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
    }
}
