/*
 * Runs a keyboard answer game: a rule number picks a background, a sized picture and either a run
 * of item prefabs or a single answer, and each key press is checked against that rule's list of
 * expected keys. Start links shared scene objects and help audio, then initGame parses
 * masterstring as the rule and createGame builds the scene. Update drives a string state machine
 * ("waiting", "evaluate", "ending") and polls the keyboard each frame until the end. totalTime and
 * totalWrongClicks feed the star rating that endGame shows before fading out and leaving.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class Findstuff : MonoBehaviour
{
	/// <summary>
	/// Indexed by currentRule, so there must be an entry for every rule value masterstring can
	/// carry.
	/// </summary>
	public GameObject[] bgFabs = null;
	public GameObject[] gameOneItemFabs = null;
	public GameObject[] gameTwoItemFabs = null;
	public GameObject squareFab = null;
	/// <summary>
	/// Rules 0 and 1 use element 0, rules 2 and 3 use element 1.
	/// </summary>
	public Texture2D[] squareTextures = null;
	/// <summary>
	/// Expected key values in order; checkValue compares the pressed key with the entry at index
	/// score, so entry i is the answer for step i + 1.
	/// </summary>
	public int[] gameOneRules = null;
	public int[] gameTwoRules = null;
	public int[] gameThreeRules = null;
	public int[] gameFourRules = null;
	public int currentRule = 0;
	public GameObject currentBG = null;
	public GameObject currentSquare = null;
	public GameObject currentItem = null;
	public GameObject wrongObject = null;
	public GameObject correctObject = null;
	/// <summary>
	/// Correct answers needed to finish: the item prefab count for rules 0 and 1, and 1 for rules 2
	/// and 3.
	/// </summary>
	public int gameLength = 0;
	public float newWidth = 0;
	public GameObject slideKeyboard = null;
	public int score = 0;
	/// <summary>
	/// Set to "waiting" by nextItem, "evaluate" by checkValue and "ending" by evaluateGame.
	/// </summary>
	public string state = null;
	public GameObject tutorialSlides = null;
	public string masterstring = null;
	public GameObject masterObject = null;
	public GameObject fadeObj = null;
	public GameObject stopwatch = null;
	public int audioIndex = 0;
	public float totalTime = 0;
	public int totalWrongClicks = 0;
	public GameObject starObjectFab = null;
	public GameObject starObject = null;

	public virtual void Start()
	{
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");

		if (masterObject != null)
		{
			(masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setMiniBG();

			GameObject audioPlayer = GameObject.Find("helpAudio");
			if (audioPlayer != null)
			{
				audioPlayer.audio.clip = Masterfunctions.getAudio(audioIndex);
				// container.firstEntrance is shared per audioIndex, so the help clip plays by
				// itself only on the first visit; later visits assign it without playing.
				if (audioPlayer.audio.clip != null && !container.firstEntrance[audioIndex])
				{
					container.firstEntrance[audioIndex] = true;
					// The argument is a start delay of 44100 samples.
					audioPlayer.audio.Play(44100);
				}
			}

			slideKeyboard = (masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setKeyboardType();
			
			masterstring = (masterObject.GetComponent(typeof(container)) as container).masterString;

		}

		(GameObject.Find("Home").GetComponent(typeof(Menumaster)) as Menumaster).tutorialSlideFab = tutorialSlides;

		stopwatch = GameObject.Find("Stopwatch");
		// The stopwatch is driven only by messages: the target time here, and the elapsed time
		// from Update each frame.
		stopwatch.SendMessage("setTargetVal",container.timeCriteria);

		// initGame reads masterstring, so it has to run after the Master lookup above.
		initGame();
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
			}
			else if (currentState == "evaluate")
			{
				evaluateGame();
			}
			else if (currentState == "ending")
			{
				endGame();
			}
			// The check runs after the state switch, so a correct key sets "evaluate" here and
			// evaluateGame handles it on the next frame; once "ending" is set, keys are ignored
			// and the clock freezes for the star rating.
			if (state != "ending")
			{
				checkValue();
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction",totalTime);
			}
		}
	}

	public virtual void initGame()
	{
		newWidth = 0.6f;
		// masterstring holds the rule number; createGame handles values 0 to 3.
		currentRule = UnityBuiltins.parseInt(masterstring);
		score = 0;
		createGame();
	}

	public virtual void createGame()
	{
		// The background is placed at the prefab's own stored position.
		currentBG = (Object.Instantiate(bgFabs[currentRule],bgFabs[currentRule].transform.position,Quaternion.identity) as GameObject);

		int rule = currentRule;
		float scaledWidth;
		Vector3 newScale;
		if (rule == 0)
		{
			currentSquare = (Object.Instantiate(squareFab,squareFab.transform.position,Quaternion.identity) as GameObject);
			currentSquare.renderer.material.mainTexture = squareTextures[0];
			// Rules 0 and 1 shrink the picture to 80% before its aspect is fixed.
			currentSquare.transform.localScale = currentSquare.transform.localScale * 0.8f;
			// Stretches x to the texture's width/height ratio while y is kept: with x = 1 scaled
			// to 0.8 and a 512×256 texture, x becomes 0.8 × 2 = 1.6 and y stays 0.8.
			scaledWidth = currentSquare.transform.localScale.x * (UnityBuiltins.parseFloat(squareTextures[0].width) / UnityBuiltins.parseFloat(squareTextures[0].height));
			newScale = currentSquare.transform.localScale;
			newScale.x = scaledWidth;
			currentSquare.transform.localScale = newScale;
			gameLength = gameOneItemFabs.Length;
		}
		else if (rule == 1)
		{
			currentSquare = (Object.Instantiate(squareFab,squareFab.transform.position,Quaternion.identity) as GameObject);
			currentSquare.renderer.material.mainTexture = squareTextures[0];
			currentSquare.transform.localScale = currentSquare.transform.localScale * 0.8f;
			scaledWidth = currentSquare.transform.localScale.x * (UnityBuiltins.parseFloat(squareTextures[0].width) / UnityBuiltins.parseFloat(squareTextures[0].height));
			newScale = currentSquare.transform.localScale;
			newScale.x = scaledWidth;
			currentSquare.transform.localScale = newScale;
			gameLength = gameTwoItemFabs.Length;
		}
		else if (rule == 2)
		{
			currentSquare = (Object.Instantiate(squareFab,squareFab.transform.position,Quaternion.identity) as GameObject);
			currentSquare.renderer.material.mainTexture = squareTextures[1];
			scaledWidth = currentSquare.transform.localScale.x * (UnityBuiltins.parseFloat(squareTextures[1].width) / UnityBuiltins.parseFloat(squareTextures[1].height));
			newScale = currentSquare.transform.localScale;
			newScale.x = scaledWidth;
			currentSquare.transform.localScale = newScale;
			// A single correct key finishes rules 2 and 3.
			gameLength = 1;
		}
		else if (rule == 3)
		{
			currentSquare = (Object.Instantiate(squareFab,squareFab.transform.position,Quaternion.identity) as GameObject);
			currentSquare.renderer.material.mainTexture = squareTextures[1];
			scaledWidth = currentSquare.transform.localScale.x * (UnityBuiltins.parseFloat(squareTextures[1].width) / UnityBuiltins.parseFloat(squareTextures[1].height));
			newScale = currentSquare.transform.localScale;
			newScale.x = scaledWidth;
			currentSquare.transform.localScale = newScale;
			gameLength = 1;
		}
		// Shows the first item, at score 0.
		nextItem();
	}

	public virtual void checkValue()
	{
		// 100 acts as the idle value: only other key values are handled, and the key is set back
		// to 100 at the end so each press is counted once.
		if ((slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal != 100)
		{
			int previousScore;
			int rule;
			// Comparing with the score saved here tells whether this press matched, without
			// repeating the per-rule checks.
			previousScore = score;
			rule = currentRule;
			if (rule == 0)
			{
				if ((slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal == gameOneRules[score])
				{
					score++;
					state = "evaluate";
				}
			}
			else if (rule == 1)
			{
				if ((slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal == gameTwoRules[score])
				{
					score++;
					state = "evaluate";
				}
			}
			else if (rule == 2)
			{
				if ((slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal == gameThreeRules[score])
				{
					score++;
					state = "evaluate";
				}
			}
			else if (rule == 3)
			{
				if ((slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal == gameFourRules[score])
				{
					score++;
					state = "evaluate";
				}
			}
			// Feedback marks appear at the click's world x and y, 0.3 units below the keyboard's
			// z.
			GameObject feedback = null;
			Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (previousScore == score)
			{
				// Every unmatched press counts as a wrong click for the star rating.
				totalWrongClicks++;
				feedback = (Object.Instantiate(wrongObject,new Vector3(clickPoint.x,clickPoint.y,slideKeyboard.transform.position.z - 0.3f),Quaternion.identity) as GameObject);
			}
			else
			{
				feedback = (Object.Instantiate(correctObject,new Vector3(clickPoint.x,clickPoint.y,slideKeyboard.transform.position.z - 0.3f),Quaternion.identity) as GameObject);
			}
			(slideKeyboard.GetComponent(typeof(Numberboard)) as Numberboard).keyVal = 100;
		}
	}

	public virtual void evaluateGame()
	{
		// score was just incremented, so in a 3-item rule the third correct answer makes score 3
		// and ends the game; otherwise nextItem shows the item at index score.
		if (score == gameLength)
		{
			state = "ending";
		}
		else
		{
			nextItem();
		}
	}

	public virtual void endGame()
	{
		// endGame runs every frame while ending; the first call creates the star display and rates
		// time and wrong clicks, later calls wait on it.
		if (starObject == null)
		{
			starObject = (Object.Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity) as GameObject);	
			(starObject.GetComponent(typeof(Stars)) as Stars).numberOfStars = (masterObject.GetComponent(typeof(Masterfunctions)) as Masterfunctions).setStars(totalTime,totalWrongClicks);
		}
		else
		{
			// When the stars allow ending and no fade has started, the fade is shown once;
			// clearing canEnd stops this branch from repeating.
			if ((starObject.GetComponent(typeof(Stars)) as Stars).canEnd && !(fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show)
			{
				(starObject.GetComponent(typeof(Stars)) as Stars).canEnd = false;
				fadeObj.renderer.enabled = true;
				(fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show = true;
			}
			else if (!(fadeObj.renderer.material.color.a < 1))
			{
				// Reached once the fade's alpha is at least 1; container.fromMap chooses between
				// returning to the map or the level.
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

	public virtual void nextItem()
	{
		// Removes the previous step's item before the next one is spawned.
		Object.Destroy(currentItem);
		int rule = currentRule;
		if (rule == 0)
		{
			// The item index equals score, so item i is on screen while answer i is expected.
			currentItem = (Object.Instantiate(gameOneItemFabs[score],gameOneItemFabs[score].transform.position,Quaternion.identity) as GameObject);
		}
		else if (rule == 1)
		{
			currentItem = (Object.Instantiate(gameTwoItemFabs[score],gameTwoItemFabs[score].transform.position,Quaternion.identity) as GameObject);
		}
		// Returning to "waiting" keeps evaluateGame from running again until the next correct key.
		state = "waiting";
	}
}
