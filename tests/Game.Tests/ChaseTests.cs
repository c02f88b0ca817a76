/*
 * Builds the chase scene object by object and plays it through SceneKit and Host: each test feeds
 * mouse presses, steps the game and asserts on positions, component state, played clip names and
 * the levels loaded. Scene wires the camera, fader, sound, Qualedex, Black and the
 * MiddleSceneManager, leaves their scripts disabled, and runs three steps before returning the
 * Chase handles. Jump releases the walking hold on the right edge, drags a slingshot on Qualedex,
 * then presses the right edge again. The two chase tests differ in the levelReached they give
 * Scene (2 or 10) and assert different endings. The taunt test builds its own small scene instead.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class ChaseTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test and no
    /// objects or state carry over from one test to the next.
    /// </summary>
    public ChaseTests() { SceneKit.Reset(); }

    /// <summary>
    /// A strip of `frames` square 64-pixel frames side by side: Sheet(4) is 256 by 64 and Sheet(10)
    /// is 640 by 64.
    /// </summary>
    static Texture2D Sheet(int frames) { return new Texture2D(64 * frames, 64, TextureFormat.RGB24, false); }
    /// <summary>
    /// Sets the local position to zero after parenting, so the child sits exactly on its parent's
    /// origin; the star offset in the level 2 test is measured from such a child.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params System.Type[] types)
    {
        GameObject go = SceneKit.Obj(name, types);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    // The sprite-sheet animator of Qualedex or Black, off until the scene manager turns it on.
    static MiddleSceneSpriteManager Sprite(GameObject go, bool black)
    {
        var s = SceneKit.Add<MiddleSceneSpriteManager>(go);
        s.BlackDude = black;
        s.CathingAnimationSettings2 = new[] { new Vector3(4, 4, 1) };
        // Two four-frame sheets: the catch test expects the first, then the second, on the
        // sprite's material.
        s.catchingAnimations = new[] { Sheet(4), Sheet(4) };
        s.WalkOne = s.WalkTwo = s.BlackMadWalkOne = s.BlackMadWalkTwo = s.ThrowRockOne = s.ThrowRockTwo = Sheet(10);
        s.IdleTwo = Sheet(20); s.Ascending = Sheet(4); s.Descending = s.Landing = s.Crouching = Sheet(3); s.Hanging = Sheet(12);
        s.IdleAnimations = new[] { Sheet(4), Sheet(4) };
        s.IdleAnimationSettings = new[] { new Vector3(4, 10, 2), new Vector3(4, 10, 2) };
        // A zeroed setting for each of the two idle animations, matching IdleAnimations and
        // IdleAnimationSettings in count.
        s.IdleAnimationFrameLoopSettings = new Vector3[2];
        s.idleAnimationNumber = 1;
        s.BlackIdleSounds = SceneKit.Clips("blackIdle", 2);
        s.enabled = false;
        return s;
    }

    /// <summary>
    /// Handles the tests drive and inspect: player is the parent carrying the rigidbody and both
    /// movement scripts, qualedex is its sprite child, black is Black's parent, and move, control
    /// and run are scripts taken from those objects.
    /// </summary>
    class Chase { public GameObject qualedex, player, black; public SimplePlayerMovement move; public PlayerControl control; public BlackDudeMovementMiddleScene run; }

    // The chase scene as MiddleSceneManager, the two dudes, the camera and the fader hold it.
    static Chase Scene(int levelReached)
    {
        var c = new Chase();
        Camera cam = SceneKit.MainCamera(5f);
        SceneKit.Master();
        // Written before the Host.Steps(3) at the end of Scene, so it is already set when the
        // scene's first frames run.
        container.levelReached = levelReached;
        container.lightStar = true;   // setStars has just finished the world; the map lights its star
        // Loading Unloader builds only an object carrying LoadTransition; for any other name, such
        // as Map, the lambda builds nothing.
        Host.SceneBuilder = level => { if (level == "Unloader") SceneKit.Obj("Unloader", typeof(LoadTransition)); };

        // The fader sits at z = -1, in front of the scene at z = 0; the prefab of imageFrame with
        // its Picture child is what the level 2 test later finds as imageFrame(Clone).
        GameObject ftb = SceneKit.Obj("FTBObj", typeof(MeshRenderer), typeof(FadetoblackMiddleScene), typeof(LoadImagesForLoadScreen)).At(0, 0, -1);
        var fader = ftb.GetComponent<FadetoblackMiddleScene>();
        fader.speed = 2f; fader.inOnly = true;
        fader.loadFab = SceneKit.Art("loading");
        GameObject frame = SceneKit.Obj("imageFrame");
        Child(frame, "Picture", typeof(MeshRenderer));
        fader.imageFrame = Host.Prefab(frame);

        GameObject sound = SceneKit.Obj("AudioManager", typeof(AudioSource), typeof(MiddleSceneAudioManager), typeof(AudioManager));
        var sfx = sound.GetComponent<MiddleSceneAudioManager>();
        sfx.Jump = Host.Clip("jump", 0.3f); sfx.Land = Host.Clip("land", 0.3f); sfx.Ouch = Host.Clip("ouch", 0.3f); sfx.StarRelease = Host.Clip("starRelease", 0.5f);
        sound.GetComponent<AudioManager>().SceneAudio = SceneKit.Clips("rock", 6);
        GameObject ambience = SceneKit.Obj("AmbientSounds", typeof(AudioSource), typeof(AmbientSoundPlayer));
        ambience.GetComponent<AmbientSoundPlayer>().WorldOneSounds = SceneKit.Clips("birds", 7);
        ambience.GetComponent<AmbientSoundPlayer>().WorldTwoSounds = SceneKit.Clips("wind", 3);

        // Qualedex: the walker with its rigidbody and tackle animation, the sprite as its child; PlayerControl is off until the level 10 ending.
        c.player = SceneKit.Obj("QualedexParent", typeof(Rigidbody), typeof(BoxCollider), typeof(Animation), typeof(AudioSource), typeof(SimplePlayerMovement), typeof(PlayerControl), typeof(QualedexAnimationEventHandlerMiddleScene)).At(0, 0.3f);
        c.player.tag = "qualedex";
        c.qualedex = Child(c.player, "Qualedex", typeof(MeshRenderer), typeof(AudioSource));
        Sprite(c.qualedex, false);
        Host.AddClip(c.player.animation, "qualedexTackleJump1", 1f, false, 0.1f, "PlayJumpSound", null, 0.2f, "PlayCatchAnimation", null, 0.8f, "PlayLandSound", null);
        c.move = c.player.GetComponent<SimplePlayerMovement>();
        c.move.Qualedex = c.qualedex; c.move.moveSpeed = 3f; c.move.maxForce = 200f; c.move.minForce = 100f;
        c.move.jumpBarScale = 0.325f; c.move.jumpBarPos = 1.018f;
        c.move.arrowMatGreen = new Material((Shader)null); c.move.arrowMatRed = new Material((Shader)null);
        c.move.ArrowObject = SceneKit.Obj("JumpArrow", typeof(MeshRenderer));
        Child(c.move.ArrowObject, "Bar", typeof(MeshRenderer));
        c.player.GetComponent<QualedexAnimationEventHandlerMiddleScene>().enabled = false;
        c.control = c.player.GetComponent<PlayerControl>();
        c.control.transitionScene = true; c.control.enabled = false;

        // Black: runs, throws rocks, tackles and frees the star; the ground collider runs with him.
        c.black = SceneKit.Obj("BlackDudeParent", typeof(AudioSource), typeof(Animation), typeof(BlackDudeMovementMiddleScene), typeof(BlackDudeAnimationEventHandlerMiddleScene)).At(6, 0);
        c.black.audio.clip = Host.Clip("chaseMusic", 100f);
        GameObject blackSprite = Child(c.black, "BlackDude", typeof(MeshRenderer), typeof(AudioSource));
        Sprite(blackSprite, true);
        var spawner = SceneKit.Add<RockSpawner>(blackSprite);
        spawner.spawnPosition = new Vector3(0, 0.5f, 0);
        // Half-size rocks with a rigidbody; the tests wait for a thrown rock's rigidbody to turn
        // kinematic before treating it as an obstacle to jump.
        spawner.ThrownObjects = new[] { SceneKit.Prefab("rock", typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(ThrowObjectForce)).Sized(0.5f, 0.5f) };
        spawner.enabled = false;
        var catcher = Child(blackSprite, "CatchCollision", typeof(BlackDudeCatchCollision)).GetComponent<BlackDudeCatchCollision>();
        catcher.Qualedex = c.qualedex; catcher.BlackDude = blackSprite; catcher.run = true; catcher.enabled = false;
        // The "0.5,1.5" argument of SpawnStar is the offset from the BlackDude sprite that the
        // level 2 test checks; it keeps '.' as the decimal mark while that test runs under de-DE,
        // where ',' is the decimal mark.
        Host.AddClip(c.black.animation, "blackTackleJump1", 1.5f, false, 0.1f, "PlayCatchAnimation", null, 0.2f, "PlayTackleSound", null,
            0.3f, "StopCameraMovement", null, 0.5f, "PlayOuchSound", null, 1f, "SpawnStar", "0.5,1.5");
        c.run = c.black.GetComponent<BlackDudeMovementMiddleScene>();
        c.run.moveSpeed = 1.5f; c.run.Qualedex = c.qualedex;
        c.run.StartTile = SceneKit.Obj("StartTile").At(-10, -1).Sized(2, 1);
        c.run.GroundTileRegionOne = SceneKit.Art("tile1"); c.run.GroundTileRegionTwo = SceneKit.Art("tile2"); c.run.GroundTileRegionThree = SceneKit.Art("tile3");
        c.run.GroundDetailsRegionOne = new[] { SceneKit.Prefab("bush", typeof(DestroyGroundDetails)), SceneKit.Prefab("stone", typeof(DestroyGroundDetails)) };
        c.run.GroundDetailsRegionTwo = c.run.GroundDetailsRegionThree = c.run.GroundDetailsRegionOne;
        c.run.GroundParent = SceneKit.Obj("Ground");
        // An 80-unit-wide ground at y = -1, tagged platform, below Qualedex's parent at y = 0.3
        // and Black's at y = 0.
        c.run.GroundCollider = SceneKit.Obj("GroundCollider", typeof(BoxCollider)).At(0, -1).Sized(80, 1);
        c.run.GroundCollider.tag = "platform";
        c.run.Stars = new GameObject[10];
        // Ten star prefabs named star1 to star10; the level 2 test waits for star1(Clone) after
        // the tackle.
        for (int i = 0; i < 10; i++) c.run.Stars[i] = SceneKit.Art("star" + (i + 1));
        c.run.StarParticles = SceneKit.Art("starParticles");
        c.run.enabled = false;
        c.black.GetComponent<BlackDudeAnimationEventHandlerMiddleScene>().enabled = false;

        var follow = SceneKit.Add<MiddleSceneCameraMovement>(cam.gameObject);
        SceneKit.Add<TransitionParallax>(cam.gameObject).enabled = false;   // only PlayerControl's bounds
        follow.BlackDude = blackSprite; follow.Qualedex = c.qualedex;
        follow.MiddleGrounds = new GameObject[6];
        // i % 2 * 20 gives x = 0, 20, 0, 20, 0, 20, so the six middlegrounds alternate between two
        // positions, all at height 2.
        for (int i = 0; i < 6; i++) follow.MiddleGrounds[i] = SceneKit.Obj("middleground" + i, typeof(MeshRenderer)).At(i % 2 * 20, 2);
        follow.Backgrounds = new[] { SceneKit.Obj("sky", typeof(MeshRenderer)), SceneKit.Obj("cave", typeof(MeshRenderer)), SceneKit.Obj("desert", typeof(MeshRenderer)) };
        follow.CaveEntrance = SceneKit.Obj("CaveEntrance", typeof(MeshRenderer));
        follow.CaveExit = SceneKit.Obj("CaveExit", typeof(MeshRenderer));
        follow.TheSun = SceneKit.Obj("Sun", typeof(MeshRenderer));
        follow.CaveBackgroundChangePos = 15f;

        var manager = SceneKit.Obj("SceneManager", typeof(MiddleSceneManager)).GetComponent<MiddleSceneManager>();
        // One catching animation, as Sprite gives CathingAnimationSettings2 a single entry.
        manager.Qualedex = c.player; manager.BlackDude = c.black; manager.FaderObject = ftb; manager.NumberOfCatchingAnimations = 1;
        // Three steps, so the scene is already running when the Chase handles are returned.
        Host.Steps(3);
        return c;
    }

    /// <summary>
    /// A point 40 pixels in from the right edge at half the screen's height; holding the mouse down
    /// there is what sends Qualedex walking after Black in the chase tests.
    /// </summary>
    static Vector3 Right { get { return new Vector3(Screen.width - 40, Screen.height / 2, 0); } }

    // Presses on Qualedex, drags down-left and lets go: a slingshot jump up and to the right.
    static void Jump(GameObject qualedex)
    {
        // The hold on the right edge is released first, so the press below is the only one down.
        Host.MouseUp(Right); Host.Step();
        // Aims 0.3 world units below the sprite's position, turned into screen pixels.
        Vector3 on = Host.ScreenOf(qualedex.transform.position - new Vector3(0, 0.3f, 0));
        Host.MouseDown(on); Host.Step();
        Host.MoveMouse(on - new Vector3(100, 100, 0)); Host.Step();
        Host.MouseUp(on - new Vector3(100, 100, 0)); Host.Step();
        // Presses the right edge again so he walks on once he lands.
        Host.MouseDown(Right);
    }

    [Fact]
    public void LevelTwoChaseIsWonByJumpingARockAndEndsOnTheMapWithTheSavedPhoto()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a phone set to German: ',' is its decimal mark
        try
        {
            // One saved Blue image marked in PlayerPrefs and written as a 32-by-32 PNG at index 0;
            // the photo shown at the end must be this file, so its texture is 32 wide.
            PlayerPrefs.SetInt("BlueHaveSavedImages", 1);
            File.WriteAllBytes(Path.Combine(Host.DataPath, "ImageLarge_Blue_0.png"), new Texture2D(32, 32, TextureFormat.RGB24, false).EncodeToPNG());
            Chase c = Scene(2);
            Host.MouseDown(Right);
            GameObject rock = null;
            // Walks until the first rock Black throws has turned kinematic, with 20 as RunUntil's
            // limit; rock keeps that object for the later checks.
            Assert.True(SceneKit.RunUntil(() => c.move.ThrownObjects.Count > 0 && (rock = c.move.ThrownObjects[0]).rigidbody.isKinematic, 20));
            Assert.True(c.player.transform.position.x > 5f);   // walked after Black, who fled and threw
            Assert.Contains(Host.Played, n => n.StartsWith("rock"));
            // Walks on until the rock is less than 1.2 units ahead, then jumps it; the release
            // must start the ascent at once.
            Assert.True(SceneKit.RunUntil(() => rock.transform.position.x - c.player.transform.position.x < 1.2f, 5));
            Jump(c.qualedex);
            Assert.Equal(SimplePlayerMovement.CharStates.ASCENDING, c.move.STATE);

            Assert.True(SceneKit.RunUntil(() => c.black.animation.IsPlaying("blackTackleJump1"), 20));
            // By the time Black's tackle plays, Qualedex has landed past the rock.
            Assert.True(c.player.transform.position.x > rock.transform.position.x);
            Assert.True(SceneKit.RunUntil(() => GameObject.Find("star1(Clone)") != null, 3));
            // Measured from the BlackDude sprite child, not from Black's parent; both parts must
            // match the SpawnStar argument to two decimal places, even with ',' as the decimal
            // mark.
            Vector3 freed = GameObject.Find("star1(Clone)").transform.position - c.black.transform.Find("BlackDude").position;
            Assert.Equal(0.5f, freed.x, 2);
            Assert.Equal(1.5f, freed.y, 2);
            Assert.Contains("starRelease", Host.Played);

            Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Map"), 10));
            // Map is reached only by way of the Unloader level, which is loaded first.
            Assert.Equal(new[] { "Unloader", "Map" }, Host.Levels);
            Assert.True(container.levelTransition == "Map" && container.lightStar);
            GameObject photo = GameObject.Find("imageFrame(Clone)");
            Assert.NotNull(photo);
            // The Picture's texture is the 32-pixel PNG written at the start of this test.
            Assert.Equal(32, photo.transform.Find("Picture").renderer.material.mainTexture.width);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LevelTenEndsWithQualedexWalkingOffToTheRightOnHisOwn()
    {
        Chase c = Scene(10);
        Host.MouseDown(Right);
        GameObject rock = null;
        System.Func<bool> tackled = () => c.black.animation.IsPlaying("blackTackleJump1");
        // A rock counts as blocking when it is not null, is kinematic, lies ahead of the player
        // and is less than 1.2 units in front; rock keeps the match.
        System.Func<bool> blocked = () => (rock = c.move.ThrownObjects.Find(r => r != null && r.rigidbody.isKinematic
            && r.transform.position.x > c.player.transform.position.x)) != null && rock.transform.position.x - c.player.transform.position.x < 1.2f;
        // The loop stops when RunUntil gives up (false) or once the tackle has started; the
        // assertion after it requires the latter.
        while (SceneKit.RunUntil(() => tackled() || blocked(), 20) && !tackled())   // jumps each rock in his way until Black tackles him
        {
            Jump(c.qualedex);
            // Waits for him to land back in IDLE before looking for the next rock.
            Assert.True(SceneKit.RunUntil(() => c.move.STATE == SimplePlayerMovement.CharStates.IDLE, 3));
        }
        Assert.True(tackled());
        // Releasing the hold shows the walk that follows needs no mouse input; PlayerControl is
        // still off right after the tackle starts.
        Host.MouseUp(Right);
        Assert.False(c.control.enabled);
        float caughtAt = c.player.transform.position.x;

        Assert.True(SceneKit.RunUntil(() => c.control.currentState == CharStates.WALKING, 2));   // the tackle over, PlayerControl walks him on fed input
        // SimplePlayerMovement is off by then, so the walk comes from PlayerControl alone.
        Assert.False(c.move.enabled);
        Host.Run(1f);
        // In one second he gets more than 2 units past the spot where he was caught.
        Assert.True(c.player.transform.position.x > caughtAt + 2f);
        Assert.Equal(MiddleSceneSpriteManager.state.hunting, c.qualedex.GetComponent<MiddleSceneSpriteManager>().currentState);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Map"), 10));
        Assert.Equal(new[] { "Unloader", "Map" }, Host.Levels);
    }

    // Each catch (the tackle clip's catch event) shows the catch's first sheet, then its second, before Black runs on: a second catch as well.
    [Fact]
    public void ASecondCatchPlaysBothSheetsOfTheCatchAgain()
    {
        Chase c = Scene(2);
        var black = c.black.GetComponentInChildren<MiddleSceneSpriteManager>();
        for (int i = 0; i < 2; i++)
        {
            // Plays the tackle clip directly, without any chase, so only its catch event drives
            // Black's sprite.
            c.black.animation.Play("blackTackleJump1");
            Assert.True(SceneKit.RunUntil(() => black.currentState == MiddleSceneSpriteManager.state.cathing, 0.5f));
            Assert.Same(black.catchingAnimations[0], black.renderer.material.mainTexture);
            Assert.True(SceneKit.RunUntil(() => black.renderer.material.mainTexture != black.catchingAnimations[0], 1));
            Assert.Same(black.catchingAnimations[1], black.renderer.material.mainTexture);
            // 0.25 is one frame's width of the four-frame sheet: 1 / 4.
            Assert.Equal(0.25f, black.renderer.material.mainTextureScale.x, 3);
            // The catch must end back in hunting before the next round, so the second round starts
            // from the same state as the first.
            Assert.True(SceneKit.RunUntil(() => black.currentState == MiddleSceneSpriteManager.state.hunting, 1));
        }
    }

    [Fact]
    public void BlackTauntsInTheZoneAndFleesOffScreenOnAClick()
    {
        // Builds its own scene without Scene: a camera, a Black to be copied, a trigger zone that
        // spawns the copy and a player that drifts into the zone.
        SceneKit.MainCamera(5f);
        GameObject black = SceneKit.Obj("BlackTaunt", typeof(MeshRenderer), typeof(AudioSource), typeof(BlackTauntingController));
        var taunt = black.GetComponent<BlackTauntingController>();
        taunt.RunSound = Host.Clip("run", 0.5f); taunt.EvilLaugh = Host.Clip("laugh", 0.8f);
        taunt.DustParticles = SceneKit.Prefab("dust", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
        var sprite = Child(black, "BlackSprite", typeof(MeshRenderer), typeof(AudioSource)).AddComponent(typeof(BlackTauntSpriteManager)) as BlackTauntSpriteManager;
        sprite.WalkOne = sprite.WalkTwo = Sheet(10); sprite.Flee = Sheet(11);
        sprite.IdleAnimations = new[] { Sheet(4), Sheet(4) };
        sprite.IdleAnimationSettings = new[] { new Vector3(4, 10, 2), new Vector3(4, 10, 2) };
        sprite.IdleAnimationFrameLoopSettings = new Vector3[2];
        sprite.BlackIdleSounds = SceneKit.Clips("blackIdle", 2);
        // The zone spawns copies of black, found below as BlackTaunt(Clone).
        Host.Prefab(black);
        GameObject zone = SceneKit.Obj("BlackZone", typeof(BoxCollider), typeof(BlackTriggerPlatform)).At(3, 0).Sized(1, 3);
        zone.collider.isTrigger = true;
        var trigger = zone.GetComponent<BlackTriggerPlatform>();
        trigger.BlackToSpawn = black; trigger.blackSpawnPosition = SceneKit.Obj("BlackSpawn").At(5, -1).transform;
        GameObject player = SceneKit.Obj("Qualedex", typeof(Rigidbody), typeof(BoxCollider));
        player.tag = "qualedex";
        player.rigidbody.useGravity = false;
        player.rigidbody.velocity = new Vector3(2f, 0, 0);

        // After 0.5 seconds at 2 units per second the player has moved only 1 unit from the
        // origin, short of the zone at x = 3, so no copy exists yet.
        Host.Run(0.5f);
        Assert.Null(GameObject.Find("BlackTaunt(Clone)"));
        Assert.True(SceneKit.RunUntil(() => GameObject.Find("BlackTaunt(Clone)") != null, 2));
        GameObject spawned = GameObject.Find("BlackTaunt(Clone)");
        Assert.Equal(new Vector3(5, -0.5f, 0), spawned.transform.position);
        // Once spawned, Black idles and plays one of the blackIdle clips within the 1.8 limit.
        Assert.True(SceneKit.RunUntil(() => Host.Played.Exists(n => n.StartsWith("blackIdle")), 1.8f));

        Assert.DoesNotContain("run", Host.Played);
        // Any click sends him fleeing: the run sound is played by the time Click returns.
        Host.Click(new Vector3(100, 100, 0));
        Assert.Contains("run", Host.Played);
        // Waits, with 6 as the limit, for the fleeing copy to compare equal to null, meaning it
        // has been destroyed.
        Assert.True(SceneKit.RunUntil(() => spawned == null, 6));
        Assert.Contains("laugh", Host.Played);
        // He leaves behind the laugh and a copy of the dust prefab.
        Assert.NotNull(GameObject.Find("dust(Clone)"));
        Assert.Null(GameObject.Find("BlackTaunt(Clone)"));
    }
}
