/*
 * Builds a Gridcolor minigame scene by hand, then plays it through: one wrong click, then every
 * cell whose number matches its row, then checks the stars and the return to the level. Scene
 * wires a 7 by 10 grid of cell transforms, seven white and seven grey number prefabs and the art
 * the game expects. It then steps one frame so the game can fill g.game before the test reads it.
 * Cell gives the same world point for placing a cell and for clicking it, so the two stay in step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GridcolorTests
{
    public GridcolorTests() { SceneKit.Reset(); }

    /// <summary>
    /// Columns are 1 unit apart from x = -4.5, and rows are 0.9 apart going down from y = 3. For
    /// example, cell 23 is row 2, column 3, at (-1.5, 1.2).
    /// </summary>
    static Vector3 Cell(int row, int col) { return new Vector3(-4.5f + col, 3f - row * 0.9f, 0f); }

    static Gridcolor Scene(string masterString)
    {
        // The 0 and 2 passed here come back at the end as master.stars[0][2] and as the saved
        // "0%0%2" entry.
        container master = SceneKit.Minigame(masterString, 0, 2);
        container.timeCriteria = 120f;
        container.abilityCriteria = 0;
        GameObject field = SceneKit.Obj("field", typeof(Index));
        // Cell i sits at row i / 10 and column i % 10, the same split the test uses when clicking.
        var cells = new Transform[70];
        for (int i = 0; i < 70; i++)
        {
            cells[i] = SceneKit.Obj("cell" + i).At(Cell(i / 10, i % 10).x, Cell(i / 10, i % 10).y).transform;
            cells[i].localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        field.GetComponent<Index>().varTransforms = cells;
        var white = new GameObject[7];
        var grey = new GameObject[7];
        for (int d = 0; d < 7; d++)
        {
            // Each white prefab carries its digit d + 1 in Index.index and the "field" tag; the
            // grey ones are plain art.
            white[d] = SceneKit.Prefab("white" + (d + 1), typeof(MeshRenderer), typeof(BoxCollider), typeof(Index));
            white[d].tag = "field";
            white[d].GetComponent<Index>().index = d + 1;
            grey[d] = SceneKit.Art("grey" + (d + 1));
        }
        GameObject game = SceneKit.Obj("Gridcolor", typeof(AudioSource), typeof(Gridcolor));
        var g = game.GetComponent<Gridcolor>();
        g.gameField = field;
        g.whiteNumberFabs = white;
        g.greyNumberFabs = grey;
        g.wrongObject = SceneKit.Art("wrong");
        g.tutorialSlides = SceneKit.Art("slides");
        g.correctSound = Host.Clip("correct", 0.3f);
        g.aniObject = SceneKit.Qualedex();
        g.starObjectFab = SceneKit.StarBoard();
        Host.Step();
        return g;
    }

    [Fact]
    public void PlayedToTheEndGivesStarsAndGoesBackToTheLevel()
    {
        Gridcolor g = Scene("2");
        int[] game = g.game;
        var right = new List<int>();
        // A cell counts as right when its number equals its row plus one. For example, cell 34
        // (row 3) is right if it holds 4.
        for (int i = 0; i < 70; i++) if (game[i] == i / 10 + 1) right.Add(i);
        // Picks cell 0 unless it holds 1, in which case it picks cell 1; the next assert expects
        // this click to count as wrong.
        int wrongCell = game[0] == 1 ? 1 : 0;

        SceneKit.ClickAt(Cell(wrongCell / 10, wrongCell % 10));
        Assert.Equal(1, g.totalWrongClicks);
        foreach (int i in right)
        {
            SceneKit.ClickAt(Cell(i / 10, i % 10));
            Host.Step();
        }
        Assert.Equal(right.Count, g.score);
        Assert.All(right, i => Assert.StartsWith("grey", g.gameNumbers[i].name));

        // The star board appears only after the last right cell; it must show 2 stars before the
        // level is left.
        Assert.True(SceneKit.RunUntil(() => g.starObject != null));
        Assert.Equal(2, g.starObject.GetComponent<Stars>().numberOfStars);
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Unloader")));
        Assert.Equal("Level1", container.levelTransition);
        container master = GameObject.Find("Master").GetComponent<container>();
        Assert.Equal(2, master.stars[0][2]);
        Assert.Contains("0%0%2", PlayerPrefs.GetString("Bluestars"));
    }
}
