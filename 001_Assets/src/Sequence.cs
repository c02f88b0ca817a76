/*
 * Runs a fill-in-the-sequence minigame: each round lays out a row of slots, some already holding a
 * candy and some empty, plus loose candies that the player drags into the empty slots. Round data
 * comes from the master string on the container component, which initData parses into per-round
 * int and bool arrays. Update drives a string state machine (wait, dragging, checking, moveshape,
 * changing, ending) while the menu is closed, and adds play time to the stopwatch. createScene and
 * destroyScene build and tear down each round, and endGame shows stars and fades out once the
 * rounds run out.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Sequence : MonoBehaviour {
	
	/// <summary>
	/// One int[] per round, holding the candy prefab index expected in each slot, in row order.
	/// </summary>
	public Array games;
	/// <summary>
	/// One bool[] per round, parallel to games: true means the slot starts filled and false means
	/// the player must fill it.
	/// </summary>
	public Array rules;
	public int[] currentGame;
	public bool[] currentRules;
	
	public int game;
	
	public GameObject wrongFab;
	
	public Rect boundaries;
	
	public Transform[] positions;
	public GameObject[] candyFabs;
	/// <summary>
	/// Element 0 is used for empty slots; element 1 is used for filled slots and loose candies.
	/// </summary>
	public GameObject[] fields;
	/// <summary>
	/// Loose draggable items of the current round, kept so destroyScene can remove them.
	/// </summary>
	public Array floatingFields;
	
	/// <summary>
	/// Slot objects of the current round, by position; a correctly placed item replaces its slot
	/// here. There are 10 entries, so a round can have at most 10 slots.
	/// </summary>
	public GameObject[] currentFields;
	public GameObject currentObject;
	
	public int score;
	public int goal;
	public float timer;
	/// <summary>
	/// Depth for the next spawned item. It drops by 0.02 per item so that items never share a
	/// depth, and a dragged item goes 0.1 below it so it sits in front of all of them.
	/// </summary>
	public float positionLayer;
	
	public string state;
	
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public AudioClip munchSound;
	
	public GameObject stopwatch;
	public int audioIndex;
	
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	public GameObject starObjectFab;
	public GameObject starObject;
	
	public void Start(){
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");
		masterObject.GetComponent<Masterfunctions>().setMiniBG();
		
		masterstring = masterObject.GetComponent<container>().masterString;
		
		GameObject a = GameObject.Find("helpAudio");
		// The help clip plays only the first time this audioIndex is entered, as tracked by
		// container.firstEntrance; Play(44100) delays its start by 44100 samples.
		if(a != null){
			a.audio.clip = Masterfunctions.getAudio(audioIndex);
	    	if(a.audio.clip != null && container.firstEntrance[audioIndex] == false){
	    		container.firstEntrance[audioIndex] = true;
	    		a.audio.Play(44100);
	    	}
		}
		
		GameObject.Find("Home").GetComponent<Menumaster>().tutorialSlideFab = tutorialSlides;
		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal",container.timeCriteria);
		initGame();
		totalTime = 0;
		totalWrongClicks = 0;
	}

	public void Update () {
		if(!container.menuOpen){
			switch(state){
				case "wait":waitForClick();break;
				case "dragging":onDrag();break;
				case "checking":evaluateGame();break;
				case "changing":changeGame();break;
				case "moveshape":resetShape();break;
				case "ending":endGame();break;
				default:state = "wait";break;
			}
			// Time keeps counting in every state except ending, so the star rating includes the
			// waits for animations.
			if(state != "ending"){
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction",totalTime);
			}
		}
	}
	
	public void initGame(){
		game = 0;
		timer = 0;
		currentFields = new GameObject[10];
		floatingFields = new Array();
		games = new Array();
		rules = new Array();
		
		initData();
		createScene();
	}
	
	public void initData(){
		Array values = new Array();
		string gamesText;
		string rulesText;
		// Token 0 holds the candy indices and token 1 the fill flags; rounds are split by '&' and
		// slots by '%'. For example, "2%0%1&3%3 1%0%1&0%1" gives games [2,0,1] and [3,3] and rules
		// [true,false,true] and [false,true]. Any flag other than "1" counts as false, and the
		// string needs at least one space.
		gamesText = masterstring.Split(' ') [0];
		rulesText = masterstring.Split(' ') [1];
		
		for(int a = 0;a < gamesText.Split('&').Length;a++){
			for(int b = 0;b < gamesText.Split('&') [a].Split('%').Length;b++)values.Add(UnityBuiltins.parseInt(gamesText.Split('&') [a].Split('%') [b]));
			games.Add(values.ToBuiltin(typeof(int)));
			values.Clear();
		}
		
		for(int z = 0;z < rulesText.Split('&').Length;z++){
			for(int u = 0;u < rulesText.Split('&') [z].Split('%').Length;u++)values.Add(rulesText.Split('&') [z].Split('%') [u] == "1");
			rules.Add(values.ToBuiltin(typeof(bool)));
			values.Clear();
		}
	}
	
	public void createScene(){
		positionLayer = -0.2f;
		// game indexes the round to build and is incremented at the end, so after the last round
		// it equals games.length, which changeGame tests. Each rules entry must be at least as
		// long as its games entry.
		currentGame = (int[])games[game];
		currentRules = (bool[])rules[game];
		goal = 0;
		score = 0;
		
		for(int a = 0;a < currentGame.Length;a++){
			if(currentRules[a]){
				currentFields[a] = (GameObject)Instantiate(fields[1],positions[a].position,fields[1].transform.rotation);
				// The candy sits 0.05 above its slot and 0.01 in front of it.
				currentFields[a].GetComponent<Index>().varObject = (GameObject)Instantiate(candyFabs[currentGame[a]],new Vector3(currentFields[a].transform.position.x,currentFields[a].transform.position.y + 0.05f,currentFields[a].transform.position.z - 0.01f),Quaternion.identity);
			}
			else{
				currentFields[a] = (GameObject)Instantiate(fields[0],positions[a].position,fields[0].transform.rotation);
				// goal counts the empty slots, which is the number of correct drops that finishes
				// the round.
				goal++;
			}
			// Marking every slot "seq" stops waitForClick from picking slots up.
			currentFields[a].GetComponent<Index>().varString = "seq";
		}
		
		createItems();
		state = "wait";
		game++;
	}
	
	public void createItems(){
		GameObject a = null;
		Array b = new Array();
		
		for(int z = 0;z < currentGame.Length;z++){
			if(!currentRules[z]){
				// Each empty slot yields two loose items: one with the candy that belongs there
				// and one with a random candy as a distractor.
				a = (GameObject)Instantiate(fields[1],randomPosition(),fields[1].transform.rotation);
				a.GetComponent<Index>().varObject = (GameObject)Instantiate(candyFabs[currentGame[z]],new Vector3(a.transform.position.x,a.transform.position.y + 0.05f,a.transform.position.z - 0.01f),Quaternion.identity);
				// Parenting the candy to its field makes it follow the field while the field is
				// dragged.
				a.GetComponent<Index>().varObject.transform.parent = a.transform;
				
				b.Add(a.transform.position);
				// varVec3[0] is the item's home position; resetShape returns to it and
				// evaluateGame updates it.
				a.GetComponent<Index>().varVec3 = (Vector3[])b.ToBuiltin(typeof(Vector3));
				b.Clear();
				
				floatingFields.Add(a);
				
				// Flooring a value in [0.5, length - 0.5] gives an index from 0 to length - 1.
				// With 4 prefabs the range is [0.5, 3.5] and the result is 0 to 3.
				float randomCandy = Mathf.Floor(Random.Range(0.5f,candyFabs.Length - 0.5f));
				a = (GameObject)Instantiate(fields[1],randomPosition(),fields[1].transform.rotation);
				
				a.GetComponent<Index>().varObject = (GameObject)Instantiate(candyFabs[(int)randomCandy],new Vector3(a.transform.position.x,a.transform.position.y + 0.05f,a.transform.position.z - 0.01f),Quaternion.identity);
				a.GetComponent<Index>().varObject.transform.parent = a.transform;
				
				b.Add(a.transform.position);
				a.GetComponent<Index>().varVec3 = (Vector3[])b.ToBuiltin(typeof(Vector3));
				b.Clear();
				
				floatingFields.Add(a);
			}
		}
	}
	
	public Vector3 randomPosition(){
		Vector3 newPos = Vector3.zero;
		// Only the last of the 1 to 40 draws is kept, so the result is one point inside boundaries
		// at the current depth.
		int tries = (int)Mathf.Floor(Random.Range(1.5f,40.5f));
		
		for(int a = 0;a < tries;a++){
			newPos = new Vector3(Random.Range(boundaries.xMin,boundaries.xMax),Random.Range(boundaries.yMin,boundaries.yMax),positionLayer);
		}
		
		positionLayer -= 0.02f;
		
		return newPos;
	}
	
	public void waitForClick(){
		if(Input.GetKeyDown(KeyCode.Mouse0)){
			RaycastHit hit;
			Ray rayCast = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast(rayCast,out hit)){
				if(hit.transform.tag == "shape" && hit.transform.GetComponent<Index>().varString != "seq"){
					currentObject = hit.transform.gameObject;
					// Turning off the collider lets the release raycast in evaluateGame hit what
					// lies beneath the item rather than the item itself.
					currentObject.collider.enabled = false;
					
					Vector3 newPosi = currentObject.transform.position;
					newPosi.z = positionLayer - 0.1f;
					currentObject.transform.position = newPosi;
					
					state = "dragging";
				}
			}
		}
	}
	
	public void onDrag(){
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			state = "checking";
		}
		else{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			currentObject.transform.position = new Vector3(mousePos.x,mousePos.y,currentObject.transform.position.z);
		}
	}
	
	public void changeGame(){
		// game has already been advanced past the round that just finished, so equality means no
		// rounds are left.
		if(game == games.length){
			state = "ending";
		}
		else if(aniObject.GetComponent<QualedexAni>().canChange){
			destroyScene();
			createScene();
			state = "wait";
		}
	}
	
	public void resetShape(){
		if(timer < 1){
			// Lerping from the current position with a growing timer eases the item home. The
			// timer grows by 2 per second, so the state returns to wait after about half a second.
			currentObject.transform.position = Vector3.Lerp(currentObject.transform.position,currentObject.GetComponent<Index>().varVec3[0],timer);
			timer += Time.deltaTime*2;
		}
		else{
			timer = 0;
			state = "wait";
		}
	}
	
	public void evaluateGame(){
		RaycastHit hit;
		Ray rayCast = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(rayCast,out hit)){
			if(hit.transform.tag == "shape"){
				for(int z = 0;z < currentFields.Length;z++){
					if(currentFields[z] == hit.transform.gameObject){
						// Only slots whose Index.index is 0 take a drop. The candy's Index.index
						// minus one must equal the slot's expected index; for example, a candy
						// with index 3 fits a slot that expects 2.
						if(hit.transform.GetComponent<Index>().index == 0){
							if(currentGame[z] == currentObject.GetComponent<Index>().varObject.GetComponent<Index>().index - 1){
								Vector3 temp = hit.transform.position;
								GameObject tempObj = currentFields[z];
								currentObject.transform.position = temp;
								// The item takes the slot's place in currentFields so that
								// destroyScene removes it. Clearing currentObject leaves its
								// collider off, so it cannot be dragged again.
								currentFields[z] = currentObject;
								currentObject = null;
								Destroy(tempObj);
								
								audio.clip = munchSound;
								audio.Play();
								
								score++;
								
								//proper
								if(score == goal){
									// Flag 0 marks a finished round, flag 1 a correct drop with
									// slots still empty, and flag 2 a wrong drop.
									QualedexAni.setAnimationFlag(aniObject,0);
								}
								else{
									QualedexAni.setAnimationFlag(aniObject,1);
								}
							}
							else{
								QualedexAni.setAnimationFlag(aniObject,2);
								totalWrongClicks++;
							}
						}
					}
				}
			}
		}
		// An item still held was not placed. Inside boundaries it stays where it was dropped, back
		// at its original depth, and that spot becomes its new home; outside boundaries it
		// animates back.
		if(currentObject != null){
			currentObject.collider.enabled = true;
			if(boundaries.Contains(new Vector2(currentObject.transform.position.x,currentObject.transform.position.y))){
				Vector3 newPosi2 = currentObject.transform.position;
				newPosi2.z = currentObject.GetComponent<Index>().varVec3[0].z;
				currentObject.transform.position = newPosi2;
				
				currentObject.GetComponent<Index>().varVec3[0] = currentObject.transform.position;
				currentObject = null;
				state = "wait";
			}
			else{
				state = "moveshape";
			}
		}
		else{
			state = "wait";
		}
		
		// A finished round overrides whatever state was set above.
		if(score == goal){
			state = "changing";
		}
	}
	
	public void destroyScene(){
		for(int a = 0;a < currentFields.Length;a++){
			if(currentFields[a] != null){
				Destroy(currentFields[a]);
				currentFields[a] = null;
			}
		}
		
		// Destroys the loose items and then empties the list, leaving it ready for createItems to
		// refill.
		for(int b = 0;b < floatingFields.length;b++){
			if(floatingFields[b] as GameObject != null){
				Destroy(floatingFields[b] as GameObject);
			}
		}
		
		floatingFields.Clear();
	}
	
	public void endGame(){
		if(aniObject.GetComponent<QualedexAni>().canChange){
			// The star object is created only once; setStars turns total time and wrong clicks
			// into a star count.
			if(starObject == null){
				starObject = (GameObject)Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity);
				starObject.GetComponent<Stars>().numberOfStars = masterObject.GetComponent<Masterfunctions>().setStars(totalTime,totalWrongClicks);
			}
			else if(starObject.GetComponent<Stars>().canEnd){
				// The fade starts once. When its alpha reaches 1, the scene hands over to the map
				// or the level, depending on container.fromMap.
				if(fadeObj.GetComponent<Fadetoblack>().show == false){
					starObject.GetComponent<Stars>().canEnd = false;
					fadeObj.renderer.enabled = true;
					fadeObj.GetComponent<Fadetoblack>().show = true;
				}
				if(fadeObj.renderer.material.color.a >= 1){
					if(container.fromMap){
						Masterfunctions.enterMap();
					}
					else{
						Masterfunctions.enterLevel();
					}
				}
		    }
		}
	}
}
