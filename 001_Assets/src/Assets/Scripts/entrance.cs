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
        if ((container.spawnBlack) && spawnBlack && ((Level)currentLevel.GetComponent<Level>()).currentStars[levelIndex] > 0)
        {
            if (((container)GameObject.Find("Master").GetComponent<container>()).entranceNumber == levelIndex)
            {
                Debug.Log("Stars when exit: " + ((Level)currentLevel.GetComponent<Level>()).currentStars[levelIndex]);
                if (levelIndex + 1 >= ((Level)currentLevel.GetComponent<Level>()).currentStars.Length)
                {
                    Instantiate(BlackToSpawn, blackSpawnPosition.position + new Vector3(0, BlackToSpawn.transform.localScale.y / 2, 0), Quaternion.identity);
                    spawnBlack = false;
                }
                else if (((Level)currentLevel.GetComponent<Level>()).currentStars[levelIndex + 1] == 0)
                {
                    Instantiate(BlackToSpawn, blackSpawnPosition.position + new Vector3(0, BlackToSpawn.transform.localScale.y / 2, 0), Quaternion.identity);
                    spawnBlack = false;
                }
            }
        }
    }
    
    public virtual void enterMinigame()
    {
        var currentLevelObject = (((Level)(currentLevel.GetComponent<Level>()))).masterObject as GameObject;
        container.timeCriteria = tc;
        container.abilityCriteria = ac;
        container.tens = tens;
        ((container)(currentLevelObject.GetComponent<container>())).numberLength = nLength;
        ((container)(currentLevelObject.GetComponent<container>())).masterString = gameString;
        ((container)(currentLevelObject.GetComponent<container>())).playerPos = player.transform.position; //position player is standing at
        ((container)(currentLevelObject.GetComponent<container>())).entranceNumber = levelIndex;
        ((container)(currentLevelObject.GetComponent<container>())).saveGame();
        currentLevel.SendMessage("saveCoins");
        Debug.Log("Stars when entering: " + ((Level)currentLevel.GetComponent<Level>()).currentStars[levelIndex]);
        if (spawnBlack && ((Level)currentLevel.GetComponent<Level>()).currentStars[levelIndex] == 0)
        {
            container.spawnBlack = true;
            container.blackSpawnPosition = blackSpawnPosition.position;
        }
        else
        {
            container.spawnBlack = false;
        }
        DontDestroyOnLoad(((Fadetoblack)GameObject.Find("FTBObj").GetComponent<Fadetoblack>()).loadObject);
        container.levelTransition = gameType;
        Application.LoadLevel("Unloader");
    }
}
