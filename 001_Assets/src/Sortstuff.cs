/*
 * Runs a sorting minigame: coloured shapes are scattered over a play area, and the player drags
 * each one into one of three boxes that accept either a colour or a colour plus a shape. Each
 * round is one space-separated token of the master string, parsed into ints that set shape counts,
 * shape colours, box shapes and box colours. Update drives a string state machine (waiting,
 * holding, checking, animate, changing, ending) while the menu is closed and feeds total time to
 * the stopwatch. setupScore counts the correct drops a round needs, checkOnRelease counts them
 * down, and checkProgress moves on at zero.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Sortstuff : MonoBehaviour {
	/// <summary>
	/// One int[] per round. Entries 0-2 give how many of each of the three shape prefabs to spawn,
	/// 3-5 give each shape type's colour index (4 means mixed), 6-8 give the shape each box
	/// requires (0 for none, otherwise prefab index plus 1), and 9-11 give each box's colour index.
	/// </summary>
	public Array gameArr;
	public GameObject[] shapeFabs;
	public GameObject[] boxes;
	public Color[] colors;
	/// <summary>
	/// Loose shapes still in play this round.
	/// </summary>
	public Array currentGameObjects;
	public GameObject selectedShape;
	
	public int game;
	public Rect boundaries;
	public string state;
	/// <summary>
	/// Depth for the next spawned shape; it drops by 0.02 per shape.
	/// </summary>
	public float objZ;
	public float timer;
	/// <summary>
	/// Correct drops still needed this round: setupScore adds to it and each correct drop removes
	/// one.
	/// </summary>
	public int score;
	
	public GameObject correctObj;
	public GameObject wrongObj;
	
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	
	public GameObject stopwatch;
	public int audioIndex;
	
	public AudioClip returnSound;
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
				case "waiting":checkClick();break;
				case "holding":moveShape();break;
				case "checking":checkProgress();break;
				case "animate":resetPosition();break;
				case "changing":changeGame();break;
				case "ending":endGame();break;
				default:state = "waiting";break;
			}
			if(state != "ending"){
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction",totalTime);
			}
		}
	}
	
	public void initGame(){
		gameArr = new Array();
		currentGameObjects = new Array();
		state = "waiting";
		
		initData();
		createGame();
	}
	
	public void initData(){
		Array numbers = new Array();
		for(int z = 0;z < masterstring.Split(' ').Length;z++){
			// For example, "2%3%1%1%4%2%0%2%0%1%2%3" is one round: two shape-0s in colour 1, three
			// shape-1s in mixed colours and one shape-2 in colour 2. Box 1 requires shape 1 in
			// colour 2, while boxes 0 and 2 accept colours 1 and 3 by colour alone.
			for(int t = 0;t < masterstring.Split(' ') [z].Split('%').Length;t++)numbers.Add(UnityBuiltins.parseInt(masterstring.Split(' ') [z].Split('%') [t]));
			gameArr.Add(numbers.ToBuiltin(typeof(int)));
			numbers.Clear();
		}
	}

	public void createGame(){
		int[] values = null;
		int indexHelper;
		
		values = (int[])gameArr[game];
		
		objZ = -0.1f;
		for(int a = 0;a < 3;a++){
			indexHelper = 0;
			for(int b = 0;b < values[a];b++){
				GameObject obj = (GameObject)Instantiate(shapeFabs[a],randomPosition(),shapeFabs[a].transform.rotation);
				
				Array c = new Array();
				c.Add(obj.transform.position);
				obj.GetComponent<Index>().varVec3 = (Vector3[])c.ToBuiltin(typeof(Vector3));
				c.Clear();
				
				// In mixed mode, the first four shapes of type a take the colour of box a. Later
				// shapes take a random index from 1 to 3, found by flooring a value in [1.5, 3.5].
				// A shape's Index.index holds its colour index, which the box checks compare.
				if(values[a + 3] == 4){
					int colorIndex;
					if(indexHelper < 4){
						colorIndex = values[a + 9];
						indexHelper++;
					}else colorIndex = (int)Mathf.Floor(Random.Range(1.5f,3.5f));
					
					obj.renderer.material.color = colors[colorIndex];
					obj.GetComponent<Index>().index = colorIndex;
				}
				else{
					obj.renderer.material.color = colors[values[a + 3]];
					obj.GetComponent<Index>().index = values[a + 3];
				}
				currentGameObjects.Add(obj);
			}
		}
		
		for(int z = 0;z < 3;z++){
			Vector3 boxPos = boxes[z].transform.position;
			foreach(MeshRenderer y in boxes[z].GetComponentsInChildren<MeshRenderer>()) y.renderer.material.color = colors[values[z + 9]];
			if(values[z + 6] != 0){
				// A required shape is shown as a copy with no collider, drawn in the box's colour.
				// The box keeps it in varObject, whose varString the drop checks compare with the
				// dragged shape's varString.
				GameObject boxShape = (GameObject)Instantiate(shapeFabs[values[z + 6] - 1],new Vector3(boxPos.x,boxPos.y - 0.05f,-1.1f),shapeFabs[0].transform.rotation);
				boxShape.collider.enabled = false;
				boxShape.renderer.material.color = boxes[z].GetComponentInChildren<MeshRenderer>().renderer.material.color;
				boxes[z].GetComponent<Index>().varObject = boxShape;
			}
			// The box's Index.index holds its colour index for the same comparisons.
			boxes[z].GetComponent<Index>().index = values[z + 9];
		}
		setupScore();
		
		game++;
	}
	
	public void changeGame(){
		if(aniObject.GetComponent<QualedexAni>().canChange){
			clearGameobjects();
			createGame();
			state = "waiting";
		}
	}
	
	public Vector3 randomPosition(){
		// objZ is lowered before use, so the first shape of a round sits at -0.12.
		objZ -= 0.02f;
		Vector3 newPos = Vector3.zero;
		int tries = (int)Mathf.Floor(Random.Range(1.5f,40.5f));
		
		for(int a = 0;a < tries;a++){
			// y is drawn from -1.35 rather than boundaries.yMin; checkOnRelease uses the same
			// limit for a valid resting place. Only the last of the 1 to 40 draws is kept.
			newPos = new Vector3(Random.Range(boundaries.xMin,boundaries.xMax),Random.Range(-1.35f,boundaries.yMax),objZ);
		}
		return newPos;
	}
	
	public void clearGameobjects(){
		for(int a = 0;a < currentGameObjects.length;a++){
			Destroy(currentGameObjects[a]  as GameObject);
		}
		currentGameObjects.Clear();
		for(int c = 0;c < 3;c++){
			if(boxes[c].GetComponent<Index>().varObject != null){
				Destroy(boxes[c].GetComponent<Index>().varObject);
				boxes[c].GetComponent<Index>().varObject = null;
			}
		}
	}
	
	public void checkProgress(){
		if(score == 0){
			state = "changing";
			// createGame has already advanced game, so equality with gameArr.length means the
			// round that just finished was the last one.
			if(game == gameArr.length){
				state = "ending";
			}
		}
		else{
			state = "waiting";
		}
	}
	
	public void resetPosition(){
		// The timer grows by 3 per second, so the shape eases home in about a third of a second.
		// Its collider comes back only at the end, so it cannot be grabbed while in flight.
		selectedShape.transform.position = Vector3.Lerp(selectedShape.transform.position,
		selectedShape.GetComponent<Index>().varVec3[0],timer);
		if(timer >= 1){
			timer = 0;
			selectedShape.collider.enabled = true;
			selectedShape = null;
			state = "waiting";
		}
		else timer += Time.deltaTime*3;
	}
	
	public void checkClick(){
		if(Input.GetKeyDown(KeyCode.Mouse0)){
			RaycastHit hit;
			Ray rayCast = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast(rayCast,out hit)){
				if(hit.transform.tag == "shape"){
					selectedShape = 
					hit.transform.gameObject;
					// The collider is turned off so the release ray misses the shape itself. Box
					// icons have no active collider, so they cannot be picked.
					selectedShape.collider.enabled = false;
					state = "holding";
				}
			}
		}
	}
	
	public void moveShape(){
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			checkOnRelease();
		}
		else{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			selectedShape.transform.position = new Vector3(mousePos.x,mousePos.y,selectedShape.transform.position.z);
			
			mousePos = selectedShape.transform.position;
			
			// Keeps the dragged shape inside boundaries, whatever the cursor does.
			if(mousePos.x < boundaries.xMin)mousePos.x = boundaries.xMin;
			if(mousePos.x > boundaries.xMax)mousePos.x = boundaries.xMax;
			
			if(mousePos.y < boundaries.yMin)mousePos.y = boundaries.yMin;
			if(mousePos.y > boundaries.yMax)mousePos.y = boundaries.yMax;
			
			selectedShape.transform.position = mousePos;
		}
	}
	
	public void checkOnRelease(){
		RaycastHit hit;
		// The ray starts one unit in front of the shape and points along +z, so it finds what lies
		// under the shape's centre rather than under the cursor.
		Ray fakeRay = new Ray(selectedShape.transform.position + new Vector3(0,0,-1),new Vector3(0,0,1));
		GameObject marker = null;
		
		if(Physics.Raycast(fakeRay,out hit)){
			if(hit.transform.tag == "box"){
				if(hit.transform.GetComponent<Index>().varObject != null){
					// A box with an icon needs both shape and colour to match; a box without an
					// icon checks colour only.
					if(hit.transform.GetComponent<Index>().varObject.GetComponent<Index>().varString == selectedShape.GetComponent<Index>().varString && hit.transform.GetComponent<Index>().index == selectedShape.GetComponent<Index>().index){
						score--;
						marker = (GameObject)Instantiate(correctObj,selectedShape.transform.position,correctObj.transform.rotation);
						
						if(score == 0){
							QualedexAni.setAnimationFlag(aniObject,0);
						}
						else{
							QualedexAni.setAnimationFlag(aniObject,1);
						}
						
						Vector3 markerPos = marker.transform.position;
						markerPos.z = -1.5f;
						marker.transform.position = markerPos;
						
						removeObject();
						state = "checking";
					}
				}
				else if(hit.transform.GetComponent<Index>().index == selectedShape.GetComponent<Index>().index){
					score--;
					marker = (GameObject)Instantiate(correctObj,selectedShape.transform.position,correctObj.transform.rotation);
					
					QualedexAni.setAnimationFlag(aniObject,1);
					
					Vector3 markerPos = marker.transform.position;
					markerPos.z = -1.5f;
					marker.transform.position = markerPos;
					
					removeObject();
					state = "checking";
				}
			}
			// Any hit that was not a correct drop, whether a wrong box or some other collider,
			// counts as a wrong drop: a marker appears at the cursor, the shape is sent home and a
			// wrong click is counted.
			if(selectedShape != null){
				Vector3 posi = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				marker = (GameObject)Instantiate(wrongObj,new Vector3(posi.x,posi.y,-1.5f),wrongObj.transform.rotation);
				state = "animate";
				audio.PlayOneShot(returnSound,audio.volume * container.Effects);
				
				QualedexAni.setAnimationFlag(aniObject,2);
				totalWrongClicks++;
			}
		}
		
		// A shape still held here means the ray hit nothing. Above y -1.35 the drop becomes its
		// new home; at or below that line it is sent back.
		if(selectedShape != null && state != "animate"){
			selectedShape.collider.enabled = true;
			if(selectedShape.transform.position.y > -1.35f){
				selectedShape.GetComponent<Index>().varVec3[0] = selectedShape.transform.position;
				selectedShape = null;
				state = "waiting";
			}
			else{
				state = "animate";
				audio.PlayOneShot(returnSound,audio.volume * container.Effects);
			}
		}
	}
	
	public void removeObject(){
		for(int z = 0;z < currentGameObjects.length;z++){
			// Clearing selectedShape after the first match stops later iterations from matching,
			// so the index shift caused by RemoveAt does no harm.
			if(selectedShape != null && selectedShape == currentGameObjects[z] as GameObject){
				Destroy(currentGameObjects[z]  as GameObject);
				currentGameObjects.RemoveAt(z);
				selectedShape = null;
			}
		}
	}
	
	public void setupScore(){
		// For each shape, adds one per box that would accept it, using the same tests as
		// checkOnRelease. It does not reset score, so it relies on score being 0 beforehand, which
		// holds when checkProgress ends a round.
		for(int a = 0;a < currentGameObjects.length;a++){
			for(int c = 0;c < 3;c++){
				if(boxes[c].GetComponent<Index>().varObject != null){
					if(boxes[c].GetComponent<Index>().varObject.GetComponent<Index>().varString == (currentGameObjects[a] as GameObject).GetComponent<Index>().varString && boxes[c].GetComponent<Index>().index == (currentGameObjects[a] as GameObject).GetComponent<Index>().index){
						score++;
					}
				}
				else{
					if(boxes[c].GetComponent<Index>().index == (currentGameObjects[a] as GameObject).GetComponent<Index>().index){
						score++;
					}
				}
			}
		}
	}
	
	public void endGame(){
		if(aniObject.GetComponent<QualedexAni>().canChange){
			// The star object is created only once; the fade then starts once, and when its alpha
			// reaches 1 the scene leaves for the map or the level, depending on container.fromMap.
			if(starObject == null){
				starObject = (GameObject)Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity);
				starObject.GetComponent<Stars>().numberOfStars = masterObject.GetComponent<Masterfunctions>().setStars(totalTime,totalWrongClicks);
			}
			else if(starObject.GetComponent<Stars>().canEnd){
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
