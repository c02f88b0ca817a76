/*
 * Map entrance that starts a minigame and, on return, may spawn a black object. enterMinigame
 * copies the rules into the container, records the player position and entrance index, and saves.
 * It flags container.spawnBlack only if this entrance had no stars, then keeps the fade's
 * loadObject alive and loads Unloader with gameType as the transition. Init spawns the object when
 * that flag is set and the same entrance now has stars.
 */
using UnityEngine;

public class Entrance : MonoBehaviour
{
    public int entranceType;
    public bool locked;
    public int levelIndex;
    public string gameString;
    public string gameType;
    public bool tens;
    public GameObject starObject;
    public Vector3 starObjectPos;
    public GameObject enterObjFab;
    public GameObject enterObj;
    public GameObject currentLevel;
    public GameObject player;
    public float tc;
    public int ac;
    public int nLength;
    public AsyncOperation asyncCleanup;
    public bool spawnBlack;
    public Transform blackSpawnPosition;
    public GameObject BlackToSpawn;
    public bool init;
    
    public virtual void OnEnable()
    {
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void Init()
    {
        // Stars above zero here, after zero stars at entry, means the level was just completed for
        // the first time; e.g. entered with 0 stars and came back with 2.
        if ((container.spawnBlack) && spawnBlack && currentLevel.GetComponent<Level>().currentStars[levelIndex] > 0)
        {
            if (GameObject.Find("Master").GetComponent<container>().entranceNumber == levelIndex)
            {
                Debug.Log("Stars when exit: " + currentLevel.GetComponent<Level>().currentStars[levelIndex]);
                // The object spawns when this is the last level or the next level has no stars
                // yet; e.g. with five levels, levelIndex 4 qualifies without checking a next
                // level.
                if (levelIndex + 1 >= currentLevel.GetComponent<Level>().currentStars.Length)
                {
                    // Raised by half its y scale above the spawn point.
                    Instantiate(BlackToSpawn, blackSpawnPosition.position + new Vector3(0, BlackToSpawn.transform.localScale.y / 2, 0), Quaternion.identity);
                    spawnBlack = false;
                }
                else if (currentLevel.GetComponent<Level>().currentStars[levelIndex + 1] == 0)
                {
                    Instantiate(BlackToSpawn, blackSpawnPosition.position + new Vector3(0, BlackToSpawn.transform.localScale.y / 2, 0), Quaternion.identity);
                    spawnBlack = false;
                }
            }
        }
    }
    
    public virtual void enterMinigame()
    {
        var master = currentLevel.GetComponent<Level>().masterObject;
        container.timeCriteria = tc;
        container.abilityCriteria = ac;
        container.tens = tens;
        master.GetComponent<container>().numberLength = nLength;
        master.GetComponent<container>().masterString = gameString;
        master.GetComponent<container>().playerPos = player.transform.position; //position player is standing at
        master.GetComponent<container>().entranceNumber = levelIndex;
        master.GetComponent<container>().saveGame();
        currentLevel.SendMessage("saveCoins");
        Debug.Log("Stars when entering: " + currentLevel.GetComponent<Level>().currentStars[levelIndex]);
        // Only a visit to an entrance still without stars requests the spawn; otherwise the flag
        // is cleared so an earlier request cannot fire later.
        if (spawnBlack && currentLevel.GetComponent<Level>().currentStars[levelIndex] == 0)
        {
            container.spawnBlack = true;
            container.blackSpawnPosition = blackSpawnPosition.position;
        }
        else
        {
            container.spawnBlack = false;
        }
        DontDestroyOnLoad(GameObject.Find("FTBObj").GetComponent<Fadetoblack>().loadObject);
        container.levelTransition = gameType;
        Application.LoadLevel("Unloader");
    }
}
