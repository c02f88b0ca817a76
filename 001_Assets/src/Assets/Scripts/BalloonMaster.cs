/*
 * Runs a balloon-popping mini game in rounds. `initGame` parses `masterstring` into one int array
 * per round. `createScene` builds each round's balloons and rule display. `Update` then drives a
 * string state machine: clicks are judged in "waiting", the score is compared with the round's
 * target in "checking", and "changing" runs `changeGame`, which pops the balloons and builds the
 * next round or clears `activeGame`. After that, `endGame` runs every frame to show stars, fade
 * out and leave. `totalTime` and `totalWrongClicks` add up across all rounds and feed the star
 * rating.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class BalloonMaster : MonoBehaviour
{
	
	public Transform[] positions;
	
	/// <summary>
	/// One int[] per round, appended by initData; the layout of each entry is described above
	/// createScene.
	/// </summary>
	public Array games;
	public int[] currentGame;
	/// <summary>
	/// Index of the next round to load; createScene reads it and then increments it, so after the
	/// last round it equals games.length.
	/// </summary>
	public int game;
	
	public GameObject balloonFab;
	public GameObject[] balloons;
	public GameObject[] numberFabs;
	public GameObject additionFab;
	public Color[] colors;
	public int score;
	public GameObject wrongObj;
	public GameObject ruleGuide;
	
	/* Steuervariablen */
	public bool activeGame;
	public bool popping;
	public GameObject ruleNumber;
	public GameObject ruleColor;
	/// <summary>
	/// Holds "waiting", "checking", "changing", or "" while changeGame pauses between rounds.
	/// </summary>
	public string state;
	public float timer;
	
	public GameObject tutorialSlides;
	
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public GameObject stopwatch;
	
	/// <summary>
	/// Selects both the help clip and its firstEntrance flag.
	/// </summary>
	public int audioIndex;
	
	
	/* Stats zur Bewertung, welche am Ende des Spiels verwendet werden */
	public float totalTime;
	public int totalWrongClicks;
	
	public GameObject aniObject;
	
	public GameObject starObjectFab;
	public GameObject starObject;
	public GameObject audioReminderFab;  		// ein Knopf, der bei einem eniegebliebenen Audio die Level - Instruktion abspielt.
	
	void Start()
	{
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");
		
		/* Handling des Entrance-Audios */
		if(masterObject!=null)
		{
			masterObject.GetComponent<Masterfunctions>().setMiniBG();
			var go = GameObject.Find("helpAudio");
			if(go!=null)
			{
				// The first visit plays the clip once and marks it heard. Play(44100) delays
				// playback by 44100 samples, about one second.
				go.audio.clip = Masterfunctions.getAudio(audioIndex);
				if(go.audio.clip!=null && container.firstEntrance[audioIndex]==false)
				{
					container.firstEntrance[audioIndex] = true;
					go.audio.Play(44100);
				}
				else if(container.tens)
				{
					go.audio.Play(44100);
					var reminder = Instantiate(audioReminderFab);
				}
			}	
			
			masterObject.GetComponent<Masterfunctions>().setBarType();
			
			// Must be read before initGame below, because initData parses this string.
			masterstring = masterObject.GetComponent<container>().masterString;
		}

		GameObject.Find("Home").GetComponent<Menumaster>().tutorialSlideFab = tutorialSlides;
		
		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal",container.timeCriteria);
		
		
		initGame();
		totalTime = 0;
		totalWrongClicks = 0;
		
	}
	
	void Update()
	{
		if(!container.menuOpen)
		{
			if(activeGame)
			{
				switch(state)
				{
					case "waiting":
					{
						// Clicks are only handled in "waiting", so they are ignored during the
						// pause between rounds.
						if(Input.GetKeyDown(KeyCode.Mouse0)) onClick();
						break;
					}
					case "checking":
					{
						// Reached only after a correct click.
						if(score == currentGame[1])
							state = "changing";
						else state = "waiting";
						break;
					}
					case "changing":
					{
						// In the non-final branch changeGame sets state to "" before yielding, so
						// this coroutine is not started again next frame. In the final branch
						// activeGame becomes false, which routes Update to endGame.
						StartCoroutine(changeGame());
						break;
					}
				}
			
				
				// Time counts only while a round is playable and the menu is closed.
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction",totalTime);

			}
			else
			{
				endGame();	
			}
		}
	}

	
	/* Game Initializations -------------------*/
	public void initData()
	{
		Array gameArray = new Array();
		
		// Rows are separated by '&' and values by '%'. For example, "6%3%2%0%0%0%0&8%2%0%4%1%5%0"
		// gives two rounds: {6,3,2,0,0,0,0} and {8,2,0,4,1,5,0}.
		string[] rows = masterstring.Split(new char[]{'&'});
		for (int i=0, n=rows.Length; i<n; i++)
		{
			string[] values = rows[i].Split(new char[]{'%'});
			for(int j=0, m=values.Length; j<m; j++)
			{
				gameArray.Add(UnityBuiltins.parseInt(values[j]));
			}
			// The buffer is converted to an int[] before it is cleared for the next row.
			games.Add(gameArray.ToBuiltin(typeof(int)));
 			gameArray.Clear();
		}
	}

	public void initGame()
	{
		// Recreated here because initData only appends.
		games = new Array();
		activeGame = true;
		game = 0;
		state = "waiting";
		popping = true;
		
		// Colour codes are 1-based: code c uses colors[c-1], so valid codes are 1 to 6.
		colors = new Color[6];
		colors[0] = Color.blue;
		colors[1] = Color.red;
		colors[2] = Color.green;
		colors[3] = Color.cyan;
		colors[4] = Color.magenta;
		colors[5] = Color.yellow;
		
		initData();		
		createScene();
	}
	
	public void assignColor(GameObject balloon)
	{
		int index = 0;
		
		// Target balloons, whose index is the target number or -1 when there is no number rule,
		// get the target colour; all others get currentGame[4]. A value of 0 falls through to a
		// random colour.
		if(balloon.GetComponent<Index>().index == currentGame[3] && currentGame[3] > 0 || balloon.GetComponent<Index>().index == -1)
			index = currentGame[2];
		else 
			index = currentGame[4];
			
		// Floor of Range(1.5,6.5) gives 1 to 6. It re-rolls away from the target colour only when
		// there is no number rule, since colour alone must then tell targets apart.
		if(index==0)
			do index = (int)Mathf.Floor(Random.Range(1.5f,6.5f));
			while(index == currentGame[2] && currentGame[3] == 0);

		balloon.renderer.material.color = colors[index-1];
	}
	
	
	public void assignNumber(GameObject balloon)
	{
		int index;
		index = currentGame[3];
		
		// Without a number rule, balloons carry no label.
		if(currentGame[3]==0) return;
			
		// Non-targets draw from 1 to currentGame[5], excluding the target. For example, with
		// target 3 and max 5 the possible values are 1, 2, 4 and 5.
		if(balloon.GetComponent<Index>().index != currentGame[3])
			while(index == currentGame[3])
				index = (int)Mathf.Floor(Random.Range(1.5f,currentGame[5]+0.5f));
		
		Vector3 pos;
		pos = balloon.transform.position;

		if(currentGame[6]==1)
		{
			balloon.GetComponent<Index>().varObject = (GameObject)Instantiate(additionFab,new Vector3(pos.x,pos.y + 0.2f,pos.z-0.1f),additionFab.transform.rotation);
			balloon.GetComponent<Index>().varObject.transform.parent = balloon.transform;
			// Scales against the balloon's own scale so the addition label keeps a similar size.
			balloon.GetComponent<Index>().varObject.transform.localScale = Vector3.one * (2-balloon.transform.localScale.x);
			balloon.GetComponent<Index>().varObject.GetComponent<Addition>().newAddition(index,
																				"aller",
																				new Color(1.0f,0.9f,0.9f));	
		}
		else
		{
			balloon.GetComponent<Index>().varObject = (GameObject)Instantiate(numberFabs[index],new Vector3(pos.x,pos.y + 0.25f,pos.z-0.1f),numberFabs[index].transform.rotation);
			balloon.GetComponent<Index>().varObject.transform.parent = balloon.transform;
			balloon.GetComponent<Index>().varObject.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
			balloon.GetComponent<Index>().varObject.renderer.material.color = new Color(1.0f,0.9f,0.9f);
		}
		
	}
	
	/* Event Handling ( Maus Links ) --------------------------------------------*/
	public void onClick()
	{
		RaycastHit hit;
		var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// Only hits on objects tagged "balloon" count; clicks on empty space change nothing.
		if (Physics.Raycast(ray, out hit))
		{
			if(hit.transform.tag == "balloon")
			{
				GameObject wrongClick = null;
				if(evaluateClick(hit.transform.gameObject))
				{
					hit.transform.GetComponent<Oneshotsprite>().animate = true;
					// Disabling the collider stops the same balloon from scoring twice.
					hit.transform.collider.enabled = false;
		
					score++;
					if(score == currentGame[1])
					{
						// The animation flag is 0 when the round is complete, 1 for other correct
						// clicks and 2 for wrong ones.
						QualedexAni.setAnimationFlag(aniObject, 0 );	
					}
					else 
					{
						QualedexAni.setAnimationFlag(aniObject, 1 );
					}
					state = "checking";					
				}
				else
				{
					wrongClick = (GameObject)Instantiate(wrongObj,hit.point,wrongObj.transform.rotation);
					QualedexAni.setAnimationFlag(aniObject, 2 );
					Vector3 wrongPos = wrongClick.transform.position;
					// Moved forward so the marker draws in front of the balloon.
					wrongPos.z = -0.3f;
					wrongClick.transform.position = wrongPos;
					
					totalWrongClicks++;
				}
			}
		}

	}
	
	/* Ueberprueft, ob das geklickte Objekt korrekt ist. */
	public bool evaluateClick(GameObject balloon)
	{
		bool correct = false;
		
		// The number or target marker is checked first, then the colour. For example, with no
		// number rule and colour code 2, only a balloon with index -1 that is red passes.
		if(currentGame[3] != 0)
		{
			if(balloon.GetComponent<Index>().index == currentGame[3])
				correct = true;
		}
		else if(balloon.GetComponent<Index>().index == -1)
			correct = true;
			
		if(correct)
		{
			if(currentGame[2]!=0)
			{
				// Compares with the exact value that assignColor stored.
				if(balloon.renderer.material.color!=colors[currentGame[2]-1])
					correct = false;					
			}
				
		}
		return correct;
	}
	
	public IEnumerator deleteScene()
	{
		// Pops one balloon every 0.1 s; entries destroyed meanwhile are skipped.
		foreach(GameObject balloon in balloons)
		{
			yield return new WaitForSeconds(0.1f);
			if(balloon != null)
			{
				balloon.GetComponent<Oneshotsprite>().animate = true;
			}
		}
	}
	
	public IEnumerator changeGame()
	{
		// True when the round just finished was the last one.
		if(game == games.length)
		{
			StartCoroutine(deleteScene());
			activeGame = false;
		}
		else
		{
			state = "";
			StartCoroutine(deleteScene());
			// Waits 0.1 s per balloon plus 0.5 s; for example, 8 balloons give 1.3 s, which
			// outlasts deleteScene's 0.8 s sequence.
			yield return new WaitForSeconds(currentGame[0] * 0.1f + 0.5f);
			createScene();	
		}
	}
	
	
	public void endGame()
	{
		// Advances one stage per frame. It first spawns the stars; then, once they allow it,
		// starts the fade; and when the fade is fully opaque, it leaves to the map or the level.
		if(aniObject.GetComponent<QualedexAni>().canChange)
		{

			if(starObject == null)
			{
				starObject = (GameObject)Instantiate(starObjectFab, new Vector3(0,4.7f,-2), Quaternion.identity);
				starObject.GetComponent<Stars>().numberOfStars = masterObject.GetComponent<Masterfunctions>().setStars(totalTime, totalWrongClicks);				
			}
			else if(starObject.GetComponent<Stars>().canEnd && fadeObj.GetComponent<Fadetoblack>().show==false)
			{
				starObject.GetComponent<Stars>().canEnd = false;
				fadeObj.renderer.enabled = true;
				fadeObj.GetComponent<Fadetoblack>().show = true;
			}
			else if(fadeObj.renderer.material.color.a >= 1)
			{
				if(container.fromMap)
					Masterfunctions.enterMap();
				else
					Masterfunctions.enterLevel();
			}
		}

	}

	/* Baut die naechste Runde: currentGame = (int[])games[game] -
	   [0] Anzahl Ballons, [1] Anzahl zu platzen, [2] Zielfarbe (0 = egal), [3] Zielzahl (0 = keine),
	   [4] Farbe der anderen Ballons (0 = zufaellig), [5] hoechste Zahl, [6] 1 = Zahlen als Addition */
	public void createScene()
	{
		// Requires game < games.length; changeGame checks this before calling.
		currentGame = (int[])games[game];
		game++;
		score = 0;
		
		/* Regel anzeigen */
		Destroy(ruleColor);
		Destroy(ruleNumber);
		// The rule display is rebuilt every round after the previous one is destroyed.
		ruleColor = (GameObject)Instantiate(ruleGuide, ruleGuide.transform.position, ruleGuide.transform.rotation);
		if(currentGame[2] != 0)
			ruleColor.renderer.material.color = colors[currentGame[2]-1];
		if(currentGame[3] != 0)
		{
			Vector3 rulePos = ruleColor.transform.position;
			ruleNumber = (GameObject)Instantiate(numberFabs[currentGame[3]],new Vector3(rulePos.x,rulePos.y + 0.25f,rulePos.z-0.1f),numberFabs[currentGame[3]].transform.rotation);
			ruleNumber.renderer.material.color = new Color(1.0f,0.9f,0.9f);
		}
		
		/* Ballons auf zufaellige Positionen; die ersten currentGame[1] sind die richtigen */
		balloons = new GameObject[currentGame[0]];
		for(int i=0; i<currentGame[0]; i++)
		{
			// Partial Fisher-Yates shuffle: each balloon takes a distinct position, which needs
			// currentGame[0] <= positions.Length.
			int slot = Random.Range(i, positions.Length);
			Transform holder = positions[i];
			positions[i] = positions[slot];
			positions[slot] = holder;
			
			balloons[i] = (GameObject)Instantiate(balloonFab, positions[i].position, balloonFab.transform.rotation);
			if(i < currentGame[1])
				balloons[i].GetComponent<Index>().index = currentGame[3] > 0 ? currentGame[3] : -1;
			else
				balloons[i].GetComponent<Index>().index = 0;
			// Both methods read the Index.index set just above, so it must be assigned first.
			assignColor(balloons[i]);
			assignNumber(balloons[i]);
		}
		
		// Re-enables click handling for the new round.
		state = "waiting";
	}
}
