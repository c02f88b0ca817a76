/*
 * Checks the profile screens against profiles saved beforehand. SavedProfile writes a profile
 * through container.saveGame and then removes every trace of it from the scene and the statics, so
 * only PlayerPrefs carry it forward. The tests then build the ProfileButton screen with
 * ProfilesScene.Build, or the on-screen _Profileselection and Menuscreen GUIs, click them, and
 * check the loaded levels, the Master's profile data and which keys remain.
 */
using UnityEngine;
using Xunit;

public class ProfilesTests
{
    public ProfilesTests() { SceneKit.Reset(); }

    // A profile saved by container.saveGame in an earlier game.
    static void SavedProfile(string profile, int levelReached, int starsOfSecondDoor)
    {
        container c = SceneKit.Obj("Master", typeof(container)).GetComponent<container>();
        // One step lets the new container run before its fields are set and saved.
        Host.Step();
        c.profile = profile;
        container.levelReached = levelReached;
        c.stars[0][1] = starsOfSecondDoor;
        c.saveGame();
        // Destroy takes effect at the end of the frame, hence the step after it.
        Object.Destroy(c.gameObject);
        Host.Step();
        // Re-runs container's type initializer so the statics set above do not carry into the
        // test, which must get them back from PlayerPrefs.
        typeof(container).TypeInitializer.Invoke(null, null);
    }

    static void ClickGui(string text)
    {
        Rect r = Host.Buttons[text];
        // GUI rects measure y down from the top while Host.Click takes screen y up from the
        // bottom. A rect at y 100, height 40, on a 600-pixel screen is clicked at y 600 - 120 =
        // 480.
        Host.Click(new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2)));
    }

    [Fact]
    public void ASavedProfileIsShownAndLoadedByAClickOnTheWayToTheMap()
    {
        SavedProfile("Green", 2, 3);
        ProfilesScene.Build();
        Host.Run(2);
        Assert.True(GameObject.Find("Green").GetComponent<ProfileButton>().isEnabled);
        Assert.Equal(0.2f, GameObject.Find("Green").GetComponent<ProfileButton>().progress, 3);
        Assert.False(GameObject.Find("Blue").GetComponent<ProfileButton>().isEnabled);

        SceneKit.ClickOn(GameObject.Find("Green"));
        // The ProfileButton path is expected to pass through Unloader before Map.
        Assert.True(SceneKit.RunUntil(() => Host.Levels.Contains("Map")));
        Assert.Equal(new[] { "Unloader", "Map" }, Host.Levels);
        container master = GameObject.Find("Master").GetComponent<container>();
        Assert.Equal("Green", master.profile);
        Assert.Equal(2, container.levelReached);
        Assert.Equal(3, master.stars[0][1]);
    }

    // Clicks Blue's delete child, then the confirmation's answer ("yes" or "no").
    static Profileselection AnswerDeleteOfBlue(string answer)
    {
        Profileselection selection = ProfilesScene.Build();
        Host.Run(2);
        SceneKit.ClickOn(GameObject.Find("Blue").transform.Find("Delete").gameObject);
        // The confirmation holds children named after its answers, "yes" and "no".
        SceneKit.ClickOn(selection.confirmationObject.transform.Find(answer).gameObject);
        Host.Step();
        return selection;
    }

    [Fact]
    public void DeleteThenYesRemovesThatProfilesKeysOnly()
    {
        SavedProfile("Blue", 1, 2);
        SavedProfile("Red", 3, 1);
        Profileselection selection = AnswerDeleteOfBlue("yes");

        Assert.False(PlayerPrefs.HasKey("profileBlue"));
        Assert.False(PlayerPrefs.HasKey("Bluestars"));
        Assert.False(PlayerPrefs.HasKey("Bluelevel"));
        Assert.False(GameObject.Find("Blue").GetComponent<ProfileButton>().isEnabled);
        Assert.True(PlayerPrefs.HasKey("profileRed"));
        Assert.Equal(3, PlayerPrefs.GetInt("Redlevel"));
        Assert.Null(selection.confirmationObject);
        Assert.Empty(Host.Levels);
    }

    [Fact]
    public void NoCancelsTheDeleteAndEscapeQuits()
    {
        SavedProfile("Blue", 1, 2);
        Profileselection selection = AnswerDeleteOfBlue("no");
        Assert.True(PlayerPrefs.HasKey("Bluestars"));
        Assert.Null(selection.confirmationObject);

        Host.KeyDown(KeyCode.Escape);
        Host.Step();
        Assert.True(Host.Quit);
    }

    [Fact]
    public void TheOnScreenProfileButtonsOpenTheMapForTheProfilePicked()
    {
        SavedProfile("Red", 4, 3);
        // SavedProfile destroyed its Master, so a new one is made for the GUI to fill. This path
        // is expected to load Map directly, with no Unloader.
        SceneKit.Obj("Master", typeof(container));
        SceneKit.Obj("Profiles", typeof(_Profileselection));
        Host.Steps(2);
        ClickGui("Rød");
        Assert.Equal(new[] { "Map" }, Host.Levels);
        Assert.Equal("Red", GameObject.Find("Master").GetComponent<container>().profile);
        Assert.Equal(4, container.levelReached);
    }

    [Fact]
    public void ClearProfilesDeletesEverySavedSetting()
    {
        SavedProfile("Red", 4, 3);
        SceneKit.Obj("Master", typeof(container));
        SceneKit.Obj("Profiles", typeof(_Profileselection));
        Host.Steps(2);
        ClickGui("Clear Profiles");
        Assert.False(PlayerPrefs.HasKey("profileRed"));
        Assert.Empty(Host.Levels);
    }

    [Fact]
    public void TheDeveloperMenuLoadsAGameByItsBuildIndex()
    {
        SceneKit.Obj("Menu", typeof(Menuscreen));
        Host.Steps(2);
        ClickGui("Sequence");
        // The Sequence button is expected to load build index 9.
        Assert.Equal(9, Application.loadedLevel);
    }
}
