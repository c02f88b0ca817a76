/*
 * Runs a drag-and-drop matching round for a number game. Start reads a master string of rounds,
 * and each round spawns a background, shuffled number pieces and draggable dot boxes. Update
 * drives a string state machine: clicking a "field" object starts a drag, and releasing it near a
 * piece is checked for a match. A correct drop removes both objects and scores a point. A wrong
 * drop counts a mistake, and the box slides back. When every pair of a round is matched, the next
 * round is built, and after the last round stars are shown and the screen fades before the map or
 * level is entered.
 */
using UnityEngine;

[System.Serializable]
public class Puzzle : MonoBehaviour {
	// Array which will hold the data of:
	//    0 - Background image
	//    1 - Addition
	//    2 - Matching mode (0=same number, 1=pairs making ten)
	//    3 - Image dotbox fits in
  public UnityScript.Lang.Array games;
  /// <summary>
  /// Row of games picked by createScene for the round in play.
  /// </summary>
  public int[] game;
  /// <summary>
  /// Incremented as soon as a round is created, so after building round n it equals n, and
  /// evaluateGame compares it with games.length to detect the last round.
  /// </summary>
  public int gameCount = 0;

  // Prefabs for the background images
  public GameObject[] BGFabs;
  // Prefabs for the puzzle pieces holding the answers - no correct order for these puzzles
  public GameObject[] pieceFabs; 
  // dotBoxes in use for classification
  public GameObject[] dotboxFabs;
  public Transform[] dotboxPositions;
  // addition entities
  public GameObject[] fontFabs;
  public GameObject additionFab;
  public Vector3 fontScale;
  
  // The background image currently in use (used mainly for destroy() calls)
  public GameObject currentBG;
  // The dotboxes being used for classification 
  public GameObject[] currentBoxes;
  
  /// <summary>
  /// Pieces and boxes use the Index.index count of the background as their length, and matched
  /// entries are set to null rather than removed.
  /// </summary>
  public GameObject[] currentPieces;
  
  // Current piece selected to drag
  public GameObject currentSelected;

	// Keep track of your amount correct throughout the game
	public int score = 0;
	// Used for position movements
	public float timer = 0;
	
	// Store the starting position of a piece
	public Vector3 returnPos;
	// These bounds are for the demarcation points for the scene. NOTE that the outerBounds must be a bigger rectangle than innerBounds
  public Rect outerBounds;
  public Rect innerBounds;
  
	// Prefabs for the correct/wrong feedback
	public GameObject correctFab;
	public GameObject wrongFab;
	
	// FSM lite for the game
	public string state = "waiting"; // waiting - waiting for user input
	
	// Hold the master data of the whole gather-sorting experience
	public GameObject tutorialSlides;
	/// <summary>
	/// Rows are separated by '&amp;' and numbers within a row by '%', for example "3%0%1%2&amp;..."
	/// giving {3,0,1,2}.
	/// </summary>
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public GameObject stopwatch;
	public int audioIndex;
  public AudioClip returnSound;
	
  /// <summary>
  /// Grows every frame while not ending and not paused, and feeds both the stopwatch and the star
  /// rating.
  /// </summary>
  public float totalTime;
  public int totalWrongClicks;

  public GameObject aniObject;

	public GameObject starObjectFab;
	public GameObject starObject;
	
	public GameObject audioReminderFab;
	
	// Use this for initialization
  public virtual void Start() {
    // masterstring must be set before initGame parses it; without a Master object the serialized
    // value is used.
    fadeObj = GameObject.Find("FTBObj");
    
    masterObject = GameObject.Find("Master");  
    if (masterObject != null) {
    	masterObject.GetComponent<Masterfunctions>().setMiniBG();
    	GameObject audioObj = GameObject.Find("helpAudio");
    	if (audioObj != null){
				audioObj.audio.clip = Masterfunctions.getAudio(audioIndex);
				// Help audio plays, delayed by 44100 samples, only on the first entrance for this
				// audioIndex, or always when container.tens is set, in which case a reminder is
				// also spawned.
				if (audioObj.audio.clip != null && !container.firstEntrance[audioIndex]){
					container.firstEntrance[audioIndex] = true;
					audioObj.audio.Play(44100);
				}else
					if (container.tens){
						audioObj.audio.Play(44100);
						GameObject newAudio = (GameObject)Instantiate(audioReminderFab);
					}
			}
      masterObject.GetComponent<Masterfunctions>().setBarType();
      masterstring = masterObject.GetComponent<container>().masterString;     
    }
    GameObject.Find("Home").GetComponent<Menumaster>().tutorialSlideFab = tutorialSlides;
    
    stopwatch = GameObject.Find("Stopwatch");
    stopwatch.SendMessage("setTargetVal",container.timeCriteria);
    
    
    initGame();
    totalTime = 0;
    totalWrongClicks = 0;
  }
	

  // Update is called once per frame
  public virtual void Update () {
    // An open menu freezes both the state machine and the elapsed time.
    if(container.menuOpen == false) {
      switch (state) {
        case "waiting":
          if(Input.GetKeyDown(KeyCode.Mouse0)) {
            onClick();
          }
          break;
        case "dragging":
          dragBox();
          break;
        case "resetting":
          resetPosition();
          break;
        case "evaluate":
          evaluateGame();
          break;
        case "changing":
          changeScene();
          break;
        case "ending":
          endGame();
          break;
        default:
          state = "waiting";
          break;
      }
			if (state != "ending"){
			    totalTime += Time.deltaTime;
		    	stopwatch.SendMessage("setFraction",totalTime);
		  	}
		}
  }

  public virtual void initData() {
    UnityScript.Lang.Array tempArray = new UnityScript.Lang.Array();
    games = new UnityScript.Lang.Array();
    // Each '&' row becomes one int array of its '%' fields, and tempArray is cleared so the next
    // row starts empty.
    foreach(string row in masterstring.Split("&"[0])) {
      foreach(string number in row.Split("%"[0])) {
        tempArray.Add(UnityScript.Lang.UnityBuiltins.parseInt(number));
      }
      games.Add(tempArray.ToBuiltin(typeof(int)));
      tempArray.Clear();
    }
  }

  public virtual void initGame() {
    timer = 0;
    gameCount = 0;
    
    initData();
    createScene();
  }

  public virtual void createScene() {    
    score = 0;
    // Indexes the array as 0 background, 1 addition, 2 matching mode, 3 dotbox image, as the
    // comment on games describes.
    game = (int[])games[gameCount];

    // Initialize the background
    currentBG = (GameObject)Instantiate(BGFabs[game[0]], BGFabs[game[0]].transform.position, BGFabs[game[0]].transform.rotation);
    currentBG.GetComponent<Index>().varObject.renderer.material.mainTexture = (Texture)currentBG.GetComponent<Index>().varObject.GetComponent<Index>().tex[game[3]];
    currentBoxes = new GameObject[currentBG.GetComponent<Index>().index];
    currentPieces = new GameObject[currentBG.GetComponent<Index>().index];
    
    UnityScript.Lang.Array indices = new UnityScript.Lang.Array();

    int randomIndex;
    // Values to place: 0..n-1, or counting down from game[1]-1 when addition is on, for example
    // game[1]=5 with n=3 gives 4,3,2.
    for(int i = 0; i < currentBG.GetComponent<Index>().index; i++) {
      if (game[1] != 0){
        indices.Add((game[1]-1)-i);
      }else
        indices.Add(i);
    }
    
    int[] indicesTemp;
    // Draws values at random without replacement, and the box and the piece created at the same k
    // share that value but sit at different positions.
    for(int k = 0; k < currentBG.GetComponent<Index>().index; k++) {
      if (indices.length > 1)
        randomIndex = UnityEngine.Random.Range(0, indices.length);
      else
        randomIndex = 0;
      // Re-read each pass because RemoveAt below shrinks the list.
      indicesTemp = (int[])indices.ToBuiltin(typeof(int));
      // In pairs-to-ten mode the box prefab is taken from the mirrored end of dotboxFabs, 8-v,
      // instead of v.
      if (game[2] == 1)
        currentBoxes[k] = (GameObject)Instantiate(dotboxFabs[8-indicesTemp[randomIndex]], dotboxPositions[k].position, Quaternion.identity);
      else
        currentBoxes[k] = (GameObject)Instantiate(dotboxFabs[indicesTemp[randomIndex]], dotboxPositions[k].position, Quaternion.identity);
      currentPieces[k] = (GameObject)Instantiate(pieceFabs[game[0]], currentBG.GetComponent<Index>().varTransforms[k].position, Quaternion.identity);
      // Pieces carry value+1, so drawn value 0 is shown as 1.
      currentPieces[k].GetComponent<Index>().index = indicesTemp[randomIndex] + 1;
      if (game[1] != 0){
        currentPieces[k].GetComponent<Index>().varObject = (GameObject)Instantiate(additionFab, currentPieces[k].transform.position, Quaternion.identity);
        Vector3 additionPos = currentPieces[k].GetComponent<Index>().varObject.transform.position;
        // Pulled 0.01 along -z so the addition sits just in front of its piece.
        additionPos.z = additionPos.z - 0.01f;
        currentPieces[k].GetComponent<Index>().varObject.transform.position = additionPos;
        currentPieces[k].GetComponent<Index>().varObject.GetComponent<Addition>().newAddition((indicesTemp[randomIndex] + 1),"full");
      }else{
        currentPieces[k].GetComponent<Index>().varObject = (GameObject)Instantiate(fontFabs[indicesTemp[randomIndex]], currentPieces[k].transform.position, Quaternion.identity);
        currentPieces[k].GetComponent<Index>().varObject.renderer.material.color = Color.black;
        currentPieces[k].GetComponent<Index>().varObject.transform.localScale = fontScale;
      }
      indices.RemoveAt(randomIndex);
    }
    // Counted only after the round is built, which evaluateGame relies on.
    gameCount++;
    
    state = "waiting";
  }

  public virtual void destroyScene() {
    if(currentBG != null) {
      Destroy(currentBG);
    }

    if(currentSelected != null) {
      Destroy(currentSelected);
    }

    // Entries are nulled after Destroy so that later loops skip them.
    for(int i = 0; i < currentBoxes.Length; i++) {
      if(currentBoxes[i] != null) {
        Destroy(currentBoxes[i]);
        currentBoxes[i] = null;
      }
    }
    for(int k = 0; k < currentPieces.Length; k++) {
      if(currentPieces[k] != null) {
        Destroy(currentPieces[k]);
        currentPieces[k] = null;
      }
    }
  }
  
  public virtual void destroyPieces(GameObject obj){
      for (int i = 0; i < currentPieces.Length;i++){
          // Only the first matching slot is cleared, and the dragged box is then removed from
          // currentBoxes as well.
          if (currentPieces[i] == obj){
              Destroy(obj);
              currentPieces[i] = null;
              break;
          }
      }
      for (int j = 0; j < currentBoxes.Length;j++){
          if (currentBoxes[j] == currentSelected){
              Destroy(currentSelected);
              currentSelected = null;
              currentBoxes[j] = null;
              break;
          }
      }
  }
  public virtual void changeScene() {
    // Waits for the feedback animation to allow the change, so the scene may sit in "changing" for
    // several frames.
    if(aniObject.GetComponent<QualedexAni>().canChange) {
      destroyScene();
      createScene();
    }
  }

  public virtual void onClick() {
    RaycastHit rayhit;
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

    // Only objects tagged "field" start a drag, and their start position is saved for
    // resetPosition.
    if(Physics.Raycast(ray, out rayhit) && rayhit.transform.tag == "field") {
      currentSelected = rayhit.transform.gameObject;
      returnPos = currentSelected.transform.position;
      Vector3 selectedPos = currentSelected.transform.position;
      // Moved 0.5 along -z while dragged, and returnPos keeps the original z.
      selectedPos.z = selectedPos.z - .5f;
      currentSelected.transform.position = selectedPos;
      state = "dragging";
    }
  }

  public virtual void dragBox() {
    Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

    if (Input.GetKeyUp(KeyCode.Mouse0)) {
      GameObject feedback;
      				foreach(GameObject piece in currentPieces) {
				// Any piece within 0.8 units of the released box is tested, in array order.
				if(piece != null && Vector3.Distance(piece.transform.position, currentSelected.transform.position) < .8f) {
					feedback = null;
					// Mode 0 needs equal values, and mode 1 needs the two values to sum to 10.
					if (game[2] == 0 && piece.GetComponent<Index>().index == currentSelected.GetComponent<Index>().index) {
						feedback = (GameObject)Instantiate(correctFab, currentSelected.transform.position, Quaternion.identity);
						destroyPieces(piece);
						state = "evaluate";
						score++;
            			// Flag 0 marks the round finished and flag 1 a correct match with more to
            			// go.
            			if (score == currentBG.GetComponent<Index>().index)
              				QualedexAni.setAnimationFlag(aniObject,0);
            			else
              				QualedexAni.setAnimationFlag(aniObject,1);
						
						// Returns before resetting, so a matched box never slides back.
						return;
					}else if(game[2] == 1 && piece.GetComponent<Index>().index + currentSelected.GetComponent<Index>().index == 10) {
						feedback = (GameObject)Instantiate(correctFab, currentSelected.transform.position, Quaternion.identity);
						destroyPieces(piece);
						state = "evaluate";
						score++;
            			if (score == currentBG.GetComponent<Index>().index)
              				QualedexAni.setAnimationFlag(aniObject,0);
            			else
              				QualedexAni.setAnimationFlag(aniObject,1);
						return;
					}else {
            // The loop keeps going, so every nearby wrong piece adds its own mistake.
            QualedexAni.setAnimationFlag(aniObject,2);
						feedback = (GameObject)Instantiate(wrongFab, currentSelected.transform.position + new Vector3(0,0,-0.1f), Quaternion.identity);
            totalWrongClicks++;
					}
				}
			}  
			// Reached on any release without a match, including a drop far from all pieces.
			state = "resetting";
			audio.PlayOneShot(returnSound,audio.volume*container.Effects);
    } else if(Input.GetKey(KeyCode.Mouse0)) {
      // Only x and y follow the mouse, keeping the raised z, and are clamped to outerBounds.
      Vector3 dragPos = currentSelected.transform.position;
      dragPos.x = mousePos.x;
      dragPos.y = mousePos.y;

      if(dragPos.x > outerBounds.xMax) {
        dragPos.x = outerBounds.xMax;
      }
      if(dragPos.x < outerBounds.xMin) {
        dragPos.x = outerBounds.xMin;
      }

      if(dragPos.y > outerBounds.yMax) {
        dragPos.y = outerBounds.yMax;
      }
      if(dragPos.y < outerBounds.yMin) {
        dragPos.y = outerBounds.yMin;
      }
      currentSelected.transform.position = dragPos;
    } 
  }

  public virtual void resetPosition() {
    // Lerp is taken from the current position, so the box eases in, and at timer≥1 the clamped t
    // lands exactly on returnPos before state returns to waiting.
    currentSelected.transform.position = Vector3.Lerp(currentSelected.transform.position, returnPos, timer);
    if(timer >= 1) {
        currentSelected = null;
        state = "waiting";
        timer = 0;
    } else {
        // Reaches 1 after about one second of frames.
        timer += Time.deltaTime;
    }
  }

  public virtual void evaluateGame() {
    // For example, with 3 boxes and gameCount equal to games.length after the third match, the
    // state becomes "ending".
    if(score == currentBG.GetComponent<Index>().index) {
      if(gameCount == games.length) {
        state = "ending";
      } else {
        state = "changing";
      }
    } else {
      state = "waiting";
    }
  }

  public virtual void endGame() {
    // The whole block waits for the animation, and the else below pairs with the starObject check.
    if  (aniObject.GetComponent<QualedexAni>().canChange)
    
		if (starObject == null){
			starObject = (GameObject)Instantiate(starObjectFab,new Vector3(0,4.7f,-2),Quaternion.identity);
			// Stars are computed once from total time and wrong drops.
			starObject.GetComponent<Stars>().numberOfStars = masterObject.GetComponent<Masterfunctions>().setStars(totalTime,totalWrongClicks);
		}else{
			// The fade starts once, when the stars report they can end.
			if  (starObject.GetComponent<Stars>().canEnd && (!fadeObj.GetComponent<Fadetoblack>().show))
			    {
				  starObject.GetComponent<Stars>().canEnd = false;
				  fadeObj.renderer.enabled = true;
				  fadeObj.GetComponent<Fadetoblack>().show = true;
			    }else{
				  // Leaves the scene only after the fade is fully opaque, going to the map when
				  // the game was entered from it.
				  if(fadeObj.renderer.material.color.a >= 1)
				    if (container.fromMap)
                      Masterfunctions.enterMap();
                    else
				      Masterfunctions.enterLevel();
      }
    }
  }
}
