using UnityEngine;

// The game's memory on "Master", kept from the profile screen through every scene: the chosen
// profile's progress (saved in PlayerPrefs under the profile's name), the rules of the minigame
// being played and the shared settings.
public class container : MonoBehaviour
{
    public static bool menuOpen;
    public static bool fromMap;
    public static bool audioOn = true;
    public static bool tens;
    public static bool spawnBlack;
    public static bool lightStar;
    public static bool[] firstEntrance = new bool[32];  // help audio already heard, by minigame audioIndex
    public static bool[] coinCompleted = new bool[10];  // every coin of the world collected, by world
    public static int levelReached;                      // worlds finished; the world open to play
    public static int abilityCriteria;
    public static float timeCriteria;
    public static float Effects = 1;
    public static float Music = 1;
    public static float Ambient = 1;
    public static float Buttons = 1;
    public static string levelTransition = "";
    public static string dressGameSaveString = "";
    public static Vector3 blackSpawnPosition;

    public string masterString;
    public string profile;
    public int[][] stars;   // stars[world][entrance]: 0 = not played, 1-3 stars
    public int[][] coins;   // coins[world][coin]: 1 = collected
    public int entranceNumber;
    public int currentLevel;
    public int numberLength;
    public Vector3 playerPos;

    static container kept;

    public virtual void Awake()
    {
        if (kept != null)
        {
            // the Master of a scene returned to (Profiles) gives way to the one kept; renamed so Find skips it
            name = "Master (duplicate)";
            Destroy(gameObject);
            return;
        }
        kept = this;
        DontDestroyOnLoad(gameObject);
        newProgress();
    }

    public virtual void resetTempVars()
    {
        menuOpen = false;
        fromMap = false;
        spawnBlack = false;
        lightStar = false;
        firstEntrance = new bool[firstEntrance.Length];
        playerPos = Vector3.zero;
    }

    void newProgress()
    {
        stars = new int[coinCompleted.Length][];
        coins = new int[coinCompleted.Length][];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = new int[10];     // room for a world's entrances until its level sets the count
            coins[i] = new int[0];
        }
        coinCompleted = new bool[coinCompleted.Length];
        levelReached = 0;
        dressGameSaveString = "";
    }

    public virtual void loadGame()
    {
        newProgress();
        if (PlayerPrefs.HasKey("profile" + profile))
        {
            stars = split(PlayerPrefs.GetString(profile + "stars"));
            coins = split(PlayerPrefs.GetString(profile + "coins"));
            string completed = PlayerPrefs.GetString(profile + "cCompleted");
            for (int i = 0; i < completed.Length; i++)
                coinCompleted[i] = completed[i] == '1';
            levelReached = PlayerPrefs.GetInt(profile + "level");
            dressGameSaveString = PlayerPrefs.GetString(profile + "description");
        }
    }

    public virtual void saveGame()
    {
        string completed = "";
        foreach (bool done in coinCompleted)
            completed += done ? "1" : "0";
        PlayerPrefs.SetInt("profile" + profile, 1);
        PlayerPrefs.SetString(profile + "stars", join(stars));
        PlayerPrefs.SetString(profile + "coins", join(coins));
        PlayerPrefs.SetString(profile + "cCompleted", completed);
        PlayerPrefs.SetInt(profile + "level", levelReached);
        PlayerPrefs.SetString(profile + "description", dressGameSaveString);
        PlayerPrefs.SetFloat(profile + "progress", (float)levelReached / stars.Length);
    }

    // "a%b%c&d%e..." : worlds split by '&', values by '%'
    static string join(int[][] arrays)
    {
        string[] parts = new string[arrays.Length];
        for (int i = 0; i < arrays.Length; i++)
        {
            string[] values = new string[arrays[i].Length];
            for (int j = 0; j < values.Length; j++)
                values[j] = arrays[i][j].ToString();
            parts[i] = string.Join("%", values);
        }
        return string.Join("&", parts);
    }

    static int[][] split(string text)
    {
        string[] parts = text.Split('&');
        int[][] arrays = new int[parts.Length][];
        for (int i = 0; i < parts.Length; i++)
        {
            string[] values = parts[i].Length > 0 ? parts[i].Split('%') : new string[0];
            arrays[i] = new int[values.Length];
            for (int j = 0; j < values.Length; j++)
                arrays[i][j] = int.Parse(values[j]);
        }
        return arrays;
    }
}
