/*
 * Sets up the profile screen in code and drives it with no player. Build creates the camera,
 * Master, the FTBObj fader, three tagged sphere buttons with their child parts and a confirmation
 * object. It wires them into a Profileselection and registers a builder for "Unloader". Main calls
 * Host.Run(2), then clicks the named sphere at its screen point. It steps until "Map" is among the
 * levels asked for or 600 steps pass, then prints the levels and Master's progress.
 */
using System;
using UnityEngine;

// The start: builds the "Profiles" scene as the scene holds it, steps frames and clicks the profile
// sphere named on the command line (Blue, Green or Red), then builds "Unloader" when the game asks for it.
public static class ProfilesScene
{
    public static readonly string[] Colours = { "Blue", "Green", "Red" };

    /// <summary>
    /// Adds each listed component to the same GameObject in the order given, so Master gets both
    /// container and Masterfunctions, as Masterfunctions' GetComponent&lt;container&gt; calls need.
    /// </summary>
    static GameObject Obj(string name, params Type[] types)
    {
        var go = new GameObject(name);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Parents first, so the position and uniform scale are local: scale 0.25 gives (0.25, 0.25,
    /// 0.25) relative to the 2-wide sphere.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 local, float scale, params Type[] types)
    {
        GameObject go = Obj(name, types);
        go.transform.parent = parent.transform;
        go.transform.localPosition = local;
        go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    public static Profileselection Build()
    {
        GameObject cam = Obj("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Obj("Master", typeof(container), typeof(Masterfunctions));
        GameObject ftb = Obj("FTBObj", typeof(MeshRenderer), typeof(Fadetoblack));
        ftb.GetComponent<Fadetoblack>().speed = 2;
        ftb.GetComponent<Fadetoblack>().loadFab = Host.Prefab(Obj("Loading", typeof(MeshRenderer)));
        for (int i = 0; i < Colours.Length; i++)
        {
            GameObject sphere = Obj(Colours[i], typeof(BoxCollider), typeof(ProfileButton));
            sphere.tag = "enter";
            // With i = 0, 1, 2 the spheres sit at x = -4, 0 and 4, each 2 units wide, so they do
            // not overlap.
            sphere.transform.position = new Vector3(-4 + 4 * i, 0, 0);
            sphere.transform.localScale = new Vector3(2, 2, 2);
            var button = sphere.GetComponent<ProfileButton>();
            button.profile = Colours[i];
            button.topObject = Child(sphere, "Top", Vector3.zero, 1, typeof(MeshRenderer));
            button.middleObject = Child(sphere, "Middle", Vector3.zero, 1, typeof(MeshRenderer));
            button.bottomObject = Child(sphere, "Bottom", Vector3.zero, 1, typeof(MeshRenderer));
            button.deleteButton = Child(sphere, "Delete", new Vector3(0.4f, -0.4f, -0.5f), 0.25f, typeof(MeshRenderer), typeof(BoxCollider));
            button.deleteButton.tag = "delete";
        }
        GameObject confirmation = Obj("Confirmation", typeof(MeshRenderer));
        Child(confirmation, "yes", new Vector3(-1, 0, -0.5f), 1, typeof(BoxCollider)).tag = "yes";
        Child(confirmation, "no", new Vector3(1, 0, -0.5f), 1, typeof(BoxCollider)).tag = "no";
        Host.Prefab(confirmation);
        GameObject selection = Obj("Profileselection", typeof(AudioSource), typeof(Profileselection));
        var s = selection.GetComponent<Profileselection>();
        s.suspendTime = 1;
        s.ftbObj = ftb;
        s.clickFlashObjectFab = Host.Prefab(Obj("ClickFlash", typeof(MeshRenderer)));
        s.confirmationFab = confirmation;
        // Only a request for "Unloader" builds anything; any other level asked for, "Map"
        // included, adds no objects.
        Host.SceneBuilder = level => { if (level == "Unloader") Obj("LoadTransition", typeof(LoadTransition)); };
        return s;
    }

    public static void Main(string[] args)
    {
        // With no argument, colour stays null, Array.IndexOf gives -1, and Main prints the hint
        // instead of clicking.
        string colour = args.Length > 0 ? args[0] : null;
        Build();
        Host.Run(2);
        if (Array.IndexOf(Colours, colour) < 0)
        {
            Console.WriteLine("No profile clicked: name one of Blue, Green, Red.");
            return;
        }
        Host.Click(Host.ScreenOf(GameObject.Find(colour)));
        // Stops as soon as "Map" is among the requested levels, or after 600 steps if it never is.
        for (int i = 0; i < 600 && !Host.Levels.Contains("Map"); i++) Host.Step();
        Console.WriteLine("Levels asked for: " + string.Join(", ", Host.Levels));
        // Found by name again after the loads, which works because container's Awake keeps the
        // first Master and renames any duplicate so Find skips it.
        container master = GameObject.Find("Master").GetComponent<container>();
        string[] worlds = new string[master.stars.Length];
        // Each world's stars become one space-separated group, e.g. {1,3,0} gives "1 3 0"; the
        // groups are then joined with " | ".
        for (int i = 0; i < worlds.Length; i++) worlds[i] = string.Join(" ", master.stars[i]);
        Console.WriteLine("Profile: " + master.profile + ", levelReached " + container.levelReached + ", stars " + string.Join(" | ", worlds));
    }
}
