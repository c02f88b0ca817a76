using UnityEngine;

// Controller of a platform level on "LevelObject": the stars of its doors, the way into a door's
// minigame, the player's place on coming back, and the coins collected in the level.
public class Level : MonoBehaviour
{
    public int[] currentStars;          // stars of each door, by Entrance.levelIndex
    public GameObject masterObject;
    public GameObject fadeToBlack;
    public GameObject player;
    public Entrance[] entrances;        // the level's doors, by levelIndex
    public GameObject[] coins;          // the level's coins, by Coincollection.index
    public int[] collectedCoins;        // 1 = collected
    public float enterDistance = 1;     // how near the player must be for a door's enter sign
    public GameObject[] starFabs;       // a door's stars shown on its enter sign, by number of stars (0-3)
    public Entrance enteringEntrance;
    public HelpArrow helpArrow;         // the level's help arrow, turned to the first door with no stars yet
    public GameObject[] miniEntranceFabs; // a door's mini icon on the help arrow, by Entrance.entranceType

    public virtual void Start()
    {
        masterObject = GameObject.Find("Master");
        fadeToBlack = GameObject.Find("FTBObj");
        container master = masterObject.GetComponent<container>();

        currentStars = new int[entrances.Length];
        for (int i = 0; i < currentStars.Length; i++)
            currentStars[i] = master.stars[master.currentLevel][i];
        master.stars[master.currentLevel] = currentStars;

        collectedCoins = new int[coins.Length];
        int[] savedCoins = master.coins[master.currentLevel];
        for (int i = 0; i < savedCoins.Length; i++)
        {
            collectedCoins[i] = savedCoins[i];
            if (savedCoins[i] == 1)
            {
                Destroy(coins[i]);
                coins[i] = null;
            }
        }

        // back from a door's minigame: stand where the player went in
        if (master.playerPos != Vector3.zero)
        {
            player.transform.position = master.playerPos;
            master.playerPos = Vector3.zero;
        }
        foreach (Entrance entrance in entrances)
            entrance.Init();
        int next = System.Array.IndexOf(currentStars, 0);
        if (next >= 0)
        {
            helpArrow.lookAtPoint = entrances[next].transform.position;
            helpArrow.activeArrow = true;
            helpArrow.setMiniEntranceIcon(miniEntranceFabs[entrances[next].entranceType]);
            helpArrow.setMiniBlackArrow();
        }
        // the level's coins, by index, to the tutorial hand among the level's objects
        BroadcastMessage("CoinReciever", coins, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Update()
    {
        if (enteringEntrance != null)
        {
            if (fadeToBlack.renderer.material.color.a >= 1)
                enteringEntrance.enterMinigame();
            return;
        }
        foreach (Entrance entrance in entrances)
        {
            bool near = Vector2.Distance(player.transform.position, entrance.transform.position) < enterDistance;
            if (entrance.enterObj == null)
            {
                if (near)
                {
                    entrance.enterObj = (GameObject)Instantiate(entrance.enterObjFab, entrance.transform.position + entrance.enterObjFab.transform.position, Quaternion.identity);
                    entrance.enterObj.GetComponent<Enterobject>().direction = true;
                    entrance.starObject = (GameObject)Instantiate(starFabs[currentStars[entrance.levelIndex]], entrance.enterObj.transform.position + entrance.starObjectPos, Quaternion.identity);
                    entrance.starObject.transform.parent = entrance.enterObj.transform;
                }
            }
            else if (entrance.enterObj.GetComponent<Enterobject>().clicked)
            {
                enteringEntrance = entrance;
                fadeToBlack.renderer.enabled = true;
                fadeToBlack.GetComponent<Fadetoblack>().show = true;
            }
            else
                entrance.enterObj.GetComponent<Enterobject>().direction = near;
        }
    }

    public virtual void deleteCoin(int index)
    {
        collectedCoins[index] = 1;
        Destroy(coins[index]);
        BroadcastMessage("CoinCollected", index, SendMessageOptions.DontRequireReceiver);
    }

    // keeps the collected coins (a collected coin stays collected) and pays the new ones into the wallet
    public virtual void saveCoins()
    {
        container master = masterObject.GetComponent<container>();
        int newCoins = 0;
        foreach (int coin in collectedCoins)
            newCoins += coin;
        foreach (int coin in master.coins[master.currentLevel])
            newCoins -= coin;
        master.coins[master.currentLevel] = (int[])collectedCoins.Clone();
        container.coinCompleted[master.currentLevel] = System.Array.IndexOf(collectedCoins, 0) < 0;
        PlayerPrefs.SetInt(master.profile + "remainingCoins", PlayerPrefs.GetInt(master.profile + "remainingCoins") + newCoins);
        master.saveGame();
    }
}
