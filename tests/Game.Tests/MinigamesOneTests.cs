/*
 * Plays four minigames from start to finish by clicking, dragging and typing, then checks the
 * scripts' public fields; Balloons and Dice each get a second test. Scene builds the shared scene:
 * the master string, the criteria, a talking animation on helpAudio and a 13-key board that Master
 * hands to the games. Game<T> creates the game object and fills the fields most games share. Each
 * game's builder (Balloons, Counting, MakeTen, Dice) then adds its own prefabs and takes one
 * Host.Step to start the game. The tests wait for the "waiting" state before answering, and most
 * of them finish through PlayedOut.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Balloons, Count items, Make ten and Dice: each played to its end through the stand-in's input.
public class MinigamesOneTests
{
    public MinigamesOneTests() { SceneKit.Reset(); }

    /// <summary>
    /// Blank 64x64 textures; the names only label them, since Face finds a face by the texture
    /// object itself.
    /// </summary>
    static Texture2D Tex(string name = "tex") => new Texture2D(64, 64, TextureFormat.ARGB32, false) { name = name };
    /// <summary>
    /// Counts the direct children of the object, because enumerating a Transform yields its
    /// children.
    /// </summary>
    static int Children(GameObject go) => go.transform.Cast<Transform>().Count();

    // SceneKit.Minigame's scene, a talking animation on the help audio and the regions' number keyboard.
    static void Scene(string masterString, int world = 0, int entrance = 0)
    {
        SceneKit.Minigame(masterString, world, entrance);
        container.timeCriteria = 120f;
        container.abilityCriteria = 0;
        GameObject talk = SceneKit.Prefab("talking", typeof(MeshRenderer), typeof(HelpAudioAnimation));
        talk.GetComponent<HelpAudioAnimation>().texArr = new[] { Tex(), Tex() };
        talk.GetComponent<HelpAudioAnimation>().timerThreshold = 0.1f;
        // helpAudio gets a HelpAudio whose animation is the talking prefab; the Count items test
        // waits for its clone "talking(Clone)".
        SceneKit.Add<HelpAudio>(GameObject.Find("helpAudio")).helpAnimationFab = talk;
        GameObject board = SceneKit.Obj("keyboard", typeof(Numberboard));
        // Thirteen keys, indexes 0 to 12, at x = -6 + n (key 0 at -6, key 12 at 6).
        for (int n = 0; n <= 12; n++)
        {
            GameObject key = SceneKit.Obj("key" + n, typeof(MeshRenderer), typeof(BoxCollider), typeof(Keyfade), typeof(Index)).At(-6f + n, -4.2f).Sized(0.9f, 0.9f);
            key.tag = "keyboard";
            key.GetComponent<Index>().index = n;
            key.transform.parent = board.transform;
        }
        Host.Prefab(board);
        // The same board three times over; Type clicks keys by index on whichever keyboard the
        // game holds.
        GameObject.Find("Master").GetComponent<Masterfunctions>().keyboardFabs = new[] { board, board, board };
    }

    // The master script, with the slides, Qualedex, star board and audio reminder every minigame has.
    static T Game<T>() where T : MonoBehaviour
    {
        T g = SceneKit.Obj(typeof(T).Name, typeof(AudioSource), typeof(T)).GetComponent<T>();
        // Fields are set by name through reflection; ?. skips any name the game type has no public
        // field for, so one list serves every game.
        foreach (var f in new[] { ("tutorialSlides", SceneKit.Art("slides")), ("aniObject", SceneKit.Qualedex()), ("starObjectFab", SceneKit.StarBoard()), ("audioReminderFab", SceneKit.Art("reminder")) })
            typeof(T).GetField(f.Item1)?.SetValue(g, f.Item2);
        return g;
    }

    /// <summary>
    /// A false-click prefab that carries the cross it shows.
    /// </summary>
    static GameObject Wrong() { GameObject w = SceneKit.Prefab("wrong", typeof(Falseclick)); w.GetComponent<Falseclick>().wClickFab = SceneKit.Art("cross"); return w; }
    static GameObject[] Items() => new[] { SceneKit.Art("apple"), SceneKit.Art("pear"), SceneKit.Art("plum") };
    static GameObject Correct() => SceneKit.Prefab("correct", typeof(MeshRenderer), typeof(DestroyObj));

    // Clicks the key of a number on the keyboard the game took from Master.
    static void Type(GameObject keyboard, int number)
    {
        // Clicks each key with that index; if no key has it, nothing is clicked, but the step
        // still runs.
        foreach (Transform key in keyboard.transform)
            if (key.GetComponent<Index>().index == number) SceneKit.ClickOn(key.gameObject);
        Host.Step();
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        Host.MouseDown(Host.ScreenOf(from)); Host.Step();
        Host.MoveMouse(Host.ScreenOf(to)); Host.Step();
        Host.MouseUp(Host.ScreenOf(to)); Host.Step();
    }

    // The star board shows the stars, then the game fades and asks "Unloader" for the scene it goes back to.
    static void PlayedOut(Func<GameObject> starObject, int stars, string backTo)
    {
        Assert.True(SceneKit.RunUntil(() => starObject() != null));
        Assert.Equal(stars, starObject().GetComponent<Stars>().numberOfStars);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal(backTo, container.levelTransition);
        // Also fails the test if Host logged any error during the game.
        Assert.Empty(Host.Errors);
    }

    // ---- Balloons ----

    static BalloonMaster Balloons(string masterString)
    {
        Scene(masterString);
        GameObject balloon = SceneKit.Prefab("balloon", typeof(MeshRenderer), typeof(BoxCollider), typeof(Index), typeof(Oneshotsprite));
        balloon.tag = "balloon";
        var pop = balloon.GetComponent<Oneshotsprite>();
        pop.sprite = Tex(); pop.frames = 4; pop.playSpeed = 20;
        GameObject sum = SceneKit.Obj("sum", typeof(Addition));
        var add = sum.GetComponent<Addition>();
        // Three digit positions for the sum, at x = -0.2, 0 and 0.2 inside it.
        add.positions = new[] { -0.2f, 0f, 0.2f }.Select(x => { Transform t = SceneKit.Obj("at").At(x, 0).transform; t.parent = sum.transform; return t; }).ToArray();
        add.numbersAller = Enumerable.Range(0, 10).Select(n => SceneKit.Art("aller" + n)).ToArray();
        add.addSign = Enumerable.Range(0, 4).Select(n => SceneKit.Art("plus" + n)).ToArray();
        Host.Prefab(sum);
        var g = Game<BalloonMaster>();
        // Eight balloon places, x from -5.25 to 5.25 in steps of 1.5, with every odd one raised to
        // y = 2.
        g.positions = Enumerable.Range(0, 8).Select(i => SceneKit.Obj("pos" + i).At(-5.25f + 1.5f * i, i % 2 == 0 ? 0f : 2f).transform).ToArray();
        g.balloonFab = balloon;
        g.numberFabs = Enumerable.Range(0, 10).Select(n => SceneKit.Art("number" + n)).ToArray();
        g.additionFab = sum;
        g.wrongObj = Wrong();
        g.ruleGuide = SceneKit.Art("rule").At(5.5f, 4f);
        Host.Step();
        return g;
    }

    // What a child sees on a balloon: it has the rule's colour (if the round names one) and shows the rule's number (if any), as a numeral or a sum.
    static bool Matches(BalloonMaster g, GameObject b)
    {
        // currentGame as this file reads it: [0] the number of balloons, [1] how many to pop, [2]
        // the colour (1-based into colors, 0 for any), [3] the number (0 for none), and [6] is 1
        // when the number shows as a sum.
        int[] rule = g.currentGame;
        if (rule[2] != 0 && b.renderer.material.color != g.colors[rule[2] - 1]) return false;
        GameObject shown = b.GetComponent<Index>().varObject;
        // For example, with [3] = 3 a numeral balloon must show "number3(Clone)", while a sum
        // balloon needs an Addition whose result is 3.
        return rule[3] == 0 || (rule[6] == 1 ? shown.GetComponent<Addition>().result == rule[3] : shown.name == "number" + rule[3] + "(Clone)");
    }

    [Fact]
    public void BalloonsPopTheRoundsNumberAndColourRoundByRound()
    {
        // blue 3s among red balloons, 4s shown as sums in any colour, then a green one among red ones
        BalloonMaster g = Balloons("4%2%1%3%2%5%0&3%2%0%4%0%6%1&3%1%3%0%2%5%0");
        // Each round waits for game to reach the round number in "waiting" before counting
        // balloons.
        for (int round = 1; round <= 3; round++)
        {
            Assert.True(SceneKit.RunUntil(() => g.game == round && g.state == "waiting"));
            Assert.Equal(g.currentGame[0], g.balloons.Length);
            GameObject[] right = g.balloons.Where(b => Matches(g, b)).ToArray();
            Assert.Equal(g.currentGame[1], right.Length);
            if (round == 1)
            {
                // Round 1 only: one balloon that does not match, for exactly one wrong click.
                SceneKit.ClickOn(g.balloons.First(b => !Matches(g, b)));
                Assert.Equal(1, g.totalWrongClicks);
            }
            foreach (GameObject b in right)
            {
                SceneKit.ClickOn(b);
                Host.Step();
            }
            // score equals [1] at the end of every round, so it counts the balloons popped in that
            // round.
            Assert.Equal(g.currentGame[1], g.score);
        }
        PlayedOut(() => g.starObject, 2, "Level1");
        // Every balloon of the last round is destroyed by the end.
        Assert.All(g.balloons, b => Assert.True(b == null));
    }

    [Fact]
    public void BalloonsInRandomColoursNeverTakeTheColourToPop()
    {
        // two green balloons to pop, no number, the six others in random colours
        BalloonMaster g = Balloons("8%2%3%0%0%5%0&8%2%3%0%0%5%0&8%2%3%0%0%5%0");
        for (int round = 1; round <= 3; round++)
        {
            Assert.True(SceneKit.RunUntil(() => g.game == round && g.state == "waiting"));
            GameObject[] right = g.balloons.Where(b => Matches(g, b)).ToArray();
            // Exactly two match in each round, so no randomly coloured balloon has the colour to
            // pop.
            Assert.Equal(2, right.Length);
            foreach (GameObject b in right) { SceneKit.ClickOn(b); Host.Step(); }
        }
        Assert.Equal(0, g.totalWrongClicks);
    }

    // ---- Count items ----

    static Countitems Counting(string masterString)
    {
        Scene(masterString);
        GameObject card = SceneKit.Obj("card", typeof(MeshRenderer), typeof(Index));
        // Ten spot children in two rows of five; every card has them, which is why the count
        // subtracts 10.
        card.GetComponent<Index>().varTransforms = Enumerable.Range(0, 10).Select(i =>
        {
            Transform t = SceneKit.Obj("spot" + i).At(-0.4f + 0.2f * (i % 5), i < 5 ? 0.2f : -0.2f).transform;
            t.parent = card.transform;
            return t;
        }).ToArray();
        Host.Prefab(card);
        GameObject star = SceneKit.Prefab("star", typeof(MeshRenderer), typeof(AudioSource), typeof(Pulse));
        star.GetComponent<Pulse>().modLimit = 0.1f;
        star.GetComponent<Pulse>().speed = 2f;
        var g = Game<Countitems>();
        g.positions = new[] { new Vector3(-9, 1), new Vector3(-5, 1), new Vector3(0, 1), new Vector3(5, 1), new Vector3(9, 1) };
        g.cardFab = card;
        g.starFab = star;
        g.itemFabs = Items();
        g.scaleOriginal = Vector3.one * 3f;
        g.scaleModified = Vector3.one * 1.5f;
        g.itemScale = 0.3f;
        g.wrongObject = Wrong();
        g.correctObject = Correct();
        g.swooshSound = Host.Clip("swoosh", 0.3f);
        Host.Step();
        return g;
    }

    [Fact]
    public void CountItemsTakesTheNumberOfPicturesTypedOnTheKeyboard()
    {
        Countitems g = Counting("3%5%2");
        // The help's talking animation must appear before the rounds are played.
        Assert.True(SceneKit.RunUntil(() => GameObject.Find("talking(Clone)") != null, 2f));
        var shown = new int[3];
        for (int round = 0; round < 3; round++)
        {
            Assert.True(SceneKit.RunUntil(() => g.state == "waiting"));
            // Children beyond the card's ten spots are the items shown; 13 children, for example,
            // means 3.
            shown[round] = Children(g.cards[2]) - 10;
            if (round == 0)
            {
                // One more than the count, in round 0 only, for exactly one wrong click.
                Type(g.keyboard, shown[round] + 1);
                Assert.Equal(1, g.totalWrongClicks);
            }
            Type(g.keyboard, shown[round]);
            Assert.Equal(round + 1, g.score);
        }
        // The counts shown follow the master string "3%5%2" in order.
        Assert.Equal(new[] { 3, 5, 2 }, shown);
        PlayedOut(() => g.starObject, 2, "Level1");
    }

    // ---- Make ten ----

    static Countitems10 MakeTen(string masterString)
    {
        Scene(masterString);
        var frames = new GameObject[9];
        for (int k = 0; k < 9; k++)
        {
            // Frame k+1 has index k+1 and k+1 item places in varVec3, in rows of five from x =
            // -0.4, at y = 0.15 for places 0 to 4 and -0.15 after them.
            frames[k] = SceneKit.Prefab("frame" + (k + 1), typeof(MeshRenderer), typeof(BoxCollider), typeof(Index)).Sized(1.2f, 0.8f);
            frames[k].tag = "field";
            frames[k].GetComponent<Index>().index = k + 1;
            frames[k].GetComponent<Index>().varVec3 = Enumerable.Range(0, k + 1).Select(i => new Vector3(-0.4f + 0.2f * (i % 5), i < 5 ? 0.15f : -0.15f, -0.01f)).ToArray();
        }
        var g = Game<Countitems10>();
        g.containerBars = new[] { -4f, 0f, 4f }.Select(x =>
        {
            GameObject bar = SceneKit.Obj("bar", typeof(MeshRenderer), typeof(Index)).At(x, -2.8f);
            // Two offsets per bar, 0.8 to either side.
            bar.GetComponent<Index>().varVec3 = new[] { new Vector3(0.8f, 0, -0.1f), new Vector3(-0.8f, 0, -0.1f) };
            return bar;
        }).ToArray();
        g.itemFabs = Items();
        g.itemFrameFabs = frames;
        g.backsideFab = SceneKit.Prefab("backside", typeof(MeshRenderer), typeof(Index));
        g.boundaries = new Rect(-6f, -1f, 12f, 5f);
        g.returnSound = Host.Clip("return", 0.3f);
        g.wrongSound = Host.Clip("wrong", 0.3f);
        g.correctSound = Host.Clip("correct", 0.3f);
        Host.Step();
        return g;
    }

    // A point of the frame a click reaches (loose frames may lie on one another).
    static Vector3? Grab(GameObject frame)
    {
        RaycastHit hit;
        // Tries a 5x5 grid of points over the frame, with offsets from -0.4 to 0.4 times its
        // scale. Returns the first point where a camera ray hits this frame and not one lying on
        // it, or null if there is none. Point 7, for example, is (0, -0.2) before scaling and (0,
        // -0.16) at a scale of 1.2 by 0.8.
        return Enumerable.Range(0, 25).Select(i => (Vector3?)(frame.transform.position + Vector3.Scale(new Vector3(i % 5 * 0.2f - 0.4f, i / 5 * 0.2f - 0.4f), frame.transform.localScale)))
            .FirstOrDefault(p => Physics.Raycast(Camera.main.ScreenPointToRay(Host.ScreenOf(p.Value)), out hit) && hit.transform.gameObject == frame);
    }

    [Fact]
    public void MakeTenTakesTheFrameThatFillsEachBarUpToTen()
    {
        // Two rounds of three bars; each pass fills one bar.
        Countitems10 g = MakeTen("2");
        bool wrongDone = false;
        for (int round = 1; round <= 2; round++)
            for (int filled = 0; filled < 3; filled++)
            {
                Assert.True(SceneKit.RunUntil(() => g.game == round && g.state == "waiting"));
                // Takes any active frame that can still be clicked somewhere.
                GameObject frame = g.activeFrames.First(f => f != null && Grab(f) != null);
                // Open bars still show the backside in slot 0; a filled bar holds the dropped
                // frame there instead.
                Index[] open = g.containerBars.Select(b => b.GetComponent<Index>()).Where(b => b.varObjectArr[0].name == "backside(Clone)").ToArray();
                // The bar whose own items plus the frame's children make exactly 10, for example 7
                // and 3.
                Index bar = open.First(b => Children(b.varObjectArr[1]) + Children(frame) == 10);
                Index other = open.FirstOrDefault(b => Children(b.varObjectArr[1]) + Children(frame) != 10);
                // One wrong drop over the whole game, made only when another open bar does not
                // reach 10 with this frame.
                if (!wrongDone && other != null)
                {
                    Drag(Grab(frame).Value, other.varObjectArr[0].transform.position);
                    Assert.Equal(1, g.totalWrongClicks);
                    Assert.True(SceneKit.RunUntil(() => g.state == "waiting"));
                    wrongDone = true;
                }
                Drag(Grab(frame).Value, bar.varObjectArr[0].transform.position);
                Assert.Same(frame, bar.varObjectArr[0]);
            }
        // At least one pass had such a bar, so the wrong drop did happen.
        Assert.True(wrongDone);
        PlayedOut(() => g.starObject, 2, "Level1");
    }

    // ---- Dice ----

    static DiceMaster Dice(string masterString)
    {
        // World 4, entrance 1; the first Dice test checks stars[4][1].
        Scene(masterString, 4, 1);
        Texture2D[] faces = Enumerable.Range(1, 6).Select(n => Tex("face" + n)).ToArray();
        var g = Game<DiceMaster>();
        g.audio.clip = Host.Clip("shaking", 5f);
        foreach (string die in new[] { "die1", "die2" })
        {
            GameObject d = SceneKit.Obj(die, typeof(MeshRenderer), typeof(Index)).Sized(0.8f, 0.8f);
            d.GetComponent<Index>().tex = faces;
            d.renderer.enabled = false;
            // die1 and die2 are assigned by field name through reflection.
            typeof(DiceMaster).GetField(die).SetValue(g, d);
        }
        g.diceCup = SceneKit.Obj("cup", typeof(MeshRenderer), typeof(BoxCollider)).Sized(2f, 2.5f);
        g.diceCup.tag = "dicecup";
        g.boundaries = new Rect(-4f, -1f, 8f, 4f);
        g.rollTime = 0.3f;
        g.correctObj = Correct();
        g.wrongObj = SceneKit.Prefab("wrong", typeof(MeshRenderer), typeof(DestroyObj));
        Host.Step();
        return g;
    }

    // Presses the cup, shakes it about for a while and lets it go.
    static void Shake(GameObject cup, float seconds)
    {
        Vector3 at = cup.transform.position;
        Host.MouseDown(Host.ScreenOf(at)); Host.Step();
        // Moves the mouse once per 1/60 s of shake time, swinging x by sin(40t) and staying 0.5
        // above the cup; 0.5 s gives about 30 moves and 0.1 s about 6.
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            Host.MoveMouse(Host.ScreenOf(at + new Vector3((float)Math.Sin(t * 40f), 0.5f, 0f)));
            Host.Step();
        }
        Host.MouseUp(Host.ScreenOf(at + new Vector3(0f, 0.5f, 0f))); Host.Step();
    }

    // The number on a die's face as shown (0 when the die is not shown).
    static int Face(GameObject die) => die.renderer.enabled ? Array.IndexOf(die.GetComponent<Index>().tex, die.renderer.material.mainTexture) + 1 : 0;

    [Fact]
    public void DiceAsksTheSumOfEachRollAndGoesBackToTheMapItCameFrom()
    {
        DiceMaster g = Dice("1%2&0");
        // Set once the scene is built, so the game goes back to "Map".
        container.fromMap = true;
        // A 0.1 s shake is too short to roll the dice.
        Shake(g.diceCup, 0.1f);
        Assert.False(g.diceRolled);
        for (int roll = 1; roll <= 2; roll++)
        {
            Shake(g.diceCup, 0.5f);
            Assert.True(g.diceRolled);
            // die2 is shown only on the second roll.
            Assert.Equal(roll == 2, g.die2.renderer.enabled);
            int sum = Face(g.die1) + Face(g.die2);
            if (roll == 1)
            {
                Type(g.slideKeyboard, sum + 1);
                Assert.Equal(1, g.totalWrongClicks);
            }
            Type(g.slideKeyboard, sum);
            // After the right answer the game is no longer both rolled and active.
            Assert.False(g.diceRolled && g.activeGame);
        }
        PlayedOut(() => g.starObject, 2, "Map");
        Assert.Equal(2, GameObject.Find("Master").GetComponent<container>().stars[4][1]);
    }

    [Fact]
    public void DiceInTensModeAsksWhatTheRollLacksToTen()
    {
        DiceMaster g = Dice("1&1");
        Shake(g.diceCup, 0.5f);
        int face = Face(g.die1);
        // With a face of 5, 10 - 5 = 5 equals the face, so 6 is typed instead to get a wrong
        // answer.
        Type(g.slideKeyboard, face == 5 ? 6 : face);  // the plain sum (when it differs from what lacks to ten)
        Assert.Equal(1, g.totalWrongClicks);
        Type(g.slideKeyboard, 10 - face);
        // The right answer leaves the game inactive.
        Assert.False(g.activeGame);
    }
}
