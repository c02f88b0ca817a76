/*
 * Plays four minigames from their start to the star board by clicking, dragging and typing, then
 * reads the game scripts' public fields. Each test first calls Scene, which sets up the master
 * string, the criteria and Master's number keyboard. It then wires the game object's prefabs, and
 * the first Host.Step starts the game. Type and Drag drive input at world positions. Parented
 * builds the fields the games read. Every test ends in EndsWithStars, which waits for the star
 * board and the move back to the level.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Matchstick, Find items, Mirror and Compare (Story), each played to its end through the stand-in's input.
public class MinigamesFourTests
{
    // Reset's re-run of type initializers leaves statics as they were on .NET 10: the help is heard anew in every test.
    public MinigamesFourTests() { SceneKit.Reset(); }

    // The minigame scene in world 1 (its level is "Level2"), with Master's number keyboard: keys 0..10 on a Numberboard.
    static void Scene(string masterString)
    {
        // World 1, entrance 3: EndsWithStars later reads the stored stars from stars[1][3].
        SceneKit.Minigame(masterString, 1, 3);
        container.timeCriteria = 120f;
        container.abilityCriteria = 0;
        GameObject board = SceneKit.Obj("numberboard", typeof(Numberboard)).At(0, -4.2f, -1f);
        // Eleven keys, indexes 0 to 10, laid out by Key, so key k sits at x = -5 + k (key 0 at -5,
        // key 10 at 5).
        for (int k = 0; k <= 10; k++)
        {
            GameObject key = SceneKit.Obj("key" + k, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index), typeof(Keyfade)).Sized(0.9f, 0.9f);
            key.tag = "keyboard";
            key.GetComponent<Index>().index = k;
            key.transform.parent = board.transform;
            key.At(Key(k).x, Key(k).y, -1f);
        }
        // Master is given only this one board, as a prefab.
        GameObject.Find("Master").GetComponent<Masterfunctions>().keyboardFabs = new[] { Host.Prefab(board) };
    }

    /// <summary>
    /// Key(n) is both where key n is laid out and where Type clicks, so the two must change
    /// together.
    /// </summary>
    static Vector3 Key(int n) { return new Vector3(-5f + n, -4.2f, 0f); }
    /// <summary>
    /// The two steps after the click let the game handle the press before the caller's asserts run.
    /// </summary>
    static void Type(int n) { SceneKit.ClickAt(Key(n)); Host.Steps(2); }

    /// <summary>
    /// A press, one move and a release, with a step after each, so the game sees pick-up, drag and
    /// drop in separate frames.
    /// </summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        Host.MouseDown(Host.ScreenOf(from)); Host.Step();
        Host.MoveMouse(Host.ScreenOf(to)); Host.Step();
        Host.MouseUp(Host.ScreenOf(to)); Host.Steps(2);
    }

    /// <summary>
    /// Returns the child so that callers can chain on it, as the Select calls do to collect its
    /// transform.
    /// </summary>
    static GameObject Parented(GameObject child, GameObject parent, float x, float y, float z = 0f)
    {
        child.transform.parent = parent.transform;
        return child.At(x, y, z);
    }

    // The stars shown, then the fade and "Unloader" asked for, on the way back to the level.
    static void EndsWithStars(Func<GameObject> starObject, int stars)
    {
        // Each check waits through RunUntil before it reads, since the board and the scene change
        // come only after the game's own delays.
        Assert.True(SceneKit.RunUntil(() => starObject() != null));
        Assert.Equal(stars, starObject().GetComponent<Stars>().numberOfStars);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal("Level2", container.levelTransition);
        // The stars are also stored on Master's container at [world][entrance], which matches
        // Scene's 1 and 3.
        Assert.Equal(stars, GameObject.Find("Master").GetComponent<container>().stars[1][3]);
    }

    /// <summary>
    /// A blank texture for Index.tex and squareTextures; no assert looks at its content.
    /// </summary>
    static Texture2D Tex() { return new Texture2D(200, 100, TextureFormat.ARGB32, false); }

    [Fact]
    public void MatchstickSticksSnapToTheFigureAndTheCountIsTyped()
    {
        Scene("0%1");
        var figures = new GameObject[2];
        // Two figures: figure f has index 3 + f and 3 + f pieces, so the first asks for 3 and the
        // second for 4.
        for (int f = 0; f < 2; f++)
        {
            GameObject figure = SceneKit.Obj("figure" + f, typeof(Index));
            figure.GetComponent<Index>().index = 3 + f;
            for (int p = 0; p < 3 + f; p++)
                Parented(SceneKit.Obj("piece" + p), figure, p * 1.2f - 1.5f, 0f).transform.rotation = Quaternion.Euler(0, 0, 30 + 40 * p);
            figures[f] = Host.Prefab(figure);
        }
        GameObject ruler = SceneKit.Prefab("ruler", typeof(MeshRenderer), typeof(BoxCollider), typeof(Ruler)).Sized(0.3f, 0.3f);
        ruler.tag = "ruler";
        // The box the sticks are dragged from; the first Drag starts at its position (-5, 2).
        SceneKit.Obj("matchbox", typeof(BoxCollider)).At(-5f, 2f).tag = "box";
        GameObject game = SceneKit.Obj("Matchstick", typeof(AudioSource), typeof(Matchstick));
        var m = game.GetComponent<Matchstick>();
        m.figures = figures;
        m.rulerFab = ruler;
        m.paper = SceneKit.Obj("paper").At(1f, 1f).transform;
        m.wrongObject = SceneKit.Art("wrong");
        m.correctObject = SceneKit.Art("right");
        m.tutorialSlides = SceneKit.Art("slides");
        m.matchOnPaperSound = Host.Clip("match", 0.2f);
        m.aniObject = SceneKit.Qualedex();
        m.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        // A stick dragged from the box turns to the piece it is laid near, and back when taken away.
        Transform piece = m.currentFigure.transform.Find("piece1");
        // The drop lands 0.2 to the right of piece1, near it but not on its centre.
        Drag(new Vector3(-5f, 2f), piece.position + new Vector3(0.2f, 0f));
        Host.Run(1f);
        // rulers holds each stick taken from the box; its length later checks that the moved stick
        // is still the only one.
        GameObject stick = (GameObject)m.rulers[0];
        Assert.True(Quaternion.Angle(piece.rotation, stick.transform.rotation) < 0.5f);
        // Dragged away to (-2, -2), the stick must go back to identity rotation while it stays in
        // the list.
        Drag(stick.transform.position, new Vector3(-2f, -2f));
        Host.Run(1f);
        Assert.True(Quaternion.Angle(Quaternion.identity, stick.transform.rotation) < 0.5f);
        Assert.Equal(1, m.rulers.length);

        // Typing 5 while the figure has 3 pieces counts as one wrong click; 3 then moves on to the
        // figure with index 4.
        Type(5);
        Assert.Equal(1, m.totalWrongClicks);
        Type(3);
        Assert.True(SceneKit.RunUntil(() => m.currentFigure.GetComponent<Index>().index == 4));
        Host.Step();
        // The stick laid for the first figure is destroyed once the next figure shows; a destroyed
        // Unity object compares equal to null.
        Assert.True(stick == null);
        Assert.Equal(0, m.rulers.length);
        // 4 answers the second figure and ends the game; two stars are expected.
        Type(4);
        EndsWithStars(() => m.starObject, 2);
    }

    [Fact]
    public void FindItemsAsksTheCountsInOrder()
    {
        Scene("0");
        GameObject game = SceneKit.Obj("Findstuff", typeof(Findstuff));
        var f = game.GetComponent<Findstuff>();
        f.bgFabs = new[] { SceneKit.Art("picture") };
        f.gameOneItemFabs = new[] { SceneKit.Art("apples"), SceneKit.Art("pears") };
        // The counts asked, in item order: 3 for apples, then 5 for pears.
        f.gameOneRules = new[] { 3, 5 };
        f.squareFab = SceneKit.Art("square");
        f.squareTextures = new[] { Tex() };
        f.wrongObject = SceneKit.Art("wrong");
        f.correctObject = SceneKit.Art("right");
        f.tutorialSlides = SceneKit.Art("slides");
        f.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        Assert.Equal("apples(Clone)", f.currentItem.name);
        // A wrong count keeps the same item on show and adds one wrong click.
        Type(5);
        Assert.Equal(1, f.totalWrongClicks);
        Assert.Equal("apples(Clone)", f.currentItem.name);
        Type(3);
        Assert.Equal("pears(Clone)", f.currentItem.name);
        // 5 answers the pears and ends the game.
        Type(5);
        EndsWithStars(() => f.starObject, 2);
    }

    [Fact]
    public void MirrorPiecesAreDraggedOntoTheirSlots()
    {
        Scene("0%1%2&1%3");
        GameObject gameField = SceneKit.Obj("gamefield", typeof(Index));
        // Eight place transforms in two columns (x = -4 and -2.5) and four rows, from y = 3 down
        // in steps of 1.5; the item field uses the same grid at x = 2 and 3.5.
        gameField.GetComponent<Index>().varTransforms = Enumerable.Range(0, 8)
            .Select(k => Parented(SceneKit.Obj("place" + k), gameField, -4f + (k % 2) * 1.5f, 3f - (k / 2) * 1.5f).transform).ToArray();
        GameObject itemField = SceneKit.Obj("itemfield", typeof(Index));
        itemField.GetComponent<Index>().varTransforms = Enumerable.Range(0, 8)
            .Select(k => Parented(SceneKit.Obj("spot" + k), itemField, 2f + (k % 2) * 1.5f, 3f - (k / 2) * 1.5f).transform).ToArray();
        Host.Prefab(gameField); Host.Prefab(itemField);
        Func<string, string, GameObject> piece = (name, tag) =>
        {
            GameObject p = SceneKit.Prefab(name, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index));
            p.tag = tag;
            p.GetComponent<Index>().tex = new[] { Tex() };
            return p;
        };
        GameObject game = SceneKit.Obj("Mirror", typeof(AudioSource), typeof(Mirror));
        var m = game.GetComponent<Mirror>();
        // Both rounds use the same field prefabs.
        m.gameFieldFabs = new[] { gameField, gameField };
        m.itemFieldFabs = new[] { itemField, itemField };
        // 17 left and 17 right pieces; right piece i has Index.index = i, which item() uses to
        // find a piece by its number.
        m.leftsideFabs = Enumerable.Range(0, 17).Select(i => SceneKit.Prefab("left" + i, typeof(MeshRenderer), typeof(Index))).ToArray();
        foreach (GameObject left in m.leftsideFabs) left.GetComponent<Index>().tex = new[] { Tex() };
        m.rightsideFabs = Enumerable.Range(0, 17).Select(i => piece("right" + i, "field")).ToArray();
        for (int i = 0; i < 17; i++) m.rightsideFabs[i].GetComponent<Index>().index = i;
        m.greyFieldFab = piece("grey", "drawing");
        m.emptyFieldCollider = piece("empty", "drawing");
        m.wrongFab = SceneKit.Art("wrong");
        m.snapSound = Host.Clip("snap", 0.2f);
        m.tutorialSlides = SceneKit.Art("slides");
        m.aniObject = SceneKit.Qualedex();
        m.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        // item(i) is the piece on show with index i; slot(n) is varTransforms[2n + 1], the
        // right-hand column of row n (places 1, 3, 5 and 7).
        Func<int, GameObject> item = i => m.currentItemField.GetComponent<Index>().varObjectArr.First(o => o != null && o.GetComponent<Index>().index == i);
        Func<int, Vector3> slot = n => m.currentGameField.GetComponent<Index>().varTransforms[n * 2 + 1].position;

        // Round 1 (mirrored drawings on grey slots): a wrong piece goes back to its place.
        Assert.Equal(2, m.currentItemField.GetComponent<Index>().varObjectArr.Count(o => o != null));
        // Piece 2 dropped on slot 0 is wrong: one wrong click, and once the state is back to
        // "waiting" the piece is at its starting place again.
        Vector3 home = item(2).transform.position;
        Drag(home, slot(0));
        Assert.Equal(1, m.totalWrongClicks);
        Assert.True(SceneKit.RunUntil(() => m.state == "waiting"));
        Assert.Equal(home, item(2).transform.position);
        GameObject one = item(1);
        Drag(one.transform.position, slot(0));
        // Piece 1 on slot 0 snaps exactly onto the slot in x and y; z is left out of the check.
        Assert.Equal((Vector2)slot(0), (Vector2)one.transform.position);
        // Piece 2 on slot 1 completes round 1.
        Drag(item(2).transform.position, slot(1));

        // Round 2 (empty slots): its piece among seven others from the harder items.
        Assert.True(SceneKit.RunUntil(() => m.gameCount == 2 && m.state == "waiting"));
        Host.Step();
        // The pieces of round 1 are destroyed when round 2 is set up.
        Assert.True(one == null);
        GameObject[] shown = m.currentItemField.GetComponent<Index>().varObjectArr;
        // Eight distinct indexes, and every piece after the first has an index from 10 to 16.
        Assert.Equal(8, shown.Select(o => o.GetComponent<Index>().index).Distinct().Count());
        Assert.All(shown.Skip(1), o => Assert.True(o.GetComponent<Index>().index >= 10));
        // Piece 3 on slot 0 answers round 2 and ends the game.
        Drag(item(3).transform.position, slot(0));
        EndsWithStars(() => m.starObject, 2);
    }

    [Fact]
    public void CompareWaitsForTheHelpThenAsksForTheBoxToClick()
    {
        Scene("4%3");
        // Seeding UnityEngine.Random makes the questions drawn the same on every run; the final
        // check that all three kinds come up in four rounds rests on this.
        UnityEngine.Random.seed = 1;
        Func<string, GameObject> box = name =>
        {
            GameObject b = SceneKit.Obj(name, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index)).Sized(4f, 4f);
            b.tag = "field";
            // Fourteen spots per box: two rows of seven at y = 1 and y = -1, with x from -1.5 to
            // 1.5 in steps of 0.5.
            b.GetComponent<Index>().varTransforms = Enumerable.Range(0, 14)
                .Select(k => Parented(SceneKit.Obj("spot" + k), b, -1.5f + (k % 7) * 0.5f, k < 7 ? 1f : -1f).transform).ToArray();
            return Host.Prefab(b);
        };
        GameObject game = SceneKit.Obj("Story", typeof(AudioSource), typeof(Story));
        var s = game.GetComponent<Story>();
        s.sizeBGFab = box("sizebox");
        s.amountBGFab = box("amountbox");
        s.equalBGFab = box("equalbox");
        s.positions = new[] { new Vector3(-3f, 0f, 0f), new Vector3(3f, 0f, 0f) };
        s.tallFabs = new[] { SceneKit.Art("tall0"), SceneKit.Art("tall1") };
        s.smallFabs = new[] { SceneKit.Art("small0"), SceneKit.Art("small1") };
        s.itemFabs = new[] { SceneKit.Art("item0"), SceneKit.Art("item1") };
        s.itemScale = 1f;
        s.waitTime = 0.5f;
        s.audioItems = SceneKit.Clips("voice", 5);   // smaller, taller, fewer, more, equal
        s.correctFab = SceneKit.Art("right");
        s.wrongFab = SceneKit.Art("wrong");
        s.tutorialSlides = SceneKit.Art("slides");
        s.aniObject = SceneKit.Qualedex();
        s.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        // The first question only after the help has been heard (a second of delay, then half a second of help).
        Assert.True(GameObject.Find("helpAudio").audio.isPlaying);
        Assert.True(SceneKit.RunUntil(() => s.currentBGleft != null));
        Assert.True(Time.time >= 1.5f);
        Assert.True(s.totalTime < 0.1f);   // the time for the stars runs from the first question on

        // Collects each round's voice clip, so that the end can check which kinds of question were
        // asked.
        var asked = new System.Collections.Generic.HashSet<string>();
        for (int round = 0; round < 4; round++)
        {
            Assert.True(SceneKit.RunUntil(() => s.state == "waiting" && s.currentBGleft != null));
            // The question is the last "voice" clip played; its number is its index in audioItems.
            string voice = Host.Played.Last(n => n.StartsWith("voice"));
            asked.Add(voice);
            // Which box the voice asks for, read from what the boxes show.
            Func<GameObject, float> measure = b =>
            {
                Index i = b.GetComponent<Index>();
                // Size questions: 1 for the box showing a tall figure, 0 for the other.
                if (voice == "voice0" || voice == "voice1") return i.varObject.name.StartsWith("tall") ? 1 : 0;
                // Equal question: 1 for the box with as many items above y = 0 as below it, 0
                // otherwise.
                if (voice == "voice4") return i.varObjectArr.Count(o => o.transform.position.y > 0) == i.varObjectArr.Count(o => o.transform.position.y < 0) ? 1 : 0;
                // Amount questions: the number of items in the box.
                return i.varObjectArr.Length;
            };
            float left = measure(s.currentBGleft), right = measure(s.currentBGright);
            Assert.NotEqual(left, right);
            // voice0 and voice2 ask for the smaller measure and the other three for the larger;
            // for voice4, for example, the box that measures 1 is the equal one.
            bool pickLeft = voice == "voice0" || voice == "voice2" ? left < right : left > right;
            GameObject pick = pickLeft ? s.currentBGleft : s.currentBGright;
            // Only round 0 clicks the wrong box first, so exactly one wrong click is counted.
            if (round == 0)
            {
                SceneKit.ClickOn(pickLeft ? s.currentBGright : s.currentBGleft);
                Assert.Equal(1, s.totalWrongClicks);
            }
            SceneKit.ClickOn(pick);
            // After a right answer the game leaves "waiting" at once.
            Assert.NotEqual("waiting", s.state);
        }
        // Maps each voice to size, amount or equal; all three kinds must come up within the four
        // rounds.
        Assert.Equal(3, asked.Select(v => v == "voice4" ? "equal" : v == "voice0" || v == "voice1" ? "size" : "amount").Distinct().Count());
        EndsWithStars(() => s.starObject, 2);
    }
}
