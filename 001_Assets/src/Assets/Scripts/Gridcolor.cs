/*
 * Runs a grid game in which, in each row of a 7×10 field, the player clicks the cells whose number
 * is the row index plus one. Start picks one of four '%'-separated grids by masterstring, initData
 * turns it into int[] game, and createGame spawns a white number prefab on each cell transform of
 * gameField, gives non-targets index 0 and counts targets in maxScore. Update dispatches on state:
 * clicks in "waiting" go to onClick, which greys out a hit target or records a wrong click,
 * "checking" tests whether all targets are found, and "ending" runs the star rating and fade-out.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Gridcolor : MonoBehaviour
{
	/// <summary>
	/// Read as row-major values, ten per row; createGame uses the first 70.
	/// </summary>
	public string gridOne = "7%6%6%2%5%4%2%3%2%1%5%4%6%2%1%7%1%6%3%2%2%3%3%3%6%4%5%7%3%6%5%4%4%4%4%4%4%4%1%7%2%7%4%5%5%5%5%5%4%3%4%5%3%6%2%1%3%6%5%4%3%2%3%7%1%5%3%7%4%1";
	public string gridTwo = "2%4%3%3%1%1%7%5%7%6%1%3%1%2%7%5%2%4%4%1%6%6%5%2%4%2%3%7%1%6%7%3%2%5%5%4%7%2%2%7%2%4%1%7%5%6%3%6%7%4%5%7%2%6%3%7%4%1%4%5%6%3%1%7%7%7%7%2%6%1";
	public string gridThree = "5%2%4%1%3%3%1%6%4%7%1%6%4%2%3%7%2%7%4%1%7%4%6%3%2%5%3%4%6%2%3%5%2%4%4%4%4%7%5%3%7%1%6%4%3%3%5%1%7%6%2%5%1%3%7%4%6%7%5%2%5%4%1%6%3%4%7%1%1%4";
	public string gridFour = "6%7%2%4%3%5%2%7%4%2%3%1%7%4%2%4%6%7%3%1%2%5%6%3%3%3%1%6%6%7%3%5%4%4%4%4%4%1%2%2%7%5%5%5%5%5%5%5%1%4%1%7%6%2%6%4%6%3%5%1%4%6%7%1%7%7%7%3%6%5";
	public int[] game = null;
	public int score = 0;
	/// <summary>
	/// Count of target cells, filled by createGame; score reaching it ends the game.
	/// </summary>
	public int maxScore = 0;
	public GameObject gameField = null;
	public GameObject[] whiteNumberFabs = null;
	public GameObject[] greyNumberFabs = null;
	/// <summary>
	/// Cell objects in row-major order at index rows * 10 + cols; replaceField swaps found cells
	/// for grey ones in place.
	/// </summary>
	public GameObject[] gameNumbers = null;
	public GameObject wrongObject = null;
	public string state = null;
	public GameObject tutorialSlides = null;
	public string masterstring = null;
	public GameObject masterObject = null;
	public GameObject fadeObj = null;
	public GameObject stopwatch = null;
	public int audioIndex = 0;
	public AudioClip correctSound = null;
	public float totalTime = 0;
	public int totalWrongClicks = 0;
	public GameObject aniObject = null;
	public GameObject starObjectFab = null;
	public GameObject starObject = null;

	
	public virtual void Start()
	{
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");


		GameObject audioPlayer;
		if (masterObject != null)
		{
			(masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setMiniBG();
			audioPlayer = GameObject.Find("helpAudio");
			if (audioPlayer != null)
			{
				audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
				// The help clip plays by itself only on the first entry for this audioIndex,
				// tracked in the shared container.firstEntrance.
				if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex])
				{
					container.firstEntrance[audioIndex] = true;
					audioPlayer.audio.Play(44100);
				}
			}
			(masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setBarType();
			masterstring = (masterObject.GetComponent(typeof(container)) as container).masterString;
		}
		
		(GameObject.Find("Home").GetComponent(typeof(Menumaster)) as Menumaster).tutorialSlideFab = tutorialSlides;

		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal",container.timeCriteria);

		// Values other than 1 to 4 fall back to gridOne.
		int gridNumber = UnityBuiltins.parseInt(masterstring);
		if (gridNumber == 1)
		{
			initData(gridOne);
		}
		else if (gridNumber == 2)
		{
			initData(gridTwo);
		}
		else if (gridNumber == 3)
		{
			initData(gridThree);
		}
		else if (gridNumber == 4)
		{
			initData(gridFour);
		}
		else
		{
			initData(gridOne);
		}
		createGame();
		totalTime = 0;
		totalWrongClicks = 0;
	}

	public virtual void Update()
	{
		if (!container.menuOpen)
		{
			string currentState = state;
			if (currentState == "waiting")
			{
				if (Input.GetKeyDown(KeyCode.Mouse0))
				{
					onClick();
				}
			}
			else if (currentState == "checking")
			{
				checkGame();
			}
			else if (currentState == "ending")
			{
				endGame();
			}
			else
			{
				// Any other state, including one not set yet, resets to "waiting".
				state = "waiting";
			}
			// The clock stops once ending starts, freezing totalTime for the star rating.
			if (state != "ending")
			{
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction",totalTime);
			}
		}

	}

	public virtual void initData(string curGame)
	{
		var intArray = new Array();
		string value;
		int valueIndex = 0;
		// Splitting on '%' gives one string per cell, so "3%1" becomes {3, 1}.
		string[] values = curGame.Split("%"[0]);
		for (int valueCount = values.Length; valueIndex < valueCount; valueIndex++)
		{
			value = values[valueIndex];
				
			intArray.Add(UnityBuiltins.parseInt(value));
		}
		game = intArray.ToBuiltin(typeof(int)) as int[];
		// Sized for the 7×10 grid built in createGame.
		gameNumbers = new GameObject[70];
	}

	public virtual void createGame()
	{
		// Every cell takes the first cell transform's scale, multiplied by the field's own scale.
		Vector3 scaleVal = (gameField.GetComponent(typeof(Index)) as Index).varTransforms[0].localScale;
		
		for (int rows = 0; rows < 7; rows++)
		{
			for (int cols = 0; cols < 10; cols++)
			{
				// Value n picks whiteNumberFabs[n - 1], so grid values must lie between 1 and
				// whiteNumberFabs.Length.
				gameNumbers[rows * 10 + cols] = (Object.Instantiate(whiteNumberFabs[game[rows * 10 + cols] - 1],(gameField.GetComponent(typeof(Index)) as Index).varTransforms[rows * 10 + cols].position,Quaternion.identity) as GameObject);
				
				gameNumbers[rows * 10 + cols].transform.localScale = Vector3.Scale(scaleVal,gameField.transform.localScale);
				
				// A cell is a target only when its value equals its row plus one: value 3 in row 2
				// counts toward maxScore, while value 3 in row 0 gets index 0 and becomes a wrong
				// cell.
				if (game[rows * 10 + cols] - 1 != rows)
				{
					(gameNumbers[rows * 10 + cols].GetComponent(typeof(Index)) as Index).index = 0;
				}
				else
				{
					maxScore++;
				}
			}
		}
		state = "waiting";
	}

	public virtual void onClick()
	{
		RaycastHit targetHit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray,out targetHit))
		{
			if (targetHit.transform.tag == "field")
			{
				// Index 0 marks a non-target.
				if ((targetHit.transform.gameObject.GetComponent(typeof(Index)) as Index).index != 0)
				{
					replaceField(targetHit.transform.gameObject);
					score++;
					// Volume is the source volume scaled by the shared effects level.
					audio.PlayOneShot(correctSound,audio.volume * container.Effects);
					// Animation flag 0 for the last target, 1 for any other correct click, 2 for a
					// wrong one.
					if (score == maxScore)
					{
						QualedexAni.setAnimationFlag(aniObject,0);
					}
					else
					{
						QualedexAni.setAnimationFlag(aniObject,1);
					}
					// checkGame on the next frame chooses between ending and waiting.
					state = "checking";
				}
				else
				{
					GameObject wrongMark = null;
					QualedexAni.setAnimationFlag(aniObject,2);
					// The mark is placed at the hit point, moved 0.3 along -z.
					wrongMark = (Object.Instantiate(wrongObject,targetHit.point + new Vector3(0,0,-0.3f),Quaternion.identity) as GameObject);
					totalWrongClicks++;
				}
			}
		}
	}

	public virtual void replaceField(GameObject obj)
	{
		// Searches for the clicked object so the grey replacement takes its slot.
		for (int fieldIndex = 0; fieldIndex < gameNumbers.Length; fieldIndex++)
		{
			if (gameNumbers[fieldIndex] == obj)
			{
				GameObject greyNumber = null;
				// The kept Index value minus one selects the grey prefab, in line with the white
				// prefab choice in createGame.
				int numberIndex = (obj.GetComponent(typeof(Index)) as Index).index - 1;
				greyNumber = (Object.Instantiate(greyNumberFabs[numberIndex],obj.transform.position,Quaternion.identity) as GameObject);
				greyNumber.transform.localScale = obj.transform.localScale;
				Object.Destroy(obj);
				gameNumbers[fieldIndex] = greyNumber;
				break;
			}
		}
	}

	public virtual void checkGame()
	{
		if (score == maxScore)
		{
			state = "ending";
		}
		else
		{
			state = "waiting";
		}
	}

	public virtual void endGame()
	{
		// Ending waits until the animation object allows a change, then steps each frame through
		// the star, fade and exit stages.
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
					// Once fully faded, container.fromMap chooses between map and level.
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
