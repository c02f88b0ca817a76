/*
 * Drives a platform level and its corner menu through Host, and checks the player's state, the
 * camera, the door's sign, the saved PlayerPrefs and the container statics. LevelScene and
 * HomeMenu build the scene with the object names the game code searches for. Each test then feeds
 * mouse input through Host and steps frames. The helpers Player, Master, OpenMenu and Press find
 * objects again with GameObject.Find. Some tests call LevelScene a second time without a reset, so
 * the statics and saved settings of the first scene carry into the rebuilt one.
 */
using System;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test and earlier
    /// tests leave no host or static state behind.
    /// </summary>
    public PlatformTests() { SceneKit.Reset(); }

    // Hears what the player tells the help and sprite scripts on him.
    public class Heard : MonoBehaviour
    {
        /// <summary>
        /// Each field holds the last value its message carried. The methods are matched by name, so
        /// keep RecieveState spelled exactly as it is.
        /// </summary>
        public Vector3 jumped; public bool landed, right; public int state;
        void Jumped(Vector3 v) { jumped = v; }
        void Landed() { landed = true; }
        void LookingRight(bool r) { right = r; }
        void RecieveState(int s) { state = s; }
    }

    static GameObject Button(GameObject page, string type, float x, float y)
    {
        // The object is named after its type, which is how Press finds it later. A z of -0.1 moves
        // it slightly toward the camera at z -10.
        GameObject b = SceneKit.Obj(type, typeof(MeshRenderer), typeof(BoxCollider), typeof(Menuitem)).At(x, y, -0.1f).Sized(0.8f, 0.8f);
        b.GetComponent<Menuitem>().type = type;
        b.transform.parent = page.transform;
        return b;
    }

    /// <summary>
    /// Frames sit side by side in one strip 64 pixels high: Sheet(20) is 1280 by 64.
    /// </summary>
    static Texture2D Sheet(int frames) { return new Texture2D(frames * 64, 64, TextureFormat.ARGB32, false); }
    /// <summary>
    /// Each slide is its own one-frame texture, so Assert.Same can tell which slide is on show.
    /// </summary>
    static Texture2D[] Sheets(int count) { var t = new Texture2D[count]; for (int i = 0; i < count; i++) t[i] = Sheet(1); return t; }

    static GameObject Page(string name, string tag, Type type) { GameObject page = SceneKit.Prefab(name, type); page.tag = tag; return page; }
    static GameObject Picture(GameObject page) { GameObject pic = SceneKit.Obj("picture", typeof(MeshRenderer)); pic.transform.parent = page.transform; return pic; }

    // "Home", the corner button, with its menu pages: main (sound, info, tutorial, back, toMap, toLevel, quit),
    // info pages and tutorial slides.
    public static Menumaster HomeMenu(GameObject home)
    {
        // Only missing components are added. This lets the method work both on LevelScene's Home
        // and on SceneKit.Minigame's Home, which start with just Menumaster, without adding a
        // second component of any type.
        foreach (Type t in new[] { typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(Menuitem) })
            if (home.GetComponent(t) == null) home.AddComponent(t);
        home.GetComponent<Menuitem>().type = "Menu";
        var menu = home.GetComponent<Menumaster>();
        menu.menuToggleSound = Host.Clip("toggle", 0.2f);
        menu.changePageSound = Host.Clip("page", 0.2f);
        menu.buttonClickSound = Host.Clip("button", 0.2f);
        menu.clickFabCircle = SceneKit.Art("clickCircle");
        menu.clickFabSquare = SceneKit.Art("clickSquare");
        GameObject main = Page("mainPage", "mMain", typeof(Menupages));
        // The two buttons share the name "sound": index 0 becomes the sound-on object and index 1
        // the sound-off object. GameObject.Find returns only active objects, so Press("sound")
        // reaches whichever of the two is shown.
        string[] types = { "sound", "sound", "info", "tutorial", "back", "toMap", "toLevel", "quit" };
        var b = new GameObject[types.Length];
        // Four columns, 1.6 apart, start at x -2.4. The first four buttons go at y 1 and the rest
        // at y -1, so toMap (i = 5) lands at x -0.8, y -1.
        for (int i = 0; i < types.Length; i++) b[i] = Button(main, types[i], -2.4f + (i % 4) * 1.6f, i < 4 ? 1f : -1f);
        main.GetComponent<Menupages>().soundOnObj = b[0];
        main.GetComponent<Menupages>().soundOffObj = b[1];
        menu.menuPageFab = new[] { Host.Prefab(main) };
        GameObject info = Page("infoPage", "mInfo", typeof(Infopages));
        var pages = info.GetComponent<Infopages>();
        pages.pageSlides = Sheets(3);
        pages.currentPage = Picture(info);
        pages.prevButton = Button(info, "previous", -2.4f, -1f);
        pages.nextButton = Button(info, "next", 2.4f, -1f);
        pages.backButton = Button(info, "back", 0f, -2f);
        menu.infoFab = Host.Prefab(info);
        // The menu gets four tutorial pages, one per index of tutorialFabArr, all tagged
        // mTutorial. Each page has its own previous, next and back buttons.
        menu.tutorialFabArr = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject tut = Page("tutorialPage" + i, "mTutorial", typeof(Tutorialpages));
            var tp = tut.GetComponent<Tutorialpages>();
            tp.slideObj = Picture(tut);
            tp.prevButton = Button(tut, "previous", -2.4f, -1f);
            tp.nextButton = Button(tut, "next", 2.4f, -1f);
            tp.backButton = Button(tut, "back", 0f, -2f);
            menu.tutorialFabArr[i] = Host.Prefab(tut);
        }
        // The three slide textures are distinct; the minigame test expects slide 0 to show first
        // and slide 2 after two clicks on next.
        menu.tutorialSlideFab = SceneKit.Prefab("slides", typeof(Tutorialslides));
        menu.tutorialSlideFab.GetComponent<Tutorialslides>().slideTextures = Sheets(3);
        return menu;
    }

    // A platform level as its scene holds it: Master, FTBObj, the camera following the player within its bounds,
    // "LevelObject", the player "Qualedex" on the ground, a higher platform to the right, a coin and a door
    // (to Gridcolor) to the left, the help arrow with the doors' mini icons and "Home" on the camera. Nothing has
    // started yet: step to play.
    public static Level LevelScene(int world = 0)
    {
        // Sets up Master for world 0, entrance 0 and the Blue profile. The fader sits at z -5,
        // between the camera at -10 and the scene.
        SceneKit.Master("", world, 0);
        SceneKit.Fader().gameObject.At(0, 0, -5f);
        Camera cam = SceneKit.MainCamera(3f);
        // The ground spans x -10 to 30 and its top is at y -0.5. The platform spans x 4 to 7 and
        // its top is at y 0.75 (0.5 + 0.25), so a one-unit player standing on it has its centre at
        // y 1.25, which the first test asserts.
        SceneKit.Obj("ground", typeof(BoxCollider)).At(10, -1).Sized(40, 1);
        SceneKit.Obj("platform", typeof(BoxCollider)).At(5.5f, 0.5f).Sized(3, 0.5f);
        Level level = SceneKit.Obj("LevelObject", typeof(Level)).GetComponent<Level>();
        // There is one prefab per star count: the door test expects stars0 before any stars are
        // earned and stars2 after two.
        level.starFabs = new[] { SceneKit.Art("stars0"), SceneKit.Art("stars1"), SceneKit.Art("stars2"), SceneKit.Art("stars3") };

        // The name "Qualedex" is what the Player property looks up.
        GameObject player = SceneKit.Obj("Qualedex", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource), typeof(PlayerControl), typeof(CharSprites));
        var control = player.GetComponent<PlayerControl>();
        control.currentLevelScript = level;
        control.arrowMatGreen = new Material(Shader.Find("green"));
        control.arrowMatRed = new Material(Shader.Find("red"));
        control.crouchSound = Host.Clip("crouch", 0.2f);
        control.jumpSound = Host.Clip("jump", 0.2f);
        control.landingSound = Host.Clip("landing", 0.2f);
        var sprites = player.GetComponent<CharSprites>();
        sprites.walk = Sheet(20); sprites.crouch = Sheet(3); sprites.ascend = Sheet(4); sprites.descend = Sheet(3);
        sprites.land = Sheet(3); sprites.idling = Sheet(10); sprites.climb = Sheet(12);
        // Bar is parented under the jump arrow before Host.Prefab is called on the arrow, so the
        // child is in place when Host.Prefab receives it.
        sprites.jumpArrowPrefab = SceneKit.Prefab("jumpArrow");
        GameObject bar = SceneKit.Obj("Bar", typeof(MeshRenderer));
        bar.renderer.enabled = false;
        bar.transform.parent = sprites.jumpArrowPrefab.transform;
        Host.Prefab(sprites.jumpArrowPrefab);
        var parallax = SceneKit.Add<TransitionParallax>(cam.gameObject);
        parallax.player = player.transform;
        // These values bound the camera to x -2..6 and y 0..2. After the landing, the first test
        // expects the camera at y 2 and level with the player's x.
        parallax.camPosMinX = -2; parallax.camPosMaxX = 6; parallax.camPosMinY = 0; parallax.camPosMaxY = 2;

        // The coin is a trigger, so the player passes through it instead of being stopped. The
        // coin test holds the mouse 1.2 left of the player, who starts at x 0, to walk him into
        // the coin at -1.5.
        GameObject coin = SceneKit.Obj("coin", typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(Coincollection)).At(-1.5f, 0).Sized(0.5f, 0.5f);
        coin.collider.isTrigger = true;
        coin.audio.clip = Host.Clip("coin", 0.3f);
        coin.GetComponent<Coincollection>().coinExplosion = SceneKit.Art("coinExplosion");

        // The sign starts hidden. The door test expects its renderer to be enabled after it pops
        // up, with its scale overshooting 1.05 on the way.
        GameObject sign = SceneKit.Prefab("enterSign", typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(Enterobject)).At(0, 1.5f);
        sign.renderer.enabled = false;
        sign.GetComponent<Enterobject>().upSound = Host.Clip("up", 0.2f);
        sign.GetComponent<Enterobject>().downSound = Host.Clip("down", 0.2f);
        var door = SceneKit.Obj("door", typeof(Entrance)).At(-3, 0).GetComponent<Entrance>();
        // After the sign is clicked, the door test reads these back as timeCriteria 90,
        // abilityCriteria 1, masterString "2", numberLength 2 and levelTransition Gridcolor.
        door.gameString = "2"; door.gameType = "Gridcolor"; door.tc = 90; door.ac = 1; door.nLength = 2;
        door.enterObjFab = sign;
        door.starObjectPos = new Vector3(0, 0.3f, -0.1f);
        door.currentLevel = level.gameObject;
        door.player = player;
        door.spawnBlack = true;
        // The door test expects container.blackSpawnPosition to equal this point exactly.
        door.blackSpawnPosition = SceneKit.Obj("blackSpawn").At(-6, -0.5f).transform;
        door.BlackToSpawn = SceneKit.Art("Black");
        door.entranceType = 1;

        level.player = player;
        level.entrances = new[] { door };
        level.coins = new[] { coin };
        // The door test expects the help arrow to aim at the door and show mini1. Once every door
        // has stars, it expects the arrow to be inactive and to have no mini icon.
        level.helpArrow = SceneKit.Obj("HelpArrow", typeof(HelpArrow)).At(0, 2.5f, -8f).GetComponent<HelpArrow>();
        level.helpArrow.arrowObject = SceneKit.Obj("arrow", typeof(MeshRenderer));
        level.helpArrow.arrowBlack = new Material(Shader.Find("black"));
        level.miniEntranceFabs = new[] { SceneKit.Art("mini0"), SceneKit.Art("mini1") };

        // Home is parented to the camera so it follows the camera. z -8 keeps it between the
        // camera and the level. isPlatform is set on the Menumaster that HomeMenu returns.
        GameObject home = SceneKit.Obj("Home", typeof(Menumaster)).At(0, 0, -8f);
        home.transform.parent = cam.transform;
        HomeMenu(home).isPlatform = true;
        return level;
    }

    /// <summary>
    /// These are looked up on every use rather than stored, so they reach the objects of a scene
    /// rebuilt in mid-test.
    /// </summary>
    static GameObject Player { get { return GameObject.Find("Qualedex"); } }
    static container Master { get { return GameObject.Find("Master").GetComponent<container>(); } }

    // Holds the mouse at a point beside the player (below the menu's buttons).
    static Vector3 Hold(float dx) { Vector3 at = Host.ScreenOf(Player.transform.position + new Vector3(dx, -1.7f, 0)); Host.MouseDown(at); return at; }
    /// <summary>
    /// Clicks 0.2 below and left of Home, then steps 70 frames so the menu has settled before the
    /// caller asserts or clicks again; Press waits the same way after clicking a named button.
    /// </summary>
    static void OpenMenu() { SceneKit.ClickAt(GameObject.Find("Home").transform.position - new Vector3(0.2f, 0.2f, 0)); Host.Steps(70); }
    static void Press(string button) { SceneKit.ClickOn(GameObject.Find(button)); Host.Steps(70); }

    [Fact]
    public void WalksRightThenASlingshotJumpLandsHimOnThePlatform()
    {
        LevelScene();
        // 40 steps let the scene start and the player settle on the ground before any input.
        Host.Steps(40);
        GameObject p = Player;
        var control = p.GetComponent<PlayerControl>();
        var heard = SceneKit.Add<Heard>(p);
        // Holding the mouse 2.5 to his right walks him right. After 20 steps he is expected to be
        // walking with the walk sheet, past x 1, facing right, with state 2 sent.
        Vector3 at = Hold(2.5f);
        Host.Steps(20);
        Assert.Equal(CharStates.WALKING, control.currentState);
        Assert.Same(p.GetComponent<CharSprites>().walk, p.renderer.material.mainTexture);
        Assert.True(p.transform.position.x > 1f);
        Assert.True(heard.right);
        Assert.Equal(2, heard.state);
        // Releasing the mouse returns him to IDLE within 5 steps.
        Host.MouseUp(at);
        Host.Steps(5);
        Assert.Equal(CharStates.IDLE, control.currentState);

        Vector3 on = Host.ScreenOf(p);
        Host.MouseDown(on);
        Host.Step();
        Assert.Equal(CharStates.CROUCHING, control.currentState);
        // Dragging 60 pixels left and 140 down from him and then releasing launches him up and to
        // the right, against the drag.
        Host.MoveMouse(on + new Vector3(-60, -140, 0));
        Host.Steps(2);
        Host.MouseUp(on + new Vector3(-60, -140, 0));
        Host.Step();
        Assert.Equal(CharStates.ASCENDING, control.currentState);
        Assert.True(heard.jumped.x > 0 && heard.jumped.y > 0);
        // Within 3 seconds he must land on the platform (x 4 to 7, centre y 1.25). After he turns
        // IDLE and 30 more steps pass, he must still be on it.
        Assert.True(SceneKit.RunUntil(() => heard.landed, 3));
        Assert.InRange(p.transform.position.x, 4f, 7f);
        Assert.Equal(1.25f, p.transform.position.y, 2);
        Assert.True(SceneKit.RunUntil(() => control.currentState == CharStates.IDLE, 2));
        Host.Steps(30);
        Assert.InRange(p.transform.position.x, 4f, 7f);
        Vector3 cam = Camera.main.transform.position;
        Assert.Equal(p.transform.position.x, cam.x, 1);
        Assert.Equal(2f, cam.y);
    }

    [Fact]
    public void ACollectedCoinStaysCollectedAfterSavingAndLoadingTheLevelAgain()
    {
        Level level = LevelScene();
        Host.Steps(40);
        // Holding 1.2 to his left walks him from x 0 into the coin at -1.5.
        Vector3 at = Hold(-1.2f);
        Assert.True(SceneKit.RunUntil(() => level.collectedCoins[0] == 1, 3));
        Host.MouseUp(at);
        Host.Step();
        // Unity's == reports a destroyed object as null even though the reference is still set, so
        // Assert.Null would miss the coin's removal.
        Assert.True(level.coins[0] == null);
        Assert.Contains("coin", Host.Played);

        // Leaving through the menu's toMap button is what writes the coin state under the Blue
        // profile's keys, which the rebuilt level then reads.
        OpenMenu();
        Press("toMap");
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader"), 3));
        Assert.Equal("Map", container.levelTransition);
        Assert.StartsWith("1&", PlayerPrefs.GetString("Bluecoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("BlueremainingCoins"));

        // The scene is built again without a reset, so the statics and saved settings from above
        // remain. One step lets the level apply them and remove the collected coin.
        Level again = LevelScene();
        Host.Step();
        Assert.Equal(1, again.collectedCoins[0]);
        Assert.True(again.coins[0] == null);
    }

    [Fact]
    public void TheDoorsSignPopsUpAndItsClickEntersTheGameWithItsRules()
    {
        Level level = LevelScene();
        Host.Steps(40);
        Entrance door = level.entrances[0];
        HelpArrow arrow = level.helpArrow;
        Assert.Equal((Vector2)door.transform.position, arrow.lookAtPoint);
        // The arrow's local right axis must point at lookAtPoint to within one degree.
        Assert.Equal(0f, Vector2.Angle(arrow.transform.rotation * Vector3.right, arrow.lookAtPoint - (Vector2)arrow.transform.position), 1);
        Assert.Equal("mini1(Clone)", arrow.miniEntrance.name);
        // Holding 3.5 to his left walks him to the door at x -3.
        Vector3 at = Hold(-3.5f);
        Assert.True(SceneKit.RunUntil(() => door.enterObj != null, 3));
        Host.MouseUp(at);
        GameObject sign = door.enterObj;
        float biggest = 0;
        // Records the largest x scale while waiting for the sign's timer to pass 1, so a pop that
        // overshoots 1.05 and then shrinks back still passes.
        Assert.True(SceneKit.RunUntil(() => { biggest = Math.Max(biggest, sign.transform.localScale.x); return sign.GetComponent<Enterobject>().timer > 1; }, 2));
        Assert.True(biggest > 1.05f && sign.renderer.enabled);
        Assert.Contains("up", Host.Played);
        Assert.Equal("stars0(Clone)", door.starObject.name);
        Assert.Same(sign.transform, door.starObject.transform.parent);

        SceneKit.ClickOn(sign);
        // His x here is what Master.playerPos must keep, so that the rebuilt level places him back
        // at the door.
        Vector3 standing = Player.transform.position;
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader"), 3));
        Assert.Equal("Gridcolor", container.levelTransition);
        Assert.Equal(90f, container.timeCriteria);
        Assert.Equal(1, container.abilityCriteria);
        Assert.Equal("2", Master.masterString);
        Assert.Equal(2, Master.numberLength);
        Assert.Equal(0, Master.entranceNumber);
        Assert.Equal(standing.x, Master.playerPos.x, 3);
        Assert.True(container.spawnBlack);
        Assert.Equal(new Vector3(-6, -0.5f, 0), container.blackSpawnPosition);
        Assert.Equal(1, PlayerPrefs.GetInt("profileBlue"));

        // back from the game with two stars: he stands at the door, the black one comes out, the sign shows the stars,
        // the arrow, with every door played, stays as it is
        Master.stars[0][0] = 2;
        // The scene is rebuilt without a reset, so Master's statics from the trip carry over,
        // including the two stars set just above.
        level = LevelScene();
        Host.Step();
        Assert.Equal(standing.x, Player.transform.position.x, 3);
        Assert.NotNull(GameObject.Find("Black(Clone)"));
        Assert.True(!level.helpArrow.activeArrow && level.helpArrow.miniEntrance == null);
        Host.Steps(40);
        Assert.Equal("stars2(Clone)", level.entrances[0].starObject.name);
    }

    [Fact]
    public void TheMenuPausesTheGameTurnsTheSoundOffPagesInfoAndQuitsToProfiles()
    {
        LevelScene();
        Host.Steps(40);
        var menu = GameObject.Find("Home").GetComponent<Menumaster>();
        OpenMenu();
        Assert.True(container.menuOpen);
        Assert.Equal("mainPage(Clone)", menu.currentMenuScreen.name);
        Assert.Equal(0f, menu.currentMenuScreen.transform.localPosition.y);
        // With the menu open, a press and release beside him followed by 30 steps must leave his x
        // unchanged, which shows the game is paused.
        Vector3 stood = Player.transform.position;
        Host.MouseUp(Hold(2.5f));
        Host.Steps(30);
        Assert.Equal(stood.x, Player.transform.position.x, 3);

        Press("sound");
        Assert.False(container.audioOn);
        var main = menu.currentMenuScreen.GetComponent<Menupages>();
        Assert.True(main.soundOffObj.active && !main.soundOnObj.active);

        // info opens the info page and next moves it to page index 1, which shows slide 1. back
        // then returns to the main page, where quit is found.
        Press("info");
        Press("next");
        var info = menu.currentMenuScreen.GetComponent<Infopages>();
        Assert.Equal(1, info.pageIndex);
        Assert.Same(info.pageSlides[1], info.currentPage.renderer.material.mainTexture);
        Press("back");
        Press("quit");
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader"), 3));
        Assert.Equal("Profiles", container.levelTransition);
        Assert.Equal(1, PlayerPrefs.GetInt("profileBlue"));
    }

    [Fact]
    public void AMinigamesMenuPagesItsTutorialSlides()
    {
        // Minigame gives Home a single tutorial page, and HomeMenu then replaces it with four. One
        // step lets the components start before the first click.
        SceneKit.Minigame("2");
        Menumaster menu = HomeMenu(GameObject.Find("Home"));
        Host.Step();
        OpenMenu();
        Press("tutorial");
        var tutorial = menu.currentMenuScreen.GetComponent<Tutorialpages>();
        Texture[] slides = tutorial.slideContainer.GetComponent<Tutorialslides>().slideTextures;
        Assert.Same(slides[0], tutorial.slideObj.renderer.material.mainTexture);
        // The previous button is hidden on the first slide, and the next button is hidden on the
        // last of the three.
        Assert.False(tutorial.prevButton.active);
        Press("next");
        Press("next");
        Assert.Same(slides[2], tutorial.slideObj.renderer.material.mainTexture);
        Assert.False(tutorial.nextButton.active);
        Press("back");
        Assert.Equal("mainPage(Clone)", menu.currentMenuScreen.name);
    }
}
