/*
 * Calls Masterfunctions.setStars and container's saveGame and loadGame directly on a bare Master,
 * without building a level. Each test then reads container's statics, the world's per-door star
 * array and PlayerPrefs.
 */
using UnityEngine;
using Xunit;

// The rules every job rests on: the star rating and progress of Masterfunctions.setStars, and container's saved profiles.
public class RulesTests
{
    public RulesTests() { SceneKit.Reset(); }

    static container World(int doors, int world = 0)
    {
        container master = SceneKit.Master("", world, 0);
        // The star array's length is the door count. The criteria are statics, so they are set on
        // the type.
        master.stars[world] = new int[doors];
        container.timeCriteria = 60f;
        container.abilityCriteria = 1;
        return master;
    }

    [Fact]
    public void StarsCountTimeAndMistakesAndTheBestResultIsKept()
    {
        container master = World(2);
        Masterfunctions f = master.GetComponent<Masterfunctions>();
        // The five cases fit this rule: one star, plus one for a time of at most 60, plus one for
        // at most one mistake. The door keeps its best result, 3, even though the last call
        // returned 1.
        Assert.Equal(1, f.setStars(61f, 2));
        Assert.Equal(2, f.setStars(61f, 1));
        Assert.Equal(2, f.setStars(60f, 2));
        Assert.Equal(3, f.setStars(10f, 0));
        Assert.Equal(1, f.setStars(90f, 5));
        Assert.Equal(3, master.stars[0][0]);
        Assert.Equal("3%0", PlayerPrefs.GetString("Bluestars").Split('&')[0]);
    }

    [Fact]
    public void TheOpenWorldMovesOnOnlyWhenEveryDoorHasStars()
    {
        container master = World(2);
        Masterfunctions f = master.GetComponent<Masterfunctions>();
        // Door 0 gets stars but the world stays at 0. Once door 1 also has stars, levelReached
        // rises to 1 and lightStar is set.
        f.setStars(90f, 5);
        Assert.Equal(0, container.levelReached);
        Assert.False(container.lightStar);

        master.entranceNumber = 1;
        f.setStars(90f, 5);
        Assert.Equal(1, container.levelReached);
        Assert.True(container.lightStar);

        // lightStar is cleared here so the check that follows shows a replay with a better score
        // neither sets it again nor moves levelReached.
        container.lightStar = false;
        f.setStars(10f, 0);
        Assert.Equal(1, container.levelReached);
        Assert.False(container.lightStar);
    }

    [Fact]
    public void EachProfileLoadsItsOwnProgressAndANewOneStartsEmpty()
    {
        container master = World(3);
        master.GetComponent<Masterfunctions>().setStars(10f, 0);
        container.levelReached = 2;
        container.coinCompleted[1] = true;
        container.dressGameSaveString = "outfit";
        master.saveGame();

        master.profile = "Red";
        // Red has no saved keys, so loading it resets every value to its empty start.
        master.loadGame();
        Assert.Equal(0, container.levelReached);
        Assert.Equal(0, master.stars[0][0]);
        Assert.False(container.coinCompleted[1]);
        Assert.Equal("", container.dressGameSaveString);

        master.profile = "Blue";
        master.loadGame();
        Assert.Equal(2, container.levelReached);
        Assert.Equal(new[] { 3, 0, 0 }, master.stars[0]);
        Assert.True(container.coinCompleted[1]);
        Assert.Equal("outfit", container.dressGameSaveString);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Blueprogress"), 3);
    }
}
