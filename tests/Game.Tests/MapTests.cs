/*
 * Builds the world map scene from a saved profile. It checks zooming into worlds, entering games
 * and the store, stars, locks and blackouts, voice lines, the diploma, the overlay map with its
 * screenshot key, and purchase locks. Map writes the profile "Blue" into PlayerPrefs and loads it
 * into Master. It then wires a Mapcontrol with ten worlds of two entrances each, plus voice
 * manager, clouds and diplomas, and steps once so the map reads that state. Settle waits for the
 * fade-in before any click. Shop adds locks over worlds 1, 4 and 7 and the purchase manager, and
 * must follow Map.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    public MapTests() { SceneKit.Reset(); }

    /// <summary>
    /// Unlike HelpTests.Child, this parents an object that already exists and places it at the
    /// given local point.
    /// </summary>
    static GameObject Child(GameObject parent, GameObject child, float x, float y, float z)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }
    static GameObject Box(string name) { return SceneKit.Obj(name, typeof(MeshRenderer), typeof(BoxCollider)); }
    static float Alpha(GameObject g) { return g.renderer.material.color.a; }
    /// <summary>
    /// Worlds 0 to 4 form the top row at y = 2.5 and worlds 5 to 9 the bottom row at y = -1.5, with
    /// x starting at -5.6 in steps of 2.8. For example, world 7 is at (0, -1.5).
    /// </summary>
    static Vector3 WorldAt(int i) { return new Vector3(-5.6f + 2.8f * (i % 5), i < 5 ? 2.5f : -1.5f, 0f); }

    // The "Map" scene, Master loaded from the saved profile "Blue" (stars "a%b&c%d..": two entrances a world)
    static Mapcontrol Map(int levelReached, string stars, bool lightStar = false)
    {
        SceneKit.MainCamera();
        PlayerPrefs.SetInt("profileBlue", 1);
        // Pads the stars to ten worlds. "3%2" has no '&', so nine "&0%0" are added; "3%2&1%3&2%0"
        // has two, so seven are added.
        PlayerPrefs.SetString("Bluestars", stars + string.Concat(Enumerable.Repeat("&0%0", 9 - stars.Count(c => c == '&'))));
        PlayerPrefs.SetString("BluecCompleted", "1000000000");
        PlayerPrefs.SetInt("Bluelevel", levelReached);
        SceneKit.Master().loadGame();
        container.lightStar = lightStar;
        SceneKit.Fader().inOnly = true;
        var m = SceneKit.Obj("MapMaster", typeof(AudioSource), typeof(Mapcontrol)).GetComponent<Mapcontrol>();
        // targetScale is the zoomed world's scale that the first map test asserts.
        m.aniSpeed = 1f; m.targetScale = new Vector3(6f, 6f, 1f);
        m.smallEntranceFabs = Enumerable.Range(0, 18).Select(k => Host.Prefab(Box("entrance" + k).Sized(0.4f, 0.4f))).ToArray();
        foreach (GameObject e in m.smallEntranceFabs) SceneKit.Add<EntranceFromMap>(e);
        m.smallStarsFabs = Enumerable.Range(0, 5).Select(k => SceneKit.Art("stars" + k)).ToArray();
        m.lockedEntranceFab = SceneKit.Art("locked"); m.diplomaFab = SceneKit.Art("diploma"); m.blackOutFab = SceneKit.Art("blackout");
        m.clickFlashFab = SceneKit.Art("flash"); m.loadFab = SceneKit.Art("loading");
        // The play-previous message sits at z = -5, in front of the map, and has a Close child
        // with ErrorAutomaticClose.
        GameObject error = Box("playPrevious").At(0, 0, -5);
        Child(error, Box("Close"), 3f, 3f, -1f).AddComponent(typeof(ErrorAutomaticClose));
        m.PlayPreviousError = Host.Prefab(error);
        m.enterObject = Box("enter").At(2.5f, -3.5f, -3f);
        Box("DressUpGameBtn").At(5.5f, -3.5f, -1f);
        m.exitObject = Box("exit").At(-2.5f, -3.5f, -3f);
        m.audioTweenOut = m.audioTweenIn = m.audioEnter = SceneKit.Obj("mapSounds", typeof(AudioSource));
        m.maps = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject w = m.maps[i] = Box("World" + i).At(WorldAt(i).x, WorldAt(i).y).Sized(1.8f, 1.8f);
            var sub = SceneKit.Add<SubmapContainer>(w);
            for (int e = 0; e < 2; e++)
            {
                // Entrance e sits at x = -0.25 or 0.25 with tag "0" or "1". gameType "Game" + i +
                // e and gameString "i,e" come back on entering, for example "Game01" and "0,1".
                var rules = Child(w, SceneKit.Obj("point", typeof(EntranceFromMap)), e == 0 ? -0.25f : 0.25f, 0f, -0.1f).GetComponent<EntranceFromMap>();
                rules.tag = e.ToString();
                rules.gameType = "Game" + i + e; rules.gameString = i + "," + e; rules.tc = 60f; rules.ac = 2; rules.tens = true;
            }
            sub.diplomaPosition = Child(w, SceneKit.Obj("diplomaPosition"), 0f, 0.3f, -0.1f).transform;
            sub.entrances = new[] { Child(w, SceneKit.Obj("path", typeof(MeshRenderer)), 0f, -0.3f, -0.1f) };
            // The path starts inactive and shows only while its world is zoomed in.
            sub.entrances[0].tag = "mini"; sub.entrances[0].active = false;
        }
        m.skyStars = Enumerable.Range(0, 9).Select(k => SceneKit.Obj("skyStar" + k, typeof(MeshRenderer)).At(-4f + k, 4.5f, 1f)).ToArray();
        var voice = SceneKit.Obj("VoiceManager", typeof(AudioSource), typeof(MapVoiceManager)).GetComponent<MapVoiceManager>();
        // Every AudioClip field of MapVoiceManager gets a clip named after the field, so the names
        // heard are the field names.
        foreach (var f in typeof(MapVoiceManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(voice, Host.Clip(f.Name, 1f));
        voice.LevelsOpen = SceneKit.Clips("LevelsOpen", 9, 1f);
        SceneKit.Obj("Clouds", typeof(Cloudmovement)).At(0f, 0f, 2f).Sized(8f, 3f).GetComponent<Cloudmovement>().cloudFab = new[] { SceneKit.Art("cloud") };
        var diplomas = SceneKit.Obj("CharacterDiplomas", typeof(CharacterDiplomas)).At(0, 0, -5).GetComponent<CharacterDiplomas>();
        diplomas.GreenDiploma = Diploma("green");
        Host.Step();
        return m;
    }

    static GameObject Diploma(string name)
    {
        var d = SceneKit.Obj(name, typeof(AudioSource), typeof(Animation), typeof(DiplomaManager)).GetComponent<DiplomaManager>();
        d.CloseButton = Child(d.gameObject, Box("CloseButton"), 3f, 3f, -1f);
        d.DiplomaSound = Host.Clip(name + "Sound", 1f);
        Host.AddClip(d.animation, "DiplomaTweenOut", 1f);
        return Host.Prefab(d.gameObject);
    }

    /// <summary>
    /// FTBObj is the fade object; clicks are ignored until its renderer is off.
    /// </summary>
    static void Settle() { Assert.True(SceneKit.RunUntil(() => !GameObject.Find("FTBObj").renderer.enabled)); }
    /// <summary>
    /// Single throws unless exactly one entrance of the world has that number.
    /// </summary>
    static GameObject Entrance(GameObject world, int n) { return world.GetComponentsInChildren<EntranceFromMap>().Single(e => e.entranceNumber == n).gameObject; }

    [Fact]
    public void AWorldZoomsInAndOutAndAnEntranceEntersItsGame()
    {
        Mapcontrol m = Map(1, "3%2");
        GameObject world = m.maps[0], path = world.GetComponent<SubmapContainer>().entrances[0];
        Settle();

        SceneKit.ClickOn(world);
        // A click starts "tweenout"; at "waiting" the world sits at (0, 0, -2.3) at the 6 by 6
        // target scale, with path and enter button shown.
        Assert.Equal("tweenout", m.state);
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        Assert.True(world.transform.position == new Vector3(0, 0, -2.3f) && world.transform.localScale == new Vector3(6, 6, 1));
        Assert.True(path.active && m.enterObject.renderer.enabled);
        Assert.InRange(Alpha(path), 0.95f, 1f);

        // A click in the top-left corner, away from the zoomed world, sends it back to its place
        // and hides the path.
        SceneKit.ClickAt(new Vector3(-6f, 4.5f, 0f));
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        Assert.True(world.transform.position == WorldAt(0));
        Assert.False(path.active || m.enterObject.renderer.enabled);

        SceneKit.ClickOn(world);
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        SceneKit.ClickOn(Entrance(world, 1));
        container master = GameObject.Find("Master").GetComponent<container>();
        Assert.Equal("0,1", master.masterString);
        // The entrance's tc, ac and tens are copied into container's static criteria.
        Assert.True(container.fromMap && container.tens && container.timeCriteria == 60f && container.abilityCriteria == 2 && master.entranceNumber == 1);
        Assert.Equal("entering", m.state);
        Material fade = GameObject.Find("FTBObj").renderer.material;
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal("Game01", container.levelTransition);
        // The fade is fully opaque and the loading art is up by the time Unloader loads, with the
        // game name carried in levelTransition.
        Assert.Equal(1f, fade.color.a);
        Assert.NotNull(GameObject.Find("loading(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheDressUpButtonEntersTheStore()
    {
        Mapcontrol m = Map(3, "3%3&3%3&3%3");
        // Building a LoadTransition in Unloader lets the load go on to DressUp, so both levels are
        // recorded in order.
        Host.SceneBuilder = level => { if (level == "Unloader") SceneKit.Obj("Unloader", typeof(LoadTransition)); };
        Settle();
        SceneKit.ClickOn(GameObject.Find("DressUpGameBtn"));
        Assert.True(m.state == "entering" && GameObject.Find("flash(Clone)") != null);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("DressUp")));
        Assert.Equal(new[] { "Unloader", "DressUp" }, Host.Levels);
    }

    [Fact]
    public void ASavedProfileShowsStarsAndBlackoutsAndLightsANewStar()
    {
        Mapcontrol m = Map(2, "3%2&1%3&2%0", lightStar: true);
        // Lists a world's star children by name in child order, one per entrance.
        string[] Stars(int i) { return m.maps[i].transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("stars")).ToArray(); }
        Assert.Equal(new[] { "stars3(Clone)", "stars2(Clone)" }, Stars(0));
        Assert.Equal(new[] { "stars1(Clone)", "stars3(Clone)" }, Stars(1));
        Assert.Equal(new[] { "stars2(Clone)", "stars4(Clone)" }, Stars(2));
        for (int i = 0; i < 10; i++)
        {
            // With levelReached 2, worlds 0 to 2 are open; worlds 3 to 9 are blacked out, have
            // their collider off and show two locked marks.
            Assert.Equal(i > 2, m.maps[i].GetComponent<SubmapContainer>().blackOutObject != null && !m.maps[i].collider.enabled);
            Assert.Equal(i > 2 ? 2 : 0, m.maps[i].transform.Cast<Transform>().Count(t => t.name == "locked(Clone)"));
            Assert.Equal(i == 0, m.maps[i].transform.Find("diploma(Clone)") != null);
        }
        // With lightStar set, every sky star but the first starts dim at 0.1 and the state is
        // "lightstar".
        Assert.All(m.skyStars.Skip(1), s => Assert.Equal(0.1f, Alpha(s)));
        Assert.Equal("lightstar", m.state);
        Transform clouds = GameObject.Find("Clouds").transform;
        // Records each cloud's starting x to check later that it has drifted left.
        var drift = clouds.Cast<Transform>().ToDictionary(c => c, c => c.localPosition.x);

        Settle();
        Host.Run(1f);
        // One second after the fade the first sky star is partway lit; it reaches full alpha when
        // the map returns to "waiting".
        Assert.InRange(Alpha(m.skyStars[0]), 0.2f, 0.9f);
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        Assert.Equal(1f, Alpha(m.skyStars[0]), 2);
        Assert.Contains("LevelsOpen1", Host.Played);
        Assert.Equal(3, clouds.Cast<Transform>().Count());
        Assert.All(drift, c => Assert.True(c.Key.localPosition.x < c.Value));
    }

    static string[] Heard(int count)
    {
        var voice = GameObject.Find("VoiceManager").audio;
        var heard = new System.Collections.Generic.List<string>();
        // A clip name is added when it starts and differs from the last one heard. A clip played
        // twice in a row would count once, so the expected lists have no repeats next to each
        // other. Waiting stops at count with the voice quiet, or after 10 s.
        SceneKit.RunUntil(() => { if (voice.isPlaying && heard.LastOrDefault() != voice.clip.name) heard.Add(voice.clip.name); return heard.Count == count && !voice.isPlaying; }, 10f);
        return heard.ToArray();
    }

    [Fact]
    public void TheVoicesForANewlyOpenedLevelPlayInTurn()
    {
        Map(4, "3%3&3%3&3%3&3%3", lightStar: true);
        // With four worlds full and lightStar set, the two voices each come before the same
        // LevelsOpen3 line.
        Assert.Equal(new[] { "TreStjernetal", "LevelsOpen3", "KlarTilAtHjaelpe", "LevelsOpen3" }, Heard(4));
    }

    [Fact]
    public void AFirstVisitIsGreeted()
    {
        Mapcontrol m = Map(0, "0%0");
        Settle();
        SceneKit.ClickOn(m.maps[0]);
        // A new profile (levelReached 0) hears four lines after the first world is clicked.
        Assert.Equal(new[] { "Hej", "KlarTilAtHjaelpe", "StartLVLNull", "TrykQualedexForStart" }, Heard(4));
    }

    [Fact]
    public void TheDiplomaAtLevelFourLocksTheMapUntilClosed()
    {
        Mapcontrol m = Map(4, "3%3&3%3&3%3&3%3", lightStar: true);
        GameObject diploma = GameObject.Find("green(Clone)");
        Settle();
        // The diploma plays its sound and holds the menu open, so map clicks leave activeMap null.
        Assert.True(container.menuOpen && Host.Played.Contains("greenSound"));
        SceneKit.ClickOn(m.maps[0]);
        Assert.Null(m.activeMap);

        SceneKit.ClickOn(diploma.GetComponent<DiplomaManager>().CloseButton);
        Assert.True(diploma.animation.IsPlaying("DiplomaTweenOut") && !container.menuOpen);
        // The tween-out is 1 s long; 2.1 s leaves time for the diploma to be destroyed.
        Host.Run(2.1f);
        Assert.True(Host.Destroyed(diploma));
        SceneKit.ClickOn(m.maps[0]);
        Assert.Equal(m.maps[0], m.activeMap);
    }

    [Fact]
    public void AnEntranceNotPlayedYetShowsAMessageThatCloses()
    {
        // The first world's second entry is 0, so clicking entrance 1 shows the message and the
        // map stays "waiting".
        Mapcontrol m = Map(0, "3%0");
        Settle();
        SceneKit.ClickOn(m.maps[0]);
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        SceneKit.ClickOn(Entrance(m.maps[0], 1));
        GameObject error = GameObject.Find("playPrevious(Clone)");
        Assert.Equal("waiting", m.state);
        SceneKit.ClickOn(error.transform.Find("Close").gameObject);
        Assert.True(Host.Destroyed(error));
    }

    [Fact]
    public void TheOverlaySlidesDownWithThePlayerAndBackUpAndKWritesAPng()
    {
        SceneKit.MainCamera();
        Fadetoblack ftb = SceneKit.Fader();
        // The markers bound the mapped area from -20 to 20 in x and -2 to 2 in y.
        SceneKit.Obj("MapLowerLeftMarker", typeof(MeshRenderer)).At(-20f, -2f);
        SceneKit.Obj("MapUpperRightMarker", typeof(MeshRenderer)).At(20f, 2f);
        SceneKit.Obj("Qualedex").At(-10f, 0f).tag = "qualedex";
        GameObject icon = Box("HelpMapCornerIcon").At(-6f, 4.3f, -5f);
        GameObject map = SceneKit.Obj("Map", typeof(MeshRenderer)).At(0f, 0f, -4f);
        map.renderer.material.mainTexture = new Texture2D(964, 359, TextureFormat.RGB24, false);
        var b = SceneKit.Obj("MapButton", typeof(AudioSource), typeof(MapButton)).GetComponent<MapButton>();
        b.MapObject = map; b.DummyMap = Child(map, SceneKit.Obj("DummyMap"), 0f, 0f, 0f);
        b.QualedexMapIcon = Child(map, SceneKit.Obj("QualedexMapIcon", typeof(MeshRenderer)), 0f, 0f, -0.1f);
        b.ClickSound = Host.Clip("click", 0.2f); b.SlideSound = Host.Clip("slide", 0.2f);
        SceneKit.Obj("MapCamera", typeof(Camera), typeof(RenderMap));
        Host.Run(1f);
        Assert.False(map.renderer.enabled || ftb.renderer.enabled);

        SceneKit.ClickOn(icon);
        // Clicking the corner icon opens the menu and shows the map; the fader is dimmed to 0.7
        // with its component off.
        Assert.True(container.menuOpen && map.renderer.enabled && !ftb.enabled);
        Assert.True(SceneKit.RunUntil(() => b.QualedexMapIcon.renderer.enabled));
        Assert.True(map.transform.position == new Vector3(0f, 0f, -4f));
        Assert.Equal(0.7f, Alpha(ftb.gameObject), 3);
        Transform dummy = b.DummyMap.transform;
        // The player at x = -10 is a quarter of the 40-unit span left of centre, so the icon sits
        // a quarter of the dummy's width (localScale.x * 10) left of its x. His y of 0 is the
        // middle of the span, so the icon's y is the dummy's y plus 0.05.
        Assert.Equal(dummy.position.x - dummy.localScale.x * 10f / 4f, b.QualedexMapIcon.transform.position.x, 3);
        Assert.Equal(dummy.position.y + 0.05f, b.QualedexMapIcon.transform.position.y, 3);

        // Any click closes the overlay: the icon hides at once, the map slides up past y = 5 and
        // the menu closes.
        SceneKit.ClickAt(Vector3.zero);
        Assert.False(b.QualedexMapIcon.renderer.enabled);
        Assert.True(SceneKit.RunUntil(() => !map.renderer.enabled));
        Assert.True(map.transform.position.y > 5f && ftb.enabled && !container.menuOpen);

        // K writes a single PNG into this folder; the read below expects exactly one file there.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "screenshots"));
        Host.KeyDown("k");
        Host.Step();
        byte[] png = File.ReadAllBytes(Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots")).Single());
        Assert.Equal(new byte[] { 0, 0, 16, 0, 0, 0, 1, 153 }, png.Skip(16).Take(8).ToArray());
    }

    [Fact]
    public void KWritesThePngWhenTheScreenshotsFolderIsNotThereYet()
    {
        // The markers have no renderer here and no overlay is built; only the camera with
        // RenderMap is needed for K.
        SceneKit.Obj("MapLowerLeftMarker").At(-20f, -2f);
        SceneKit.Obj("MapUpperRightMarker").At(20f, 2f);
        SceneKit.Obj("MapCamera", typeof(Camera), typeof(RenderMap));
        Host.Step();
        Host.KeyDown("k");
        Host.Step();
        Host.KeyUp("k");
        Host.Step();
        Assert.Single(Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots"), "screen_4096x409_*.png"));
    }

    static QualedexIAPManager Shop()
    {
        var shop = SceneKit.Obj("IAPManager", typeof(AudioSource), typeof(QualedexIAPManager)).GetComponent<QualedexIAPManager>();
        // Locks cover worlds 1, 4 and 7 at z = -1, in front of the world boxes, 2 by 2 in size.
        GameObject[] locks = new[] { 1, 4, 7 }.Select(w => Box("Lock" + w).At(WorldAt(w).x, WorldAt(w).y, -1f).Sized(2f, 2f)).ToArray();
        foreach (GameObject l in locks) SceneKit.Add<ChainCreator>(l);
        // Only the first lock gets a padlock; its texture scale x is read as 0.1.
        Child(locks[0], SceneKit.Obj("padlock", typeof(MeshRenderer), typeof(PadlockSpriteManager)), 0f, 0f, -0.1f);
        shop.LockOne = locks[0]; shop.LockTwo = locks[1]; shop.LockThree = locks[2];
        shop.IAPMessageText = SceneKit.Obj("IAPMessageText", typeof(SysFontText));
        shop.AcceptSound = Host.Clip("accept", 0.2f); shop.LockOpen = Host.Clip("lockOpen", 0.2f);
        SceneKit.Obj("AndroidIAP", typeof(AndroidIAP));
        Host.Step();
        return shop;
    }

    [Fact]
    public void AnUnpaidLockStaysAndARecordedPurchaseOpensWorldTwo()
    {
        Mapcontrol m = Map(1, "3%3");
        QualedexIAPManager shop = Shop();
        GameObject lockOne = shop.LockOne, lockTwo = shop.LockTwo;
        Assert.Equal(0.1f, lockOne.transform.Find("padlock").renderer.material.mainTextureScale.x, 3);
        Settle();

        // The second lock gives no accept sound while the first is unpaid; the first plays it.
        SceneKit.ClickOn(lockTwo);
        Assert.DoesNotContain("accept", Host.Played);
        SceneKit.ClickOn(lockOne);
        Assert.Contains("accept", Host.Played);
        Host.Click(new Vector3(110f, 768f - 60f));
        Host.Run(6f);
        // Without a recorded purchase, after 6 s the lock stays, no world opens and nothing is
        // saved.
        Assert.True(!Host.Destroyed(lockOne) && m.activeMap == null && m.levelsOpen == 0 && PlayerPrefs.GetInt("IAP:LevelsUnlocked") == 0);
        // The shop's button list holds the world-one entry marked False before the purchase and
        // True after it.
        Assert.True(Host.Buttons.ContainsKey("QualedexApp1IAPWorldOne - False"));

        // Recording item 0 removes the first lock within 5.1 s, plays lockOpen, opens 3 levels and
        // saves that count.
        AndroidPurchases.RecordPurchaseForTest(AndroidPurchases.PurchasableItems[0]);
        Host.Run(5.1f);
        Assert.True(Host.Destroyed(lockOne) && !Host.Destroyed(lockTwo));
        Assert.True(Host.Played.Contains("lockOpen") && m.levelsOpen == 3 && PlayerPrefs.GetInt("IAP:LevelsUnlocked") == 3);
        Assert.True(Host.Buttons.ContainsKey("QualedexApp1IAPWorldOne - True"));
        // Once the first lock is gone, the second lock gives the accept sound, and world 1 can be
        // zoomed into.
        SceneKit.ClickOn(lockTwo);
        Assert.Equal(2, Host.Played.Count(p => p == "accept"));
        SceneKit.ClickOn(m.maps[1]);
        Assert.Equal(m.maps[1], m.activeMap);

        // After a reset, the saved IAP:LevelsUnlocked value alone removes the first lock when the
        // shop starts.
        SceneKit.Reset();
        PlayerPrefs.SetInt("IAP:LevelsUnlocked", 3);
        m = Map(1, "3%3");
        shop = Shop();
        Assert.True(Host.Destroyed(shop.LockOne) && !Host.Destroyed(shop.LockTwo) && m.levelsOpen == 3);
    }
}
