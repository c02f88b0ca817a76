using UnityEngine;

// Services of "Master" for the minigames: help audio, the world's background, bar and keyboard,
// the star rating, and the way back to the platform level or to the map.
public class Masterfunctions : MonoBehaviour
{
    public AudioClip[] helpAudio;       // help clip of each minigame, by its audioIndex
    public string[] levelScenes;        // platform level scene of each world, by container.currentLevel
    public GameObject[] miniBGFabs;     // minigame background of each region (worlds 0-3, 4-6, 7-9)
    public GameObject[] barFabs;        // bottom bar of each region
    public GameObject[] keyboardFabs;   // number keyboard (Numberboard) of each region

    public static AudioClip getAudio(int audioIndex)
    {
        return GameObject.Find("Master").GetComponent<Masterfunctions>().helpAudio[audioIndex];
    }

    public static void enterLevel()
    {
        GameObject masterObject = GameObject.Find("Master");
        leaveMinigame(masterObject.GetComponent<Masterfunctions>().levelScenes[masterObject.GetComponent<container>().currentLevel]);
    }

    public static void enterMap()
    {
        container.fromMap = false;
        leaveMinigame("Map");
    }

    static void leaveMinigame(string scene)
    {
        DontDestroyOnLoad(GameObject.Find("FTBObj").GetComponent<Fadetoblack>().loadObject);
        // a world just finished (setStars): Black's chase frees its star before the map lights it
        container.levelTransition = container.lightStar && container.levelReached >= 2 ? "MiddleScene1" : scene;
        Application.LoadLevel("Unloader");
    }

    public int setStars(float totalTime, int totalWrongClicks)
    {
        int result = 1;
        if (totalTime <= container.timeCriteria)
            result++;
        if (totalWrongClicks <= container.abilityCriteria)
            result++;

        container master = GetComponent<container>();
        int[] levelStars = master.stars[master.currentLevel];
        if (result > levelStars[master.entranceNumber])
            levelStars[master.entranceNumber] = result;
        if (master.currentLevel == container.levelReached && System.Array.IndexOf(levelStars, 0) < 0)
        {
            container.levelReached++;
            container.lightStar = true;
        }
        master.saveGame();
        return result;
    }

    public void setMiniBG()
    {
        Instantiate(miniBGFabs[region()]);
    }

    public void setBarType()
    {
        Instantiate(barFabs[region()]);
    }

    public GameObject setKeyboardType()
    {
        return (GameObject)Instantiate(keyboardFabs[region()]);
    }

    int region()
    {
        int level = GetComponent<container>().currentLevel;
        return level <= 3 ? 0 : level <= 6 ? 1 : 2;
    }
}
