/*
 * Plays the Labyrinth, Missingnumbers, Pairs and Puzzle minigames through clicks and drags, and
 * checks the Addition layout on its own. Each game test calls Scene with a world and an entrance,
 * builds the component's prefabs from Arts, Tex, Wrong, Right and AdditionFab, then calls
 * Host.Step once to start it. Rounds are then driven by Walk, Type, Turn or Drag, which wait for
 * the game's "waiting" state before acting. Each game makes exactly one wrong move, and
 * EndsWithTwoStars expects two stars and the next scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Labyrinth, Missing numbers, Pairs and Puzzle, each played from its masterString to the way out.
public class MinigamesTwoTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so SceneKit is reset before each one.
    /// </summary>
    public MinigamesTwoTests() { SceneKit.Reset(); }

    /// <summary>
    /// Element i is named name + i. Assertions such as "aller5(Clone)" rely on this index-to-name
    /// match.
    /// </summary>
    static GameObject[] Arts(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => SceneKit.Art(name + i)).ToArray();
    }
    /// <summary>
    /// Each call makes a new texture, so Assert.Same can tell which one a renderer shows.
    /// </summary>
    static Texture2D Tex() { return new Texture2D(4, 4, TextureFormat.ARGB32, false); }

    // The wrong-click splash (Falseclick) and the right-answer mark (DestroyObj) the games drop.
    static GameObject Wrong()
    {
        GameObject wrong = SceneKit.Prefab("wrong", typeof(Falseclick));
        wrong.GetComponent<Falseclick>().wClickFab = SceneKit.Art("splash");
        return wrong;
    }
    static GameObject Right() { return SceneKit.Prefab("right", typeof(MeshRenderer), typeof(DestroyObj)); }

    // "a + b" built from numeral prefabs (Addition), as the sum cards and puzzle pieces show it.
    static GameObject AdditionFab()
    {
        // Each of the three position transforms is parented under the addition object, so a prefab
        // copy takes them along.
        GameObject addition = SceneKit.Obj("addition", typeof(Addition));
        var sum = addition.GetComponent<Addition>();
        sum.positions = Enumerable.Range(0, 3).Select(i => { var t = SceneKit.Obj("pos" + i).transform; t.parent = addition.transform; return t; }).ToArray();
        sum.numbersAller = Arts("aller", 10);
        sum.numbersFull = Arts("full", 10);
        sum.addSign = Arts("plus", 4);
        return Host.Prefab(addition);
    }

    [Fact]
    public void AdditionWithATenKeepsItsSizeAndPlaceWhenMadeAnew()
    {
        // The copy is placed at (1, 2, 0). numbersAller is replaced with 19 numerals so values
        // from 0 to 18 have a prefab.
        var sum = ((GameObject)UnityEngine.Object.Instantiate(AdditionFab(), new Vector3(1f, 2f, 0f), Quaternion.identity)).GetComponent<Addition>();
        sum.numbersAller = Arts("aller", 19);
        Host.Step();
        // The call is repeated three times to show that each new equation replaces the last,
        // without its scale or position drifting. The scale stays 0.8, and x stays between 0.05
        // and 0.06 away from 1.
        for (int i = 0; i < 3; i++)
        {
            sum.newAddition(19, "aller", Color.white);   // one of the two is ten or more
            Assert.Equal(3, sum.equation.length);
            Assert.Equal(Vector3.one * 0.8f, sum.transform.localScale);
            Assert.InRange(Mathf.Abs(sum.transform.position.x - 1f), 0.05f, 0.06f);
        }
    }

    /// <summary>
    /// Returns the container so a test can reach components on Master, such as Masterfunctions.
    /// </summary>
    static container Scene(string masterString, int world, int entrance)
    {
        container c = SceneKit.Minigame(masterString, world, entrance);
        container.timeCriteria = 120f;
        container.abilityCriteria = 0;
        return c;
    }

    // Stars shown for one wrong answer in time, then the fade and "Unloader" toward the given scene.
    static void EndsWithTwoStars(Func<GameObject> starObject, string next)
    {
        // The star board is read through a Func because it is only created when the game ends.
        Assert.True(SceneKit.RunUntil(() => starObject() != null));
        Assert.Equal(2, starObject().GetComponent<Stars>().numberOfStars);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal(next, container.levelTransition);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Maps dots 1 to 9 onto a 3 by 3 grid in reading order, one unit apart. Dot 1 is at (-1, 1),
    /// dot 5 at (0, 0), dot 7 at (-1, -1) and dot 9 at (1, -1).
    /// </summary>
    static Vector3 Dot(int p) { return new Vector3(-1 + (p - 1) % 3, 1 - (p - 1) / 3, 0); }

    // Clicks dot p; the mini Qualedex walks there with the sprite sheet of its direction (0 up, 3 right).
    static void Walk(Labyrinth g, int p, int sheet)
    {
        Assert.True(SceneKit.RunUntil(() => g.state == "waiting"));
        SceneKit.ClickAt(Dot(p));
        // moving must be true right after the click, before any frame has run.
        Assert.True(g.moving);
        var mini = g.miniQualedex.GetComponent<Minisprite>();
        // Assert.Same identifies the direction by which of the four distinct textures is shown.
        Assert.Same(mini.sprite[sheet], g.miniQualedex.renderer.material.mainTexture);
        Assert.True(SceneKit.RunUntil(() => !g.moving));
    }

    [Fact]
    public void LabyrinthWalksTheDotsInOrderDrawingTheLine()
    {
        Scene("1%2%3&5%0 7%4%1%2&13%4", 1, 3);
        var dots = new Transform[9];
        for (int i = 0; i < 9; i++)
            dots[i] = SceneKit.Obj("dot" + (i + 1), typeof(BoxCollider), typeof(Index)).At(Dot(i + 1).x, Dot(i + 1).y).Sized(0.5f, 0.5f).transform;
        GameObject mini = SceneKit.Prefab("miniQualedex", typeof(MeshRenderer), typeof(AudioSource), typeof(Minisprite));
        var sprite = mini.GetComponent<Minisprite>();
        // Four separate textures let Walk tell the direction sheets apart.
        sprite.sprite = new[] { Tex(), Tex(), Tex(), Tex() };
        sprite.frames = new[] { 4f, 4f, 4f, 4f };
        sprite.playSpeed = new[] { 8f, 8f, 8f, 8f };
        var g = SceneKit.Obj("Labyrinth", typeof(MeshRenderer), typeof(Labyrinth)).GetComponent<Labyrinth>();
        g.positions = dots;
        g.miniQualedexPrefab = mini.transform;
        g.pointPrefabs = Arts("point", 16);
        g.allerPrefabs = Arts("aller", 13);
        g.startarrowFab = SceneKit.Art("startarrow");
        g.endcrossFab = SceneKit.Art("endcross");
        g.guideObj = SceneKit.Obj("guide").At(0, 3);
        g.bricks = g.rocks = g.hedges = Tex();
        g.correctObject = Right();
        g.wrongObject = Wrong();
        g.tutorialSlides = SceneKit.Art("slides");
        g.aniObject = SceneKit.Qualedex();
        g.starObjectFab = SceneKit.StarBoard();
        Host.Step();
        Assert.Equal(Dot(1), g.miniQualedex.position);
        Assert.Equal("aller5(Clone)", g.currentNumber.name);

        // Dot 5 is not adjacent in the path, so clicking it counts the round's only wrong click.
        SceneKit.ClickAt(Dot(5));           // not the next dot
        Assert.Equal(1, g.totalWrongClicks);
        foreach (int p in new[] { 2, 3 })
        {
            // Dots 1, 2 and 3 lie along y 1 with x increasing, so both steps use sheet 3.
            Walk(g, p, 3);
            Assert.Equal(Dot(p), g.miniQualedex.position);
            // Reaching a dot hides the renderer of that dot's varObject.
            Assert.False(dots[p - 1].GetComponent<Index>().varObject.renderer.enabled);
        }
        // Eight vertices make two line pieces of four vertices each, one for each step walked.
        Assert.Equal(8, g.meshObject.GetComponent<MeshFilter>().mesh.vertices.Length);   // two line pieces

        Assert.True(SceneKit.RunUntil(() => g.currentGame == 2 && g.state == "waiting"));
        Assert.Equal(Dot(7), g.miniQualedex.position);
        Assert.Equal("point13(Clone)", g.currentNumber.name);
        // The line mesh is emptied for round two.
        Assert.Empty(g.meshObject.GetComponent<MeshFilter>().mesh.vertices);
        // From dot 7 the walk goes up to dot 4 and then dot 1 on sheet 0, then right to dot 2 on
        // sheet 3.
        Walk(g, 4, 0);
        Walk(g, 1, 0);
        Walk(g, 2, 3);
        Assert.Equal(1, g.totalWrongClicks);
        EndsWithTwoStars(() => g.starObject, "Level2");
    }

    // The slide keyboard as Master's keyboardFabs hold it: a Numberboard with keys 0-10.
    static GameObject Keyboard()
    {
        GameObject board = SceneKit.Prefab("keyboard", typeof(Numberboard));
        board.transform.position = new Vector3(0, -3.5f, 0);
        // Eleven keys for the numbers 0 to 10, at y -3.5, with x running from -4.5 up to 4.5 in
        // 0.9 steps.
        for (int d = 0; d <= 10; d++)
        {
            GameObject key = SceneKit.Obj("key" + d, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index), typeof(Keyfade)).At(-4.5f + d * 0.9f, -3.5f).Sized(0.8f, 0.8f);
            key.tag = "keyboard";
            key.GetComponent<Index>().index = d;
            key.transform.parent = board.transform;
            Host.Prefab(key);
        }
        return board;
    }

    static void Type(GameObject keyboard, int number)
    {
        SceneKit.ClickOn(keyboard.transform.Find("key" + number).gameObject);
        Host.Step();
    }

    [Fact]
    public void MissingNumbersFillsTheGapsTypedOnTheKeyboard()
    {
        container c = Scene("3%4%5%6&7%8%9 1%0%1%1&1%1%0", 0, 1);
        GameObject keyboard = Keyboard();
        // All three keyboard entries refer to the same board.
        c.GetComponent<Masterfunctions>().keyboardFabs = new[] { keyboard, keyboard, keyboard };
        var cells = new GameObject[10];
        for (int n = 0; n < 10; n++)
        {
            cells[n] = SceneKit.Prefab("cell" + n, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index)).Sized(0.8f, 0.8f);
            cells[n].tag = "field";
            cells[n].GetComponent<Index>().index = n;
            // Each cell has two textures. tex[1] is shown while the cell is a gap, and tex[0] once
            // it is filled correctly.
            cells[n].GetComponent<Index>().tex = new[] { Tex(), Tex() };
        }
        var g = SceneKit.Obj("Missingnumbers", typeof(AudioSource), typeof(Missingnumbers)).GetComponent<Missingnumbers>();
        g.gridFabs = cells;
        g.activeAura = SceneKit.Obj("aura", typeof(MeshRenderer));
        g.tickSound = Host.Clip("tick", 0.1f);
        g.unTickSound = Host.Clip("untick", 0.1f);
        g.lockedSelectionSound = Host.Clip("locked", 0.1f);
        g.correctClick = Right();
        g.wrongClick = Wrong();
        g.tutorialSlides = SceneKit.Art("slides");
        g.aniObject = SceneKit.Qualedex();
        g.starObjectFab = SceneKit.StarBoard();
        Host.Step();
        GameObject gap = (GameObject)g.sceneObjects[1];
        Assert.Equal(4, gap.GetComponent<Index>().index);
        Assert.Same(cells[4].GetComponent<Index>().tex[1], gap.renderer.material.mainTexture);

        // Clicking the gap turns the aura on. A wrong key leaves the gap texture alone, and the
        // right key shows tex[0] and turns the aura off.
        SceneKit.ClickOn(gap);
        Assert.True(g.activeAura.renderer.enabled);
        Type(g.slideKeyboard, 5);
        Assert.Equal(1, g.totalWrongClicks);
        Assert.Same(cells[4].GetComponent<Index>().tex[1], gap.renderer.material.mainTexture);
        Type(g.slideKeyboard, 4);
        Assert.Same(cells[4].GetComponent<Index>().tex[0], gap.renderer.material.mainTexture);
        Assert.False(g.activeAura.renderer.enabled);

        Assert.True(SceneKit.RunUntil(() => g.currentGame == 2 && g.state == "waiting"));
        gap = (GameObject)g.sceneObjects[2];
        Assert.Equal(9, gap.GetComponent<Index>().index);
        SceneKit.ClickOn(gap);
        Type(g.slideKeyboard, 9);
        EndsWithTwoStars(() => g.starObject, "Level1");
    }

    static void Turn(Pairs g, int card)
    {
        SceneKit.ClickOn(g.cards[card]);
        // "ending" is also accepted, because the last pair of the last round leads there instead
        // of back to "waiting".
        Assert.True(SceneKit.RunUntil(() => g.state == "waiting" || g.state == "ending"));
    }

    [Fact]
    public void PairsTakesOffTwoCardsOfEqualValue()
    {
        Scene("6%0%1%3&6%3%4%3", 2, 0);
        var g = SceneKit.Obj("Pairs", typeof(Pairs)).GetComponent<Pairs>();
        g.cardholderFab = SceneKit.Prefab("cardholder", typeof(Index), typeof(AudioSource), typeof(Turncard));
        g.backsideFab = SceneKit.Prefab("backside", typeof(MeshRenderer), typeof(BoxCollider)).Sized(1f, 1.4f);
        g.backsideFab.tag = "field";
        g.handFabs = Arts("hand", 9);
        g.numberFabs = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            g.numberFabs[i] = SceneKit.Obj("numeral" + (i + 1), typeof(MeshRenderer));
            SceneKit.Obj("digits", typeof(MeshRenderer)).transform.parent = g.numberFabs[i].transform;
            Host.Prefab(g.numberFabs[i]);
        }
        g.cardFrontFab = SceneKit.Art("front");
        g.additionFab = AdditionFab();
        g.gameScales = new[] { 1f, 0.8f, 0.7f };
        g.margin = 0.2f;
        g.correctObject = Right();
        g.tutorialSlides = SceneKit.Art("slides");
        g.aniObject = SceneKit.Qualedex();
        g.starObjectFab = SceneKit.StarBoard();
        Host.Step();
        // cards[i] and cards[i + 3] both hold 3 - i: hand and numeral, then sum and ten's complement
        Assert.Equal(new[] { 3, 2, 1, 3, 2, 1 }, g.cards.Select(k => k.GetComponent<Index>().index));
        Assert.Equal("numeral3(Clone)", g.cards[3].GetComponent<Index>().varObjectArr[1].name);

        // Cards 0 and 1 hold 3 and 2. They do not match, so both stay on the table and one wrong
        // click is counted.
        Turn(g, 0);
        Turn(g, 1);
        Assert.Equal(1, g.totalWrongClicks);
        Assert.All(g.cards, k => Assert.NotNull(k));
        // Each matching pair is cards[i] and cards[i + 3], turned here in the order 2, 0, 1.
        foreach (int i in new[] { 2, 0, 1 })
        {
            Turn(g, i);
            Turn(g, i + 3);
        }
        Assert.Equal(2, g.gameCount);
        Assert.Equal(3, g.cards[0].GetComponentInChildren<Addition>().result);
        // In round two, a card with sum 3 pairs with numeral 7, since 3 + 7 makes ten.
        Assert.Equal("numeral7(Clone)", g.cards[3].GetComponent<Index>().varObjectArr[1].name);
        foreach (int i in new[] { 0, 1, 2 })
        {
            Turn(g, i);
            Turn(g, i + 3);
        }
        Assert.Equal(1, g.totalWrongClicks);
        EndsWithTwoStars(() => g.starObject, "Level3");
    }

    static void Drag(Puzzle g, GameObject box, GameObject piece)
    {
        Assert.True(SceneKit.RunUntil(() => g.state == "waiting"));
        // Each drag waits for "waiting". It then presses on the dot box, moves to the piece and
        // releases on it, with one frame after each event.
        Host.MouseDown(Host.ScreenOf(box));
        Host.Step();
        Host.MoveMouse(Host.ScreenOf(piece));
        Host.Step();
        Host.MouseUp(Host.ScreenOf(piece));
        Host.Step();
    }

    [Fact]
    public void PuzzleTakesDotBoxesOntoTheirPiecesAndGoesBackToTheMap()
    {
        Scene("0%0%0%0&0%5%1%1", 4, 2);
        container.fromMap = true;
        GameObject bg = SceneKit.Prefab("bg", typeof(Index));
        var picture = SceneKit.Obj("picture", typeof(MeshRenderer), typeof(Index));
        picture.GetComponent<Index>().tex = new[] { Tex(), Tex() };
        picture.transform.parent = bg.transform;
        var spots = new[] { SceneKit.Obj("spot0").At(-1.5f, 1), SceneKit.Obj("spot1").At(1.5f, 1) };
        foreach (GameObject s in spots) s.transform.parent = bg.transform;
        Host.Prefab(bg);
        bg.GetComponent<Index>().index = 2;
        bg.GetComponent<Index>().varObject = picture;
        bg.GetComponent<Index>().varTransforms = spots.Select(s => s.transform).ToArray();
        var g = SceneKit.Obj("Puzzle", typeof(AudioSource), typeof(Puzzle)).GetComponent<Puzzle>();
        g.BGFabs = new[] { bg };
        g.pieceFabs = new[] { SceneKit.Prefab("piece", typeof(MeshRenderer), typeof(Index)) };
        // Nine dot boxes, one for each value. Box prefab i carries Index i + 1 and the tag
        // "field".
        g.dotboxFabs = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            g.dotboxFabs[i] = SceneKit.Prefab("dots" + (i + 1), typeof(MeshRenderer), typeof(BoxCollider), typeof(Index));
            g.dotboxFabs[i].tag = "field";
            g.dotboxFabs[i].GetComponent<Index>().index = i + 1;
        }
        // Two box start positions at y -2.5, each below a picture spot at x -1.5 or 1.5.
        g.dotboxPositions = new[] { SceneKit.Obj("box0").At(-1.5f, -2.5f).transform, SceneKit.Obj("box1").At(1.5f, -2.5f).transform };
        g.fontFabs = Arts("font", 9);
        g.additionFab = AdditionFab();
        g.outerBounds = new Rect(-5, -4, 10, 8);
        g.returnSound = Host.Clip("return", 0.2f);
        g.correctFab = Right();
        g.wrongFab = Wrong();
        g.tutorialSlides = SceneKit.Art("slides");
        g.aniObject = SceneKit.Qualedex();
        g.starObjectFab = SceneKit.StarBoard();
        Host.Step();
        // the box below a spot fits the piece on it
        Assert.Equal(g.currentPieces.Select(p => p.GetComponent<Index>().index), g.currentBoxes.Select(b => b.GetComponent<Index>().index));

        // A wrong drop sends the box back to where it started, which the test checks against this
        // saved position.
        Vector3 home = g.currentBoxes[0].transform.position;
        Drag(g, g.currentBoxes[0], g.currentPieces[1]);
        Assert.Equal(1, g.totalWrongClicks);
        Assert.True(SceneKit.RunUntil(() => g.state == "waiting"));
        Assert.Equal(home, g.currentBoxes[0].transform.position);
        Drag(g, g.currentBoxes[0], g.currentPieces[0]);
        // A correct drop clears the piece's slot in currentPieces.
        Assert.Null(g.currentPieces[0]);
        Drag(g, g.currentBoxes[1], g.currentPieces[1]);

        Assert.True(SceneKit.RunUntil(() => g.gameCount == 2 && g.state == "waiting"));
        for (int k = 0; k < 2; k++)     // sums on the pieces, boxes that make ten with them
        {
            // In round two each piece shows a sum equal to its index, and its box holds the number
            // that makes ten with it. For example, a piece of 4 goes with a box of 6.
            Index piece = g.currentPieces[k].GetComponent<Index>();
            Assert.Equal(piece.index, piece.varObject.GetComponent<Addition>().result);
            Assert.Equal(10, piece.index + g.currentBoxes[k].GetComponent<Index>().index);
        }
        GameObject second = g.currentPieces[1];
        Drag(g, g.currentBoxes[1], g.currentPieces[1]);
        // Unity's overloaded == is used here, because the test keeps its own reference to the
        // piece after it is destroyed.
        Assert.True(second == null);
        Drag(g, g.currentBoxes[0], g.currentPieces[0]);
        Assert.Equal(1, g.totalWrongClicks);
        EndsWithTwoStars(() => g.starObject, "Map");
        // Ending a game started from the map clears fromMap again.
        Assert.False(container.fromMap);
    }
}
