/*
 * Plays the Sequence, Sorting, three-in-one and Coins minigames from start to finish and checks
 * the outcome. Each test builds its scene from a masterString with Scene, then assigns the game
 * component's prefabs and fields by hand. One Host.Step starts the game. Rounds are then played
 * through Drag or SceneKit.ClickOn, with assertions on the component's public state. Each test
 * that runs to the end makes exactly one wrong move. Ends then waits for the star board, expects
 * two stars, and checks the next scene named in container.levelTransition.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Sequence, Sorting, 3-in-1 and Coins, each played through the stand-in's input to its end.
public class MinigamesThreeTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset and the reseeding run before each
    /// test and no scene state leaks between tests.
    /// </summary>
    public MinigamesThreeTests()
    {
        SceneKit.Reset();
        // A fixed seed makes UnityEngine.Random produce the same layouts on every run, so the
        // items and positions these tests find are repeatable.
        UnityEngine.Random.seed = 7;
    }

    /// <summary>
    /// The entrance argument of SceneKit.Minigame is always 1 here; only the world varies between
    /// tests.
    /// </summary>
    static void Scene(string masterString, int world = 0)
    {
        SceneKit.Minigame(masterString, world, 1);
        // These are static fields on container. They are set after the scene is built and before
        // the first step, so the game reads them when it starts.
        container.timeCriteria = 120f;
        container.abilityCriteria = 0;
    }

    /// <summary>
    /// The BoxCollider lets the raycast in Visible and the game's own clicks hit the piece. The tag
    /// "shape" is set on the prefab, so every copy carries it.
    /// </summary>
    static GameObject Piece(string name, float size)
    {
        GameObject go = SceneKit.Prefab(name, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index)).Sized(size, size);
        go.tag = "shape";
        return go;
    }

    // A point of the object the camera's ray hits first, so a click there reaches it.
    static Vector3 Visible(GameObject go)
    {
        // Tries offsets from -0.3 to 0.3 in 0.1 steps around the centre. It returns the first
        // point whose ray from the main camera hits this object's own transform. A hit on an
        // object lying in front does not count, and neither does a hit on a child collider.
        for (float dx = -0.3f; dx <= 0.3f; dx += 0.1f)
            for (float dy = -0.3f; dy <= 0.3f; dy += 0.1f)
            {
                Vector3 p = go.transform.position + new Vector3(dx, dy, 0f);
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Host.ScreenOf(p)), out hit) && hit.transform == go.transform) return p;
            }
        // If no point is found, the test fails here instead of clicking whatever happens to cover
        // the object.
        throw new Exception(go.name + " is hidden");
    }

    // A part of a prefab built in place: at (x, y) under parent, with a renderer.
    static GameObject Part(GameObject parent, string name, float x, float y, float size, string tag, params Type[] types)
    {
        // The MeshRenderer always comes first, followed by any extra component types the caller
        // passes. Every part sits at z -0.1.
        GameObject go = SceneKit.Obj(name, new[] { typeof(MeshRenderer) }.Concat(types).ToArray()).At(x, y, -0.1f).Sized(size, size);
        go.tag = tag;
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Each input event gets its own frame, so the game sees the press, the move and the release
    /// separately. The two steps after release give it time to handle the drop before the caller
    /// asserts.
    /// </summary>
    static void Drag(GameObject go, Vector3 to)
    {
        Host.MouseDown(Host.ScreenOf(Visible(go)));
        Host.Step();
        Host.MoveMouse(Host.ScreenOf(to));
        Host.Step();
        // Releasing at Input.mousePosition drops at the point the mouse was last moved to, which
        // is the target.
        Host.MouseUp(Input.mousePosition);
        Host.Steps(2);
    }

    /// <summary>
    /// starObject is passed as a Func because the star board only exists once the game ends, so it
    /// has to be read again on every poll.
    /// </summary>
    static void Ends(Func<GameObject> starObject, string level)
    {
        Assert.True(SceneKit.RunUntil(() => starObject() != null));
        Assert.Equal(2, starObject().GetComponent<Stars>().numberOfStars);
        // The run waits until "Unloader" is among the loaded levels. Only then does it compare
        // levelTransition with the expected scene name.
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal(level, container.levelTransition);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SequenceShorterThanTenFilledInTwoRounds()
    {
        Scene("0%1%2%0%1&2%1%0 1%1%1%0%0&0%1%1");
        var s = SceneKit.Obj("Sequence", typeof(AudioSource), typeof(Sequence)).GetComponent<Sequence>();
        // Ten slot transforms at y 2, with x running from -4.5 to 4.5 in steps of 1. Slot z is
        // where the candy for currentGame[z] is dropped.
        s.positions = Enumerable.Range(0, 10).Select(i => SceneKit.Obj("pos" + i).At(-4.5f + i, 2f).transform).ToArray();
        s.fields = new[] { Piece("gap", 0.8f), Piece("holder", 0.6f) };
        s.fields[1].GetComponent<Index>().index = 1;
        s.candyFabs = Enumerable.Range(0, 3).Select(k => SceneKit.Prefab("candy" + k, typeof(MeshRenderer), typeof(Index))).ToArray();
        // Candy prefab k carries Index k + 1. So the candy for value v has index v + 1, which is
        // why the candy helper subtracts 1. For example, candy2 has index 3.
        for (int k = 0; k < 3; k++) s.candyFabs[k].GetComponent<Index>().index = k + 1;
        // The rect starts at (-6, -4) and measures 12 by 4, so it covers y from -4 to 0, below the
        // slots at y 2.
        s.boundaries = new Rect(-6f, -4f, 12f, 4f);
        s.wrongFab = SceneKit.Art("wrong");
        s.munchSound = Host.Clip("munch", 0.3f);
        s.aniObject = SceneKit.Qualedex();
        s.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        // Picks the first floating candy that is not yet placed in currentFields. Its value, the
        // varObject index minus 1, must equal want when right is true, and must differ from want
        // when it is false.
        Func<int, bool, GameObject> candy = (want, right) => s.floatingFields.Cast<GameObject>().First(f => f != null && !s.currentFields.Contains(f)
            && (f.GetComponent<Index>().varObject.GetComponent<Index>().index - 1 == want) == right);
        for (int round = 1; round <= 2; round++)
        {
            Assert.True(SceneKit.RunUntil(() => s.game == round && s.state == "wait"));
            for (int z = 0; z < s.currentGame.Length; z++)
            {
                // Slots whose rule flag is set are left for the game; the test only fills the
                // others.
                if (s.currentRules[z]) continue;
                // Only the first open slot of round one gets a wrong candy first, because
                // totalWrongClicks is 1 after that.
                if (round == 1 && s.totalWrongClicks == 0)
                {
                    Drag(candy(s.currentGame[z], false), s.positions[z].position);
                    Assert.Equal(1, s.totalWrongClicks);
                    // After the wrong drop, the test waits for the game to return to "wait" before
                    // it drags the right candy.
                    Assert.True(SceneKit.RunUntil(() => s.state == "wait"));
                }
                GameObject right = candy(s.currentGame[z], true);
                Drag(right, s.positions[z].position);
                // Assert.Same checks that the very object dragged is the one recorded for slot z.
                Assert.Same(right, s.currentFields[z]);
            }
        }
        Ends(() => s.starObject, "Level1");
        Assert.Contains("munch", Host.Played);
    }

    [Fact]
    public void SortingByColourThenByColourAndShapeFinishesTheWorldIntoTheChase()
    {
        Scene("1%1%0%1%2%3%0%0%0%1%2%3 1%1%0%1%1%1%1%2%0%1%1%2", 2);
        // Together with the star row below, this prepares the final check that finishing the sort
        // sets levelReached to 3 and turns on lightStar.
        container.levelReached = 2;
        GameObject.Find("Master").GetComponent<container>().stars[2] = new[] { 3, 0, 1 };   // the world's last door unplayed
        var s = SceneKit.Obj("Sortstuff", typeof(AudioSource), typeof(Sortstuff)).GetComponent<Sortstuff>();
        s.shapeFabs = new[] { "circle", "square", "star" }.Select(n => Piece(n, 0.6f)).ToArray();
        // Each shape's varString is its own name. The fits check compares it with the varString of
        // a box's varObject.
        foreach (GameObject f in s.shapeFabs) f.GetComponent<Index>().varString = f.name;
        // Three boxes at x -3, 0 and 3, at y -3, each 2 wide and 1.5 high.
        s.boxes = Enumerable.Range(0, 3).Select(i => SceneKit.Obj("box" + i, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index)).At(-3f + 3 * i, -3f).Sized(2f, 1.5f)).ToArray();
        foreach (GameObject b in s.boxes) b.tag = "box";
        s.colors = new[] { Color.white, Color.red, Color.green, Color.blue };
        s.boundaries = new Rect(-5f, -4f, 10f, 7f);
        s.correctObj = SceneKit.Art("correct");
        s.wrongObj = SceneKit.Art("wrong");
        s.returnSound = Host.Clip("return", 0.3f);
        s.aniObject = SceneKit.Qualedex();
        s.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        // A shape fits a box when their Index values match. In addition, either the box has no
        // varObject, so colour alone decides, or that varObject's varString names the same shape.
        // For example, a red star fits only a box with the red index whose varObject is "star".
        Func<GameObject, GameObject, bool> fits = (shape, box) => box.GetComponent<Index>().index == shape.GetComponent<Index>().index
            && (box.GetComponent<Index>().varObject == null || box.GetComponent<Index>().varObject.GetComponent<Index>().varString == shape.GetComponent<Index>().varString);
        for (int round = 1; round <= 2; round++)
        {
            Assert.True(SceneKit.RunUntil(() => s.game == round && s.state == "waiting"));
            Assert.Equal(2, s.score);
            // The list is copied with ToArray, because correctly sorted shapes are destroyed while
            // the loop is still running.
            foreach (GameObject shape in s.currentGameObjects.Cast<GameObject>().ToArray())
            {
                if (round == 2 && s.totalWrongClicks == 0)
                {
                    // The wrong drag relies on round two having a box with the shape's colour
                    // index but a different shape; First throws if no such box exists.
                    Drag(shape, s.boxes.First(b => !fits(shape, b) && b.GetComponent<Index>().index == shape.GetComponent<Index>().index).transform.position);
                    Assert.Equal(1, s.totalWrongClicks);
                    Assert.True(SceneKit.RunUntil(() => s.state == "waiting"));
                    Assert.Contains("return", Host.Played);
                }
                Drag(shape, s.boxes.First(b => fits(shape, b)).transform.position);
                // Unity's overloaded == reports a destroyed object as null. This catches a
                // destroyed shape even though the C# reference is still held.
                Assert.True(shape == null);
            }
        }
        Ends(() => s.starObject, "MiddleScene1");
        Assert.True(container.levelReached == 3 && container.lightStar);
    }

    [Fact]
    public void ThreeInOneTracesPaintsAndConnects()
    {
        // The test plays the games in the order listed: drawnumber, then colorimage, then P2P.
        Scene("drawnumber&colorimage&P2P 0%1%0&0&0");
        var m = SceneKit.Obj("Threeinonemaster", typeof(Threeinonemaster)).GetComponent<Threeinonemaster>();
        // One material serves as Draw.full and as the point-to-point line material.
        var full = new Material(Shader.Find("full"));
        GameObject frame = SceneKit.Obj("Frame", typeof(AudioSource), typeof(Frame)).At(0, 0.5f);
        frame.GetComponent<Frame>().gamePrefabs = Enumerable.Range(0, 2).Select(n =>
        {
            GameObject numeral = SceneKit.Obj("numeral" + n, typeof(MeshRenderer), typeof(AudioSource), typeof(Draw));
            var d = numeral.GetComponent<Draw>();
            // Draw starts disabled, and the loop below waits until the game enables the current
            // numeral's Draw.
            d.enabled = false;
            // Five dots are stacked at x 0, with y going 0.6, 0.3, 0, -0.3 and -0.6.
            d.dots = Enumerable.Range(0, 5).Select(i => Part(numeral, "dot" + i, 0, 0.6f - 0.3f * i, 0.2f, "Untagged")).ToArray();
            d.overlayNumber = Part(numeral, "overlay", 0, 0, 1f, "Untagged");
            d.empty = new Material(Shader.Find("empty"));
            d.full = full;
            return Host.Prefab(numeral);
        }).ToArray();
        m.drawFab = Host.Prefab(frame);

        GameObject ptp = SceneKit.Obj("P2P", typeof(AudioSource), typeof(PointToPoint));
        var pp = ptp.GetComponent<PointToPoint>();
        GameObject image = SceneKit.Obj("image", typeof(Index));
        image.GetComponent<Index>().index = 3;
        GameObject front = Part(image, "front", 0, 0, 4f, "Untagged", typeof(Index));
        front.GetComponent<Index>().tex = new[] { new Texture2D(4, 4, TextureFormat.ARGB32, false) };
        image.GetComponent<Index>().varObject = front;
        // Three points tagged "point", carrying index i. The position is chosen per point: point1
        // at (-2, 1.5), point2 at (2, 1.5) and point3 at (-2, -2).
        for (int i = 1; i <= 3; i++) Part(image, "point" + i, i == 2 ? 2f : -2f, i == 3 ? -2f : 1.5f, 0.5f, "point", typeof(BoxCollider), typeof(Index)).GetComponent<Index>().index = i;
        pp.imageFabs = new[] { Host.Prefab(image) };
        pp.drawMat = full;
        pp.tickSound = Host.Clip("tick", 0.1f);
        m.PTPFab = Host.Prefab(ptp);

        GameObject paint = SceneKit.Obj("Paintgame", typeof(AudioSource), typeof(Coloring));
        GameObject drawing = SceneKit.Obj("drawing", typeof(Index));
        // marks[0] and marks[1] hold mark1 and mark2, and marks[2] and marks[3] hold bucket1 and
        // bucket2. A mark and a bucket with the same number share that Index value.
        var marks = new GameObject[4];
        for (int i = 1; i <= 2; i++)
        {
            Part(drawing, "region" + i, 3f * i - 4.5f, 0.5f, 2f, "draw", typeof(BoxCollider), typeof(Index)).GetComponent<Index>().index = i;
            marks[i - 1] = Part(drawing, "mark" + i, 3f * i - 4.5f, 0.5f, 0.3f, "Untagged", typeof(Index));
            marks[i + 1] = Part(drawing, "bucket" + i, 3f * i - 4.5f, -3f, 1f, "bucket", typeof(BoxCollider), typeof(Index));
            marks[i - 1].GetComponent<Index>().index = marks[i + 1].GetComponent<Index>().index = i;
        }
        drawing.GetComponent<Index>().varObjectArr = marks;
        drawing.GetComponent<Index>().index = 2;
        drawing.GetComponent<Index>().tex = new[] { new Texture2D(2, 2, TextureFormat.ARGB32, false), new Texture2D(2, 2, TextureFormat.ARGB32, false) };
        var c = paint.GetComponent<Coloring>();
        c.drawingFabs = new[] { Host.Prefab(drawing) };
        c.numberFabs = new[] { SceneKit.Art("n0"), SceneKit.Art("n1"), SceneKit.Art("n2") };
        c.wrongFab = SceneKit.Art("wrong");
        c.auraFab = SceneKit.Art("aura");
        // The coloring game is reached by name through Host.Assets, while the other two games are
        // fields on the master.
        Host.Assets["Paintgame"] = Host.Prefab(paint);
        m.aniObject = SceneKit.Qualedex();
        m.starObjectFab = SceneKit.StarBoard();
        Host.Step();

        for (int item = 0; item < 3; item++)
        {
            Frame f = null;
            Draw d = null;
            // The lambda writes f and d as it polls, so after RunUntil succeeds the loop body uses
            // the frame and Draw that met the condition.
            Assert.True(SceneKit.RunUntil(() => (f = m.currentGame.GetComponent<Frame>()).objects != null && !f.changing
                && (d = ((GameObject)f.objects[f.currentItem]).GetComponent<Draw>()).enabled && d.maxPoints == 4 && !d.change));
            // The test presses on the first dot, moves over all five with a frame each, and
            // releases on the last. After that, d.change must be set.
            Host.MouseDown(Host.ScreenOf(d.dots[0]));
            foreach (GameObject dot in d.dots) { Host.MoveMouse(Host.ScreenOf(dot)); Host.Step(); }
            Host.MouseUp(Host.ScreenOf(d.dots[4]));
            Host.Step();
            Assert.True(d.change);
        }

        Coloring col = null;
        Assert.True(SceneKit.RunUntil(() => (col = m.currentGame.GetComponent<Coloring>()) != null && col.aura != null));
        Transform picture = col.currentDrawing.transform;
        // Choosing bucket1 and then painting region2 mixes indices 1 and 2, which gives the one
        // wrong click. Region1 is painted next without choosing bucket1 again. Then bucket2 and
        // region2 bring the score to 2.
        SceneKit.ClickOn(picture.Find("bucket1").gameObject);
        SceneKit.ClickOn(picture.Find("region2").gameObject);
        Assert.Equal(1, m.totalWrongClicks);
        SceneKit.ClickOn(picture.Find("region1").gameObject);
        SceneKit.ClickOn(picture.Find("bucket2").gameObject);
        SceneKit.ClickOn(picture.Find("region2").gameObject);
        Assert.Equal(2, col.score);
        // A painted region takes the drawing's texture whose position matches its index, so
        // region2 gets tex[1].
        Assert.Same(col.currentDrawing.GetComponent<Index>().tex[1], picture.Find("region2").renderer.material.mainTexture);

        PointToPoint p = null;
        Assert.True(SceneKit.RunUntil(() => (p = m.currentGame.GetComponent<PointToPoint>()) != null && p.currentImage != null));
        Transform points = p.currentImage.transform;
        // The press starts on point3, which is not the first point, and activeNumber stays 0. The
        // test then moves over points 1, 2 and 3 in order.
        Host.MouseDown(Host.ScreenOf(points.Find("point3").gameObject));
        Host.Step();
        Assert.Equal(0, p.activeNumber);
        for (int i = 1; i <= 3; i++) { Host.MoveMouse(Host.ScreenOf(points.Find("point" + i).gameObject)); Host.Step(); }
        Host.MouseUp(Input.mousePosition);
        Assert.True(SceneKit.RunUntil(() => p.state == "animate"));
        // Twelve triangle indices make four triangles.
        Assert.Equal(12, p.mesh.triangles.Length);
        Assert.False(Host.Destroyed(p.mesh));  // the line's own mesh, drawn again each frame, stays alive
        Ends(() => m.starObject, "Level1");
    }

    // The coin game with its shelf, pig, basket and prefabs: items are "field"s priced by a label; coins are named by their value.
    static CoinMaster Coins()
    {
        var c = SceneKit.Obj("CoinMaster", typeof(CoinMaster)).GetComponent<CoinMaster>();
        // Coin prefabs are named by their value. A clone such as "5(Clone)" is read back as 5 by
        // splitting at '('.
        c.coinFabs = new[] { "1", "2", "5", "10" }.Select(v => SceneKit.Art(v)).ToArray();
        // Two item prefabs. Each is tagged "field" and has a label child, and the label's Index
        // holds a single spot transform.
        c.itemFabs = Enumerable.Range(0, 2).Select(i =>
        {
            GameObject item = SceneKit.Obj("item" + i, typeof(MeshRenderer), typeof(BoxCollider), typeof(Index));
            item.tag = "field";
            GameObject label = Part(item, "label", 0, -0.5f, 0.5f, "Untagged", typeof(Index));
            label.GetComponent<Index>().varTransforms = new[] { Part(label, "spot", 0, -0.5f, 1f, "Untagged").transform };
            item.GetComponent<Index>().varObject = label;
            return Host.Prefab(item);
        }).ToArray();
        // fontFabs[0] is digit1, up to fontFabs[8], which is digit9.
        c.fontFabs = Enumerable.Range(1, 9).Select(n => SceneKit.Art("digit" + n)).ToArray();
        // Builds an object whose Index lists count empty transforms at height y, with x starting
        // at -5 and rising by 2. For example, the shelf's six spots lie at x -5, -3, -1, 1, 3 and
        // 5, at y 2.
        Func<string, int, float, GameObject> spots = (name, count, y) =>
        {
            GameObject go = SceneKit.Obj(name, typeof(Index));
            go.GetComponent<Index>().varTransforms = Enumerable.Range(0, count).Select(i => SceneKit.Obj(name + i).At(2f * i - 5f, y).transform).ToArray();
            return go;
        };
        c.shelf = spots("shelf", 6, 2f);
        c.pig = spots("pig", 10, -1f);
        c.qualedexBasket = spots("basket", 1, -3.5f);
        c.tweenHigh = SceneKit.Obj("high").At(0, 4f).transform;
        c.coinSounds = SceneKit.Clips("coin", 2);
        c.daFab = SceneKit.Prefab("coinAudio", typeof(AudioSource), typeof(DestructibleAudio));
        c.correctFab = SceneKit.Art("correct");
        c.wrongFab = SceneKit.Art("wrong");
        c.aniObject = SceneKit.Qualedex();
        c.starObjectFab = SceneKit.StarBoard();
        return c;
    }

    [Fact]
    public void CoinsBuyTheItemWithThePigsPriceFromTheMap()
    {
        Scene("1%6%1&4%9%2");
        // fromMap is set, and the finished game is then expected to go to "Map" instead of a
        // level.
        container.fromMap = true;
        CoinMaster c = Coins();
        Host.Step();

        for (int round = 1; round <= 2; round++)
        {
            Assert.True(SceneKit.RunUntil(() => c.gameCount == round && c.state == "waiting"));
            int[] prices = c.shelfItems.Select(i => i.GetComponent<Index>().index).ToArray();
            // The shelf prices, once sorted, must be the six consecutive values starting at
            // game[0].
            Assert.Equal(Enumerable.Range(c.game[0], 6), prices.OrderBy(n => n));
            // The value of the coins in the pig must add up to correctNumber, the price the player
            // has to find on the shelf.
            Assert.Equal(c.correctNumber, c.pig.GetComponent<Index>().varObjectArr.Sum(coin => int.Parse(coin.name.Split('(')[0])));
            if (round == 1)
            {
                SceneKit.ClickOn(c.shelfItems.First(i => i.GetComponent<Index>().index != c.correctNumber));
                Assert.Equal(1, c.totalWrongClicks);
            }
            GameObject bought = c.shelfItems.First(i => i.GetComponent<Index>().index == c.correctNumber);
            SceneKit.ClickOn(bought);
            // ClickOn does not step a frame before this check, so the state has already switched
            // to "animate" on the click itself.
            Assert.Equal("animate", c.state);
            Assert.True(SceneKit.RunUntil(() => bought == null));
        }
        Assert.Contains("coin0", Host.Played);
        Ends(() => c.starObject, "Map");
    }

    [Fact]
    public void CoinsAreSetUpInASceneStartedWithoutMaster()
    {
        Scene("");
        // Unity's Destroy takes effect at the end of the frame, so the step below is needed before
        // CoinMaster starts without Master.
        UnityEngine.Object.Destroy(GameObject.Find("Master"));
        Host.Step();
        CoinMaster c = Coins();
        // With no Master present, the round is set through the component's own masterstring field
        // before the step that starts it.
        c.masterstring = "1%6%1";
        Host.Step();
        Assert.Equal(1, c.gameCount);
        Assert.Equal("waiting", c.state);
        Assert.All(c.shelfItems, i => Assert.NotNull(i));
        Assert.Equal(c.correctNumber, c.pig.GetComponent<Index>().varObjectArr.Sum(coin => int.Parse(coin.name.Split('(')[0])));
    }
}
