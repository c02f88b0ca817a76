/*
 * Drives the help features of the platform levels: a recorded help video, a help offer after
 * repeated hops, a tutorial hand that steps through moves tied to coins, and a voice zone.
 * HelpStage builds the video's stage from a copy of the level's player and an animated hand rig
 * whose clip events give fake input. HelpScreen registers the help page as the menu's tutorial
 * prefab in slot 1. Both need PlatformTests.LevelScene to have built the level and the "Home" menu
 * first. Hold and Hop press the mouse relative to the player's screen point to walk and jump him.
 */
using UnityEngine;
using Xunit;

public class HelpTests
{
    public HelpTests() { SceneKit.Reset(); }

    static GameObject Child(GameObject parent, string name, params System.Type[] types)
    {
        // The local position is reset after parenting, so the child starts on its parent's origin;
        // callers can then move it with At or Sized.
        GameObject go = SceneKit.Obj(name, types);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    // The hand that plays fake input: "HandMover" (the main clips, HelperAnimationEvents and its voice) holding "Hand"
    // (its press clips, whose events press and release; it is the click circle).
    static HelperAnimationEvents Hand(GameObject parent)
    {
        GameObject mover = Child(parent, "HandMover", typeof(Animation), typeof(AudioSource), typeof(HelperAnimationEvents));
        GameObject hand = Child(mover, "Hand", typeof(MeshRenderer), typeof(Animation), typeof(HelperHandAnimationEvents));
        // Events are given as time, event name and argument: the hold clip calls MouseDown at 0.1
        // s and Mouse at 0.2 s, and the release clip calls MouseUp at 0.1 s.
        Host.AddClip(hand.animation, "TutorialClickAndHold", 0.5f, false, 0.1f, "MouseDown", null, 0.2f, "Mouse", null);
        Host.AddClip(hand.animation, "ReleaseHold", 0.5f, false, 0.1f, "MouseUp", null);
        // The looping circle and idle clips carry no events.
        Host.AddClip(hand.animation, "TutorialClickCircle", 0.5f, true);
        Host.AddClip(hand.animation, "HandIdle", 0.5f, true);
        var events = mover.GetComponent<HelperAnimationEvents>();
        events.HandAnimationComponent = hand.animation;
        events.ClickCircle = hand;
        // These four voice clips are the ones the first help test expects to hear, in this order.
        events.Intro = Host.Clip("intro", 1f); events.Walking = Host.Clip("walking", 1f);
        events.Jumping = Host.Clip("jumping", 1f); events.JumpingArrow = Host.Clip("jumpingArrow", 1f);
        return events;
    }

    // The help video's stage under the level: "HelpPlatform" (tag helpPlatform) with its "Frame" and ground, the recorder
    // "HelpCamera", the helper "QualedexHelp" (the player's like, on the help platform) and the hand playing "CombinedHelp":
    // it holds right of him (he walks), releases, presses on him, drags down-left and lets go (he jumps).
    static HelpManager HelpStage(Level level)
    {
        // The whole stage sits around y = -50, away from the level near the origin, with its
        // camera and helper at the same height.
        GameObject stage = SceneKit.Obj("HelpPlatform", typeof(HelpManager)).At(0, -50);
        stage.tag = "helpPlatform";
        Child(stage, "Frame", typeof(MeshRenderer));
        Child(stage, "ground", typeof(BoxCollider)).At(10, -51).Sized(40, 1);
        GameObject cam = SceneKit.Obj("HelpCamera", typeof(Camera)).At(0, -50, -10);
        cam.camera.orthographicSize = 3f;
        // The helper is a copy of the level's player prefab, flagged as the help platform's and
        // given no level script.
        var helper = (GameObject)Object.Instantiate(level.player, new Vector3(0, -50), Quaternion.identity);
        helper.name = "QualedexHelp";
        helper.GetComponent<PlayerControl>().helpingPlatform = true;
        helper.GetComponent<PlayerControl>().currentLevelScript = null;
        SceneKit.Add<TutorialInputSender>(helper);
        GameObject rig = Child(stage, "HelpingHand", typeof(ImprovedHelpingHandController)).At(0, -50, -1);
        HelperAnimationEvents hand = Hand(rig);
        Animation main = hand.animation;
        // Timing of the 8 s clip: intro voice at 0 s, hold and walking voice at 1 s, release at 3
        // s, jumping voice and a new hold at 4 s, jumping-arrow voice at 5.3 s, release at 5.4 s.
        Host.AddClip(main, "CombinedHelp", 8f, false, 0f, "IntroAudio", null, 1f, "PlayClickAndHold", null, 1f, "WalkingAudio", null,
            3f, "PlayReleaseHold", null, 4f, "JumpingAudio", null, 4f, "PlayClickAndHold", null, 5.3f, "JumpingArrowAudio", null, 5.4f, "PlayReleaseHold", null);
        // Keys are time, x, y, z for the hand mover. It moves to x = 1.5 by 1 s and stays until
        // 3.2 s. By 3.8 s it is back over the helper at (0, -0.2), and by 5.2 s it has dragged to
        // (-0.6, -0.8), just before the 5.4 s release.
        Host.AddCurve(main, "CombinedHelp", "", 0f, 0, 1, 0, 1f, 1.5f, 0, 0, 3.2f, 1.5f, 0, 0, 3.8f, 0, -0.2f, 0, 4.6f, 0, -0.2f, 0, 5.2f, -0.6f, -0.8f, 0);
        Host.AddClip(main, "HelpStop", 0.5f);
        var control = rig.GetComponent<ImprovedHelpingHandController>();
        // The controller and the manager get the same helper and animation components, so both act
        // on one rig.
        control.Qualedex = helper; control.MainAnimationComponent = main; control.HandAnimationComponent = hand.HandAnimationComponent;
        control.HandMoverObject = hand.gameObject;
        var manager = stage.GetComponent<HelpManager>();
        manager.Qualedex = helper; manager.HelpAnimations = control; manager.HelpRecorder = cam.camera;
        return manager;
    }

    static GameObject Button(GameObject screen, string name, float x, string type)
    {
        // Typed buttons get a Menuitem and sit at z 0; the untyped greyed twins sit at z 0.1, just
        // behind, at the same x.
        GameObject b = SceneKit.Obj(name, typeof(MeshRenderer), typeof(BoxCollider)).At(x, -1.5f, type == null ? 0.1f : 0f);
        if (type != null) SceneKit.Add<Menuitem>(b).type = type;
        b.transform.parent = screen.transform;
        return b;
    }

    // The platform levels' help page (Menumaster's tutorialFab): HelpDisplay with Close (a menu "back") and Replay, and their greyed twins.
    static GameObject HelpScreen(Menumaster menu)
    {
        GameObject screen = SceneKit.Obj("helpScreen", typeof(HelpDisplay));
        screen.tag = "mTutorial";
        var d = screen.GetComponent<HelpDisplay>();
        d.CloseButton = Button(screen, "close", 1.5f, "back");
        d.CloseButtonInactive = Button(screen, "closeOff", 1.5f, null);
        d.ReplayButton = Button(screen, "replay", -1.5f, null);
        d.ReplayButtonInactive = Button(screen, "replayOff", -1.5f, null);
        // The opened page is read back later through Menu.currentMenuScreen, not from the object
        // returned here.
        menu.tutorialFabArr[1] = Host.Prefab(screen);
        return screen;
    }

    static Menumaster Menu { get { return GameObject.Find("Home").GetComponent<Menumaster>(); } }
    /// <summary>
    /// Presses 0.3 below and dx to the side of the player, and returns the screen point so the
    /// caller can release at the same place; in these tests a positive dx walks him right.
    /// </summary>
    static Vector3 Hold(GameObject player, float dx) { Vector3 at = Host.ScreenOf(player.transform.position + new Vector3(dx, -0.3f, 0)); Host.MouseDown(at); return at; }

    // A hop straight up where he stands.
    static void Hop(GameObject player)
    {
        Vector3 on = Host.ScreenOf(player);
        Host.MouseDown(on);
        Host.Step();
        // In the help video a down-left drag gives a jump up and to the right, so the jump goes
        // against the drag; a straight-down drag of 110 pixels gives a hop straight up.
        Host.MoveMouse(on + new Vector3(0, -110, 0));
        Host.Steps(2);
        Host.MouseUp(on + new Vector3(0, -110, 0));
        Host.Steps(5);
        // Waits up to 3 s for him to be idle again, then 10 more frames before the caller's next
        // hop.
        Assert.True(SceneKit.RunUntil(() => player.GetComponent<PlayerControl>().currentState == CharStates.IDLE, 3));
        Host.Steps(10);
    }

    [Fact]
    public void TheIntroZoneOpensTheHelpVideoTheHelperWalksAndJumpsThenReplayAndCloseComeOnAndCloseRemovesIt()
    {
        Level level = PlatformTests.LevelScene();
        HelpManager stage = HelpStage(level);
        HelpScreen(Menu);
        // The 2 by 2 trigger at the origin is where the player starts; once it has opened the help
        // it is expected to be gone.
        GameObject zone = SceneKit.Obj("introHelp", typeof(BoxCollider), typeof(IntroHelpEnable)).Sized(2, 2);
        zone.collider.isTrigger = true;
        GameObject helper = GameObject.Find("QualedexHelp");
        var heard = SceneKit.Add<PlatformTests.Heard>(helper);
        Host.Step();
        // After one frame the recorder is still off; the help screen only opens within the next 3
        // s.
        Assert.False(stage.HelpRecorder.enabled);
        Assert.True(SceneKit.RunUntil(() => Menu.currentMenuScreen != null, 3));
        // zone == null holds once Unity has destroyed the object, not because the variable was
        // cleared.
        Assert.True(zone == null && container.menuOpen);
        var display = Menu.currentMenuScreen.GetComponent<HelpDisplay>();
        // One frame after the screen appears, the recorder and the frame come on, while Close
        // cannot be clicked and Replay stays hidden until the video ends.
        Host.Step();
        Assert.True(stage.HelpRecorder.enabled && GameObject.Find("Frame").renderer.enabled);
        Assert.False(display.CloseButton.collider.enabled);
        Assert.False(display.ReplayButton.renderer.enabled);

        Assert.True(SceneKit.RunUntil(() => helper.GetComponent<PlayerControl>().currentState == CharStates.WALKING, 2));
        Assert.True(SceneKit.RunUntil(() => heard.jumped != Vector3.zero, 5));
        // He has walked past x = 2 before jumping, because the hold at 1 s was 1.5 to his right.
        Assert.True(helper.transform.position.x > 2f);
        Assert.True(heard.jumped.x > 0 && heard.jumped.y > 0);
        Assert.True(SceneKit.RunUntil(() => heard.landed, 3));
        Assert.True(helper.transform.position.x > 5f);
        // The recording camera follows the helper's x to 3 decimals.
        Assert.Equal(stage.HelpRecorder.transform.position.x, helper.transform.position.x, 3);
        // FindAll keeps the order of Host.Played, so this checks that each voice played once and
        // in clip order.
        Assert.Equal(new[] { "intro", "walking", "jumping", "jumpingArrow" }, Host.Played.FindAll(n => n.StartsWith("intro") || n.StartsWith("walking") || n.StartsWith("jumping")));

        Assert.True(SceneKit.RunUntil(() => display.ReplayButton.renderer.enabled, 3));
        // When the video ends, Replay and Close become clickable and the greyed Close is hidden.
        Assert.True(display.ReplayButton.collider.enabled && display.CloseButton.collider.enabled && !display.CloseButtonInactive.renderer.enabled);
        Assert.True(Menu.didPlayTutorial);
        SceneKit.ClickOn(display.CloseButton);
        // Seventy frames let the close finish before the screen is checked as destroyed.
        Host.Steps(70);
        Assert.True(display == null && Menu.currentMenuScreen == null);
        Assert.False(container.menuOpen);
        Assert.False(stage.HelpRecorder.enabled || GameObject.Find("Frame").renderer.enabled);
        // Closing puts the helper back at x = 0, where the stage placed him.
        Assert.Equal(0f, helper.transform.position.x, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FourHopsInPlaceBringTheHelpOfferAndAcceptPlaysTheHelp()
    {
        Level level = PlatformTests.LevelScene();
        HelpManager stage = HelpStage(level);
        HelpScreen(Menu);
        GameObject offer = SceneKit.Obj("helpOffer", typeof(HelpOfferScript));
        // Accept sits left at x = -1 and Decline right at x = 1, so each can be clicked on its
        // own.
        foreach (string b in new[] { "Accept", "Decline" })
            Child(offer, b, typeof(MeshRenderer), typeof(BoxCollider)).At(b == "Accept" ? -1 : 1, 0);
        // The offer becomes the prefab PlatformHelp spawns, found afterwards as
        // "helpOffer(Clone)".
        Host.Prefab(offer);
        var help = SceneKit.Add<PlatformHelp>(level.player);
        help.HelpOfferPrefab = offer;
        help.AcceptSound = Host.Clip("accept", 0.2f);
        help.DeclineSound = Host.Clip("decline", 0.2f);
        Host.Steps(40);
        // Three hops in place are not enough; the fourth brings the offer and opens the menu.
        for (int i = 0; i < 3; i++) Hop(level.player);
        Assert.Null(GameObject.Find("helpOffer(Clone)"));
        Hop(level.player);
        Assert.NotNull(GameObject.Find("helpOffer(Clone)"));
        Assert.True(container.menuOpen);

        SceneKit.ClickOn(GameObject.Find("Accept"));
        Host.Steps(70);
        Assert.Null(GameObject.Find("helpOffer(Clone)"));
        Assert.Contains("accept", Host.Played);
        Assert.NotNull(Menu.currentMenuScreen.GetComponent<HelpDisplay>());
        // Accepting closes the offer and starts the video straight away, with the menu still open.
        Assert.True(stage.HelpRecorder.enabled && stage.HelpAnimations.MainAnimationComponent.IsPlaying("CombinedHelp"));
        Assert.True(container.menuOpen);
    }

    // Replayed with the coins saved, each step is played with an empty coin at its coin's place.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheTutorialHandShowsEachMoveAndMovesOnWhenItsCoinIsCollectedUpToClickingTheEntrance(bool coinsSaved)
    {
        Level level = PlatformTests.LevelScene();
        HelpStage(level);
        // With the video's controller off, only the tutorial hand drives the helper.
        GameObject.Find("HelpingHand").GetComponent<ImprovedHelpingHandController>().enabled = false;
        // Coins marked as already collected for the first level.
        if (coinsSaved) GameObject.Find("Master").GetComponent<container>().coins[0] = new[] { 1, 1, 1 };
        GameObject player = level.player;
        player.tag = "qualedex";
        SceneKit.Add<TutorialInputSender>(player);
        SceneKit.Add<LevelObjectListener>(level.gameObject);
        GameObject left = level.coins[0];
        // Each coin's index is its step: right coin 0 at (2, 0), jump coin 1 at (-1, 1.5), and the
        // level's coin 2. level.coins is reordered to match.
        left.GetComponent<Coincollection>().index = 2;
        var right = (GameObject)Object.Instantiate(left, new Vector3(2, 0), Quaternion.identity);
        right.GetComponent<Coincollection>().index = 0;
        var jump = (GameObject)Object.Instantiate(left, new Vector3(-1, 1.5f), Quaternion.identity);
        jump.GetComponent<Coincollection>().index = 1;
        level.coins = new[] { right, jump, left };
        // The sign is renamed so its spawned copy can be found as "EnterObject(Clone)".
        level.entrances[0].enterObjFab.name = "EnterObject";
        GameObject zone = SceneKit.Obj("entranceZone", typeof(BoxCollider), typeof(EntranceTutorialCollider)).At(-3, 0);
        zone.collider.isTrigger = true;
        GameObject parent = SceneKit.Obj("ParentHandObject", typeof(TutorialHandScript));
        parent.transform.parent = level.transform;
        HelperAnimationEvents hand = Hand(parent);
        foreach (string clip in new[] { "MoveHelpRight", "MoveHelpLeft", "JumpHelp" }) Host.AddClip(hand.animation, clip, 2f);
        var tutorial = parent.GetComponent<TutorialHandScript>();
        tutorial.Qualedex = player;
        tutorial.MainAnimationComponent = hand.animation;
        tutorial.HandAnimationComponent = hand.HandAnimationComponent;
        tutorial.HandMoverObject = hand.gameObject;
        tutorial.CoinCollection = new bool[3];
        tutorial.CoinSpawnParticles = SceneKit.Art("sparkle");
        tutorial.emptyCoin = Host.Prefab((GameObject)Object.Instantiate(left));
        tutorial.emptyCoin.name = "emptyCoin";
        tutorial.emptyCoin.GetComponent<Coincollection>().NoValue = true;
        tutorial.rightCoinPositionT = SceneKit.Obj("rightCoinPlace").At(2, 0).transform;
        tutorial.leftCoinPositionT = SceneKit.Obj("leftCoinPlace").At(-1.5f, 0).transform;
        tutorial.jumpCoinPositionT = SceneKit.Obj("jumpCoinPlace").At(-1, 1.5f).transform;
        // Reads the script's private coin fields by name, because each step spawns a new coin
        // object.
        System.Func<string, GameObject> coin = name => SceneKit.Field<GameObject>(tutorial, name);

        Host.Steps(40);
        Assert.True(hand.animation.IsPlaying("MoveHelpRight"));
        right = coin("RightCoin");
        // The right coin starts at y = 10, above its place at (2, 0); it only comes down once the
        // player walks there.
        Assert.Equal(10f, right.transform.position.y);
        // with no help video's hand in the scene, the tutorial hand itself blocks the helper it plays, and not him
        Vector3 at = Hold(player, 2.5f);
        Host.Steps(20);
        // He walks right past x = 0.5 while the help platform's helper, not him, holds
        // tutorialBlock.
        Assert.True(player.transform.position.x > 0.5f && GameObject.Find("QualedexHelp").GetComponent<PlayerControl>().tutorialBlock);
        Host.MouseUp(at);
        Assert.True(SceneKit.RunUntil(() => right.transform.position.y == 0f, 3));
        Assert.NotNull(GameObject.Find("sparkle(Clone)"));

        at = Hold(player, 2.5f);
        // A second walk collects the coin; its explode flag is set before the hand moves on.
        Assert.True(SceneKit.RunUntil(() => right.GetComponent<Coincollection>().explode, 3));
        Host.MouseUp(at);
        Assert.True(SceneKit.RunUntil(() => hand.animation.IsPlaying("MoveHelpLeft"), 3));
        // The collected coin object is destroyed by the time the left move starts.
        Assert.True(right == null);
        left = coin("LeftCoin");
        Assert.True(SceneKit.RunUntil(() => left.transform.position.y == 0f, 3));

        at = Hold(player, -2.5f);
        Assert.True(SceneKit.RunUntil(() => left.GetComponent<Coincollection>().explode, 3));
        Host.MouseUp(at);
        Assert.True(SceneKit.RunUntil(() => hand.animation.IsPlaying("JumpHelp"), 3));
        jump = coin("JumpCoin");
        Assert.True(SceneKit.RunUntil(() => jump.transform.position.y == 1.5f, 3));
        Assert.Equal(TutorialHandScript.state.JUMP, tutorial.currentState);
        // A real hop here collects the jump coin and moves the hand on to the entrance.
        Hop(player);
        Assert.True(SceneKit.RunUntil(() => tutorial.currentState == TutorialHandScript.state.ENTRANCE, 3));

        // he walks to the door holding his finger down: the block at the door lets go of it, the hand goes to the sign
        at = Hold(player, -3.5f);
        // Walking left into the zone at x = -3 sets the entrance icon's place and blocks the
        // player.
        Assert.True(SceneKit.RunUntil(() => tutorial.EntranceIconPosition.x != 0, 3));
        Assert.True(player.GetComponent<PlayerControl>().tutorialBlock);
        Assert.True(SceneKit.RunUntil(() => hand.HandAnimationComponent.IsPlaying("TutorialClickCircle"), 3));
        GameObject sign = GameObject.Find("EnterObject(Clone)");
        Assert.True(sign.renderer.enabled);
        // The hand must end up from 0 to 0.6 units to the right of the sign.
        Assert.InRange(hand.transform.position.x - sign.transform.position.x, 0f, 0.6f);
        Host.MouseUp(at);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AVoiceZonePlaysAfterItsDelayOnceTheGameBeforeItHasStarsAndFlashesItsClickCircles()
    {
        Level level = PlatformTests.LevelScene();
        // A second door at x = 20 leads to game 1, which becomes the next target once game 0 has
        // stars.
        var door = (Entrance)Object.Instantiate(level.entrances[0], new Vector3(20, 0), Quaternion.identity);
        door.levelIndex = 1;
        level.entrances = new[] { level.entrances[0], door };
        GameObject.Find("Master").GetComponent<container>().stars[0][0] = 2;
        container.levelReached = 1;     // past the first world: the arrow is the black one
        GameObject zone = SceneKit.Obj("voiceZone", typeof(BoxCollider), typeof(AudioSource), typeof(AudioTriggerScript)).Sized(2, 2);
        zone.collider.isTrigger = true;
        zone.audio.clip = Host.Clip("voice", 2f);
        var voice = zone.GetComponent<AudioTriggerScript>();
        // The zone needs one finished game, waits 1 s, then highlights the Home click object.
        voice.MinigamesComplete = 1; voice.Delay = 1f; voice.Highlight = true;
        voice.OBJTo = AudioTriggerScript.clickObjects.Home;
        voice.ClickCircleFab = SceneKit.Art("clickCircle");
        Host.Steps(50);
        // The help arrow points at the second door, the next game to play.
        Assert.Equal((Vector2)door.transform.position, level.helpArrow.lookAtPoint);
        Assert.Same(level.helpArrow.arrowBlack, level.helpArrow.arrowObject.renderer.material);
        // Fifty frames are not enough for the 1 s delay; the voice starts within one more second.
        Assert.DoesNotContain("voice", Host.Played);
        Assert.True(SceneKit.RunUntil(() => Host.Played.Contains("voice"), 1));
        GameObject first = GameObject.Find("clickCircle(Clone)");
        // Click circles are parented to the main camera.
        Assert.Same(Camera.main.transform, first.transform.parent);
        Host.Run(4);
        // After 4 more seconds the circle has flashed 3 times.
        Assert.Equal(3, SceneKit.Field<int>(voice, "highlightTimes"));
    }
}
