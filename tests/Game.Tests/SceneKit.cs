/*
 * Builds scene objects the way the game's scenes hold them and resets the engine and game statics
 * between tests. Reset saves every mutable static of the game assembly on its first call and
 * writes those values back on each later call. Master, Fader, Qualedex, StarBoard and Minigame put
 * together the named objects the game code finds. ClickAt and RunUntil drive input and frames
 * through Host.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds scene objects as the game's scenes hold them, by the names the code finds them by, with blank placeholder art.
public static class SceneKit
{
    /// <summary>
    /// The start value of each static field, taken once and restored on every Reset.
    /// </summary>
    static List<KeyValuePair<FieldInfo, object>> statics;

    // A fresh engine, and every game class's statics back to their start values.
    public static void Reset()
    {
        Host.Reset();
        AndroidPurchases.Reset();
        UnityEngine.Random.seed = 1;
        // The values are taken on the first call, before any test has changed them. Types with
        // open generic parameters are skipped because their statics cannot be read without a
        // closed type.
        if (statics == null)
        {
            statics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(container).Assembly.GetTypes())
                if (!t.ContainsGenericParameters)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
        }
        // Arrays are restored as clones, so a test that changes elements leaves the saved start
        // values untouched.
        foreach (var s in statics) s.Key.SetValue(null, s.Value is Array ? ((Array)s.Value).Clone() : s.Value);
    }

    public static GameObject Obj(string name, params Type[] types)
    {
        var go = new GameObject(name);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }
    public static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }
    public static GameObject At(this GameObject go, float x, float y, float z = 0f) { go.transform.position = new Vector3(x, y, z); return go; }
    public static GameObject Sized(this GameObject go, float x, float y, float z = 1f) { go.transform.localScale = new Vector3(x, y, z); return go; }
    public static GameObject Prefab(string name, params Type[] types) { return Host.Prefab(Obj(name, types)); }
    public static GameObject Art(string name) { return Prefab(name, typeof(MeshRenderer)); }

    public static Camera MainCamera(float size = 5f)
    {
        GameObject go = Obj("Main Camera", typeof(Camera)).At(0, 0, -10);
        go.tag = "MainCamera";
        go.camera.orthographicSize = size;
        return go.camera;
    }

    public static AudioClip[] Clips(string name, int count, float length = 0.5f)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Host.Clip(name + i, length);
        return clips;
    }

    // "Master" with container and Masterfunctions, as the profile screen leaves it.
    public static container Master(string masterString = "", int world = 0, int entrance = 0, string profile = "Blue")
    {
        GameObject go = Obj("Master", typeof(container), typeof(Masterfunctions));
        var f = go.GetComponent<Masterfunctions>();
        // 32 clips named help0 to help31.
        f.helpAudio = Clips("help", 32);
        f.levelScenes = new[] { "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10" };
        f.miniBGFabs = new[] { Art("bg1"), Art("bg2"), Art("bg3") };
        f.barFabs = new[] { Art("bar1"), Art("bar2"), Art("bar3") };
        var c = go.GetComponent<container>();
        c.masterString = masterString; c.profile = profile;
        // The step lets the new components run once with masterString and profile already in
        // place. currentLevel and entranceNumber are set only after it.
        Host.Step();
        c.currentLevel = world; c.entranceNumber = entrance;
        return c;
    }

    // "FTBObj": the fade to black, with its loading picture.
    public static Fadetoblack Fader()
    {
        GameObject go = Obj("FTBObj", typeof(MeshRenderer), typeof(Fadetoblack));
        var f = go.GetComponent<Fadetoblack>();
        f.speed = 2f;
        f.loadFab = Art("loading");
        return f;
    }

    // A Qualedex that cheers and sighs with QualedexAni's clips.
    public static GameObject Qualedex(string name = "QualedexAni")
    {
        GameObject go = Obj(name, typeof(Animation), typeof(AudioSource), typeof(QualedexAni));
        var ani = go.GetComponent<QualedexAni>();
        Host.AddClip(go.animation, "Idle", 1f, true);
        // Adds a clip for each name in QualedexAni's vHappy, happy and sad lists, beside a looping
        // Idle, so any clip the script picks exists.
        foreach (string clip in ani.vHappy) Host.AddClip(go.animation, clip, 0.5f);
        foreach (string clip in ani.happy) Host.AddClip(go.animation, clip, 0.5f);
        foreach (string clip in ani.sad) Host.AddClip(go.animation, clip, 0.5f);
        return go;
    }

    // The star board a minigame drops at its end.
    public static GameObject StarBoard()
    {
        GameObject star = Prefab("star", typeof(AudioSource), typeof(ExplodeStar));
        GameObject board = Prefab("stars", typeof(AudioSource), typeof(Stars));
        var s = board.GetComponent<Stars>();
        s.starFab = star;
        s.gEyes = Obj("eyes");
        // All three star positions and all three eye positions are left at the origin.
        s.starPositions = new Vector3[3];
        s.eyePositions = new Vector3[3];
        s.starExplosions = Clips("explosion", 3);
        s.crashSound = Host.Clip("crash", 0.2f);
        s.delayTime = 0.2f;
        return board;
    }

    // What a minigame scene holds beside its master script: camera, Master, FTBObj, helpAudio, Home, Stopwatch.
    public static container Minigame(string masterString, int world = 0, int entrance = 0)
    {
        MainCamera();
        container c = Master(masterString, world, entrance);
        Fader();
        Obj("helpAudio", typeof(AudioSource));
        GameObject home = Obj("Home", typeof(Menumaster));
        // One tutorial page; PlatformTests' HomeMenu replaces this with four.
        home.GetComponent<Menumaster>().tutorialFabArr = new[] { Art("tutorial") };
        GameObject watch = Obj("Stopwatch", typeof(Stopwatch));
        watch.GetComponent<Stopwatch>().radialObject = Obj("radial", typeof(MeshRenderer));
        watch.GetComponent<Stopwatch>().dialObject = Obj("dial");
        return c;
    }

    // Clicks where a world point shows on screen.
    public static void ClickAt(Vector3 world) { Host.Click(Host.ScreenOf(world)); }
    public static void ClickOn(GameObject go) { ClickAt(go.transform.position); }

    // Steps frames until the condition holds; false when it never does.
    public static bool RunUntil(Func<bool> done, float seconds = 30f)
    {
        // Checks once per step, adding 1/60 of a second each time, so 3 seconds allows about 180
        // steps. The last check after the loop counts a condition met on the final step.
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (done()) return true;
            Host.Step();
        }
        return done();
    }

    public static T Field<T>(object o, string name)
    {
        // Reads an instance field by name, private ones included. If the name is missing, GetField
        // returns null and the call throws.
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    }
}
