/*
 * Plays several sub-games in turn, each given its own integers, and rates the whole run at the
 * end. masterstring holds names and data separated by a space; initGameArrays splits it into games
 * and gamesData, paired by index, and instantiateGame spawns the prefab for the current name,
 * passes its data and this object, and advances currentGameNumber. While gameEnd is false, Update
 * only runs the clock; once it is true, evaluateGameChange starts the next sub-game or, after the
 * last, removes it and runs endGame's star rating and fade-out.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Threeinonemaster : MonoBehaviour
{
	public string[] games = null;
	/// <summary>
	/// One int[] per sub-game, in the same order as games.
	/// </summary>
	public Array gamesData = null;
	/// <summary>
	/// Nothing in this class sets it true; being public, another component can set it to report
	/// that the current sub-game finished.
	/// </summary>
	public bool gameEnd = false;
	/// <summary>
	/// Index of the next sub-game to start, because instantiateGame increments it after spawning.
	/// </summary>
	public int currentGameNumber = 0;
	public GameObject drawFab = null;
	public GameObject PTPFab = null;
	public GameObject currentGame = null;
	public string masterstring = null;
	public GameObject masterObject = null;
	public GameObject fadeObj = null;
	public GameObject stopwatch = null;
	public float totalTime = 0;
	public int totalWrongClicks = 0;
	public GameObject aniObject = null;
	public GameObject starObjectFab = null;
	public GameObject starObject = null;

	public virtual void Awake()
	{
		Debug.Log("In mini");
	}
		
	public virtual void Start()
	{
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");

		
		if (masterObject != null)
		{
			(masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setMiniBG();
			(masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setBarType();
			masterstring = (masterObject.GetComponent(typeof(container)) as container).masterString;
		}

		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal",container.timeCriteria);

		initGameArrays();
		instantiateGame();
		totalTime = 0;
		totalWrongClicks = 0;
	}
	
	public virtual void Update()
	{
		if (gameEnd)
		{
			evaluateGameChange();
		}
		else
		{
			totalTime += Time.deltaTime;
			stopwatch.SendMessage("setFraction",totalTime);
		}
	}

	public virtual void initGameArrays()
	{
		string[] gameDataTexts = null;
		string[] valueTexts = null;
		// Example: "drawnumber&P2P 1%2%3&4" gives games {"drawnumber", "P2P"} and gamesData {{1,
		// 2, 3}, {4}}; the string needs a second, space-separated part for masterSplit[1] to
		// exist.
		string[] masterSplit = masterstring.Split(" "[0]);
		gameDataTexts = masterSplit[1].Split("&"[0]);
		Array values = new Array();
		
		gamesData = new Array();

		int index = 0;
		while (index < gameDataTexts.Length)
		{
			valueTexts = gameDataTexts[index].Split("%"[0]);
			
			string item;
			int itemIndex = 0;
			string[] items = valueTexts;
			for (int itemCount = items.Length; itemIndex < itemCount; itemIndex++)
			{
				item = items[itemIndex];
				
				values.Add(UnityBuiltins.parseInt(item));
			}
			
			// values is cleared after each group, so the next group starts empty.
			gamesData.Add(values.ToBuiltin(typeof(int)));
			
			values.Clear();
			
			index++;
		}
		
		games = masterSplit[0].Split("&"[0]);
		currentGameNumber = 0;
		currentGame = null;
		gameEnd = false;
	}

	public virtual void evaluateGameChange()
	{
		// After the last sub-game has started, currentGameNumber equals games.Length; this branch
		// then runs each frame while endGame steps through its star and fade stages.
		if(games.Length == currentGameNumber)
		{
			if (currentGame != null)
			{
				GameObject.Destroy(currentGame);
				currentGame = null;
			}
			endGame();
		}
		else
		{
			// Clearing gameEnd first lets Update resume the clock for the next sub-game.
			gameEnd = false;
			instantiateGame();
		}
	}

	public virtual void instantiateGame()
	{

		if (currentGame != null)
		{
			GameObject.Destroy(currentGame);
			currentGame = null;
		}
		
		int[] data = null;
		GameObject fab = null;
		// A name matching none of the three cases spawns nothing but still advances
		// currentGameNumber.
		var game = games[currentGameNumber];

		if (game == "drawnumber")
		{
			// drawnumber receives its whole int array; P2P and colorimage receive only the first
			// value of theirs.
			fab = drawFab;
			currentGame = (Object.Instantiate(fab,fab.transform.position,Quaternion.identity) as GameObject);
			(currentGame.GetComponent(typeof(Frame)) as Frame).gameArr = gamesData[currentGameNumber] as int[];
			(currentGame.GetComponent(typeof(Frame)) as Frame).mObject = gameObject;
		}
		else if (game == "P2P")
		{
			fab = PTPFab;
			currentGame = (Object.Instantiate(fab,fab.transform.position,Quaternion.identity) as GameObject);
			data = gamesData[currentGameNumber] as int[];
			(currentGame.GetComponent(typeof(PointToPoint)) as PointToPoint).game = data[0];
			(currentGame.GetComponent(typeof(PointToPoint)) as PointToPoint).mObject = gameObject;

		}
		else if (game == "colorimage")
		{
			// This prefab is loaded from Resources by name instead of an inspector field.
			fab = (Resources.Load("Paintgame") as GameObject);
			currentGame = (Object.Instantiate(fab,fab.transform.position,Quaternion.identity) as GameObject);
			data = gamesData[currentGameNumber] as int[];
			(currentGame.GetComponent(typeof(Coloring)) as Coloring).gameInt = data[0];
			(currentGame.GetComponent(typeof(Coloring)) as Coloring).mObject = gameObject;
		}
		currentGameNumber++;
	}

	public virtual void endGame()
	{
		// Ending waits until the animation object allows a change.
		if ((aniObject.GetComponent(typeof(QualedexAni)) as QualedexAni).canChange)
		{
			if (starObject == null)
			{
				starObject = (Object.Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity) as GameObject);	
				(starObject.GetComponent(typeof(Stars)) as Stars).numberOfStars = (masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setStars(totalTime,totalWrongClicks);
			}
			else
			{
				if ((starObject.GetComponent(typeof(Stars)) as Stars).canEnd && !(fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show)
				{
					(starObject.GetComponent(typeof(Stars)) as Stars).canEnd = false;
					fadeObj.renderer.enabled = true;
					(fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show = true;
				}
				else if (!(fadeObj.renderer.material.color.a < 1))
				{
					// Once the fade has reached full alpha, container.fromMap chooses between map
					// and level.
					if (container.fromMap)
					{
						Masterfunctions.enterMap();
					}
					else
					{
						Masterfunctions.enterLevel();
					}
				}
			}
		}
	}
}
