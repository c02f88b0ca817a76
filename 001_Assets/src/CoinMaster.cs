/*
 * Runs a coin-counting minigame in rounds. Each round places six numbered shelf items, fills the
 * pig with coins that add up to one of those numbers, and waits for the player to click the
 * matching item. Update drives a string state machine: "waiting" handles clicks, "animate" tweens
 * the correct item into the basket, "evaluate" decides what comes next, "changing" rebuilds the
 * scene and "ending" awards stars and fades out. createScene increments gameCount right after
 * reading the round, so gameCount always points at the next round and equals games.length once the
 * last round is built. Elapsed time and wrong clicks add up across all rounds and feed the star
 * rating at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

[Serializable]
public class CoinMaster : MonoBehaviour
	{
	  /// <summary>
	  /// One int[] per round, filled by initData from masterstring in the order the rounds appear.
	  /// </summary>
	  public UnityScript.Lang.Array games;
	//	0 = first Number
	//	1 = last Number
	//	2 = largestCoinValue
	public int[] game;
	public int gameCount = 0;
	public GameObject[] coinFabs;
	public GameObject[] itemFabs;
	public GameObject[] fontFabs;
	public GameObject correctFab;
	public GameObject wrongFab;
	public GameObject[] shelfItems;
	public Vector3 fontScaleLow;
	public Vector3 fontScaleHigh;
	public GameObject pig;
	public GameObject shelf;
	public GameObject qualedexBasket;
	public GameObject animatedObject;
	public Vector3 tweenBegin;
	public Transform tweenHigh;
	public float timer = 0;
	public float timer2 = 0;
	public bool direction = false;
	public Vector3 scaleStart;
	public Vector3 scaleEnd;
	public int correctNumber;
	public string state;
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public AudioClip[] coinSounds;
	public GameObject daFab;
	public GameObject stopwatch;
	public int audioIndex;
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	public GameObject starObjectFab;
	public GameObject starObject;
	
    // Use this for initialization
    void Start () {
		
		// Besides the final fade, whether this object's renderer is enabled decides if createScene
		// plays coin sounds.
		fadeObj = GameObject.Find("FTBObj");
		
		masterObject = GameObject.Find("Master");
		if(masterObject != null)
		{
			masterObject.GetComponent<Masterfunctions>().setMiniBG();
			GameObject audioObject = GameObject.Find("helpAudio");
			if(audioObject != null)
			{
				audioObject.audio.clip = Masterfunctions.getAudio(audioIndex);
				// firstEntrance is kept per audioIndex, so the help clip plays automatically only
				// on the first entrance and is delayed by 44100 samples.
				if(audioObject.audio.clip != null && container.firstEntrance[audioIndex] == false)
				{
				container.firstEntrance[audioIndex] = true;
				audioObject.audio.Play(44100);
				}
			}
			masterObject.GetComponent<Masterfunctions>().setBarType();
			// masterstring is overwritten only when a Master object exists; otherwise initData
			// parses whatever value the field already holds.
			masterstring = (masterObject.GetComponent(typeof (container)) as container).masterString;
		}
		(GameObject.Find("Home").GetComponent(typeof (Menumaster)) as Menumaster).tutorialSlideFab = tutorialSlides;
		stopwatch = GameObject.Find("Stopwatch");
		// The stopwatch's target and, in Update, its progress are both driven through SendMessage,
		// so the receiving methods are resolved by name at runtime.
		stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		initGame();
		totalTime = 0;
		totalWrongClicks = 0;
	}
	
	// Update is called once per frame
	void  Update (){
		// While the menu is open, neither the state machine nor the time count advances.
		if(!container.menuOpen)
		{
		  switch (state) {
		    case "waiting":
		      if(Input.GetKeyDown(KeyCode.Mouse0)) 
				{
					onClick();
				}
		      break;
		    case "animate":
		      animateToBasket();
		      break;
		    case "evaluate":
		      evaluateGame();
		      break;
		    case "changing":
		      changeGame();
		      break;
		    case "ending":
		      endGame();
		      break;
		  default:
			state = "waiting";
			break;
			}
		
		// The time count freezes once the ending sequence starts, so the star rating gets the time
		// of the rounds alone.
		if(state != "ending"){
		totalTime += Time.deltaTime;
		stopwatch.SendMessage("setFraction", totalTime);
		}
		}
	}

	
	public void  initData (){
		UnityScript.Lang.Array  gameNumbers = new UnityScript.Lang.Array();
		// Rounds are separated by '&' and numbers by '%'; for example "1%6%3&5%15%2" gives the
		// rounds {1,6,3} and {5,15,2}, read as first number, last number and largest coin index.
		String[] gameStrings = masterstring.Split('&');
		foreach (String gameString  in gameStrings) {
			String[]  intStrings = gameString.Split('%');
			foreach (String intString  in intStrings) {
				gameNumbers.Add((UnityScript.Lang.UnityBuiltins.parseInt(intString))); }
			// ToBuiltin produces a separate int[], so clearing gameNumbers afterwards does not
			// empty the stored row.
			games.Add(gameNumbers.ToBuiltin(typeof(int)));
			gameNumbers.Clear();
		}
	}
	
	public void  initGame (){
		// games is recreated before initData because initData only appends.
		games = new UnityScript.Lang.Array();
		timer = 0;
		shelfItems = new GameObject[6];
		initData();
		createScene();
	}
	
	public void  createScene (){
		game = ((games[(gameCount)]) as int[]);

	  // The integer Random.Range excludes its maximum, so the start index is 0 to Length-2. The
	  // loop then takes consecutive prefabs and wraps to 0 at the end of the array.
	  int randomItemIndex = UnityEngine.Random.Range(0, itemFabs.Length - 1);
		for(int i = 0; i < shelfItems.Length; i++){
			if(randomItemIndex == itemFabs.Length)
	        randomItemIndex = 0;
	      // The shelf's Index needs at least six varTransforms, one per item.
	      shelfItems[i] = GameObject.Instantiate(itemFabs[randomItemIndex], ((shelf.GetComponent(typeof(Index)) as Index)).varTransforms[i].position, Quaternion.identity) as GameObject;
	      randomItemIndex++;
		}
	  // Order matters: assignNumbers labels the items just created and sets correctNumber, and
	  // createCoins builds its coins from correctNumber.
	  assignNumbers();
	  createCoins();
	  gameCount++;
		// Each coin gets one clip, each starting later than the last by a random 1000 to 4999
		// units. No sounds play while the fade renderer is shown.
		if(!fadeObj.renderer.enabled)
		{
	  GameObject daObj = null;
	  int audioTimer = 0;
	  foreach (GameObject coin  in (pig.GetComponent(typeof (Index)) as Index).varObjectArr) {
	    if( coinSounds.Length >0)
			{
		  	daObj = GameObject.Instantiate(daFab) as GameObject;
			(daObj.GetComponent(typeof (DestructibleAudio)) as DestructibleAudio).playSelectedAudio(coinSounds[UnityEngine.Random.Range(0, coinSounds.Length)], audioTimer);
			audioTimer += UnityEngine.Random.Range(1000, 5000);
			}
		}
		}
	  state = "waiting";
	}
	
	public void  destroyScene (){
	  foreach (GameObject shelfItem  in shelfItems) {
	    if(shelfItem != null)
	      Destroy(shelfItem);
	  	}
	  foreach (GameObject moneyItem  in ((pig.GetComponent(typeof (Index)) as Index)).varObjectArr) {
	    if(moneyItem != null)
	      Destroy(moneyItem);
	  	}
	}
	
	public void  createCoins (){
	  // Coins are taken greedily, with values 1, 2, 5 and 10 for indices 0 to 3. game[2] caps the
	  // largest index. The index is only ever lowered as the remainder shrinks. Example with 13
	  // and cap 3: a 10 leaves 3, index drops to 1, and a random 2 or 1 follows, e.g. 2 then 1,
	  // giving 10, 2, 1.
	  int leftValue = correctNumber;
	  int fabArrayIndex = game[2];
	  int coinIndex = 0;
	  UnityScript.Lang.Array  allCoins = new UnityScript.Lang.Array();
		while (leftValue > 0) {
	    if(leftValue < 10 && fabArrayIndex >= 2)
	      fabArrayIndex = 2;
	    if(leftValue < 5 && fabArrayIndex >= 1)
	      fabArrayIndex = 1;
	    if(leftValue < 2)
	      fabArrayIndex = 0;
	    	// randomizes whether the two value coin or the one value coin is used
	    if(fabArrayIndex == 1)
	      coinIndex = Mathf.FloorToInt(UnityEngine.Random.Range(0.5f, 1.5f));
	    else{
	      coinIndex = fabArrayIndex;
	    }
	    allCoins.Add(GameObject.Instantiate(coinFabs[coinIndex], Vector3.zero, Quaternion.identity) as GameObject);
	    if(coinIndex == 0){leftValue--;}
	    if(coinIndex == 1){leftValue -= 2;}
	    if(coinIndex == 2){leftValue -= 5;}
	    if(coinIndex == 3){leftValue -= 10;}
	  	}
	  (pig.GetComponent(typeof (Index)) as Index).varObjectArr = (GameObject[]) allCoins.ToBuiltin(typeof(GameObject));
	  // Coin i is placed at the pig's varTransforms[i], so the pig needs at least as many slots as
	  // coins.
	  for (int index0 = 0; index0 < ((pig.GetComponent(typeof(Index)) as Index).varObjectArr).Length; index0++) {
	    (pig.GetComponent(typeof(Index)) as Index).varObjectArr[index0].transform.position = ((pig.GetComponent(typeof(Index)) as Index)).varTransforms[index0].position;
	  	}
	}
	
	public void  assignNumbers (){
	  IList possibleNumbers = new ArrayList();
	  int[] numbers = new int[6];
	  // The range game[0] to game[1] is inclusive and must hold at least six values, because six
	  // distinct numbers are drawn without replacement.
	  for (int numberIndex = game[0]; numberIndex <= game[1]; numberIndex++) {
	    possibleNumbers.Add(numberIndex);
	  }
	  for (int index = 0; index < 6; index++) {
	    int randomIndex = UnityEngine.Random.Range(0, possibleNumbers.Count);
	    numbers[index] = ((int)(possibleNumbers[randomIndex]));
	    possibleNumbers.RemoveAt(randomIndex);
	  }
	  for (int index1 = 0; index1 < 6; index1++) {
	    ((shelfItems[index1].GetComponent(typeof(Index)) as Index)).index = numbers[index1];
	    ((((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index)).varObject = GameObject.Instantiate(fontFabs[numbers[index1] - 1], (((((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index)).varTransforms[0]).position, Quaternion.identity) as GameObject;
	    ((((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index)).varObject.transform.position = new Vector3((((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index).varObject.transform.position.x, (((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index).varObject.transform.position.y, -0.4f);
	    (((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index).varObject.renderer.material.color = Color.black;
	    // Single-digit labels use fontScaleLow and two-digit labels use fontScaleHigh.
	    if(numbers[index1] < 10)
	      (((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index).varObject.transform.localScale = fontScaleLow;
	    else
	      (((shelfItems[index1].GetComponent(typeof(Index)) as Index)).varObject.GetComponent(typeof(Index)) as Index).varObject.transform.localScale = fontScaleHigh;
	  	}
	  // The target is drawn from the six numbers shown, which are distinct, so exactly one item
	  // matches it.
	  correctNumber = numbers[UnityEngine.Random.Range(0, 6)];
	}
	
	public void  onClick (){
	  RaycastHit hit = new RaycastHit();
	  Ray raycastRay = Camera.main.ScreenPointToRay(Input.mousePosition);
	  if (Physics.Raycast(raycastRay, out hit)) {
	    // Only a hit on a "field" object whose index equals correctNumber counts as correct. Any
	    // other hit is a wrong click, and a click that hits nothing is ignored.
	    if(hit.transform.tag == "field" && ((hit.transform.gameObject.GetComponent(typeof(Index)) as Index)).index == correctNumber)
	    {
	      animatedObject = hit.transform.gameObject;
	      animatedObject.transform.position = new Vector3(animatedObject.transform.position.x, animatedObject.transform.position.y, -1);
	      // Destroying the label leaves only the item itself to fly to the basket.
	      Destroy((animatedObject.GetComponent(typeof (Index)) as Index).varObject);
	      tweenBegin = animatedObject.transform.position;
	      scaleStart = animatedObject.transform.localScale;
	      tweenHigh.position = new Vector3((animatedObject.transform.position.x + ((pig.GetComponent(typeof(Index)) as Index)).varTransforms[0].position.x) / 2, tweenHigh.position.y, tweenHigh.position.z);
	      state = "animate";
	      // The upward phase starts with timer at 0, since timer is reset in initGame and at the
	      // end of every animation.
	      direction = true;
	      timer2 = 0;
	    }
	    else{
	      Vector3 worldPos  = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	      GameObject wrongMarker  = GameObject.Instantiate(wrongFab, new Vector3(worldPos.x, worldPos.y, -0.5f), Quaternion.identity) as GameObject;
	      wrongMarker.transform.position = new Vector3(wrongMarker.transform.position.x, wrongMarker.transform.position.y, -0.5f);
	      QualedexAni.setAnimationFlag(aniObject, 2);
	      totalWrongClicks++;
	    }
	  }
	}
	
	
	// If the correct item is clicked, it is animated to the basket
	public void  animateToBasket (){
		
	  // The upward phase eases out with 2t - t², reaching the apex height at t = 1 (t = 0.5 gives
	  // 0.75 of the rise). The downward phase eases in with t². Subtracting 1 instead of zeroing
	  // carries any overshoot into the fall.
	  if (direction)
	  {
	    // Tween upwards
	    animatedObject.transform.position = new Vector3(animatedObject.transform.position.x, Mathf.Lerp(tweenBegin.y, tweenHigh.position.y, (2 * timer) - (timer * timer)), animatedObject.transform.position.z);
	    // Switch direction, when drop position is reached
	    if (timer >= 1){
	      timer = timer - 1;
	      direction = false;
	      }
	  	}
	  // Tween downwards
	  if (!direction){
	    animatedObject.transform.position = new Vector3(animatedObject.transform.position.x, Mathf.Lerp(tweenHigh.position.y, (qualedexBasket.GetComponent(typeof(Index)) as Index).varTransforms[0].position.y, timer * timer), animatedObject.transform.position.z);
	    animatedObject.transform.localScale = Vector3.Lerp(scaleStart, scaleStart * 0.5f, (timer * timer));
	    // When the animation is done, erase the animated item and show the correct marker at the basket.
	    if (timer >= 1)
	    {
	      // gameCount was already advanced in createScene, so equality here means the round just
	      // won was the last one.
	      if(gameCount == games.length)
	        QualedexAni.setAnimationFlag(aniObject, 0);
	      else
	        QualedexAni.setAnimationFlag(aniObject, 1);
	      Destroy(animatedObject);
	      animatedObject = null;
	      GameObject correctMarker = GameObject.Instantiate(correctFab, new Vector3(((qualedexBasket.GetComponent(typeof(Index)) as Index)).varTransforms[0].position.x,((qualedexBasket.GetComponent(typeof(Index)) as Index)).varTransforms[0].position.y+ 0.5f,((qualedexBasket.GetComponent(typeof(Index)) as Index)).varTransforms[0].position.z +  0), Quaternion.identity) as GameObject;
	      correctMarker.transform.position = new Vector3(correctMarker.transform.position.x, correctMarker.transform.position.y, -0.5f);
	      timer = 0;
	      state = "evaluate";
	      
	      return;
	      
	  	}
	  }
	  // Horizontal and depth motion use timer2 at half of timer's rate. timer needs 2/3 second to
	  // cover both phases (2 units at 3 per second), and timer2 reaches 1 in the same time, so the
	  // item arrives over the basket exactly as it lands.
	  animatedObject.transform.position = new Vector3(Mathf.Lerp(tweenBegin.x,(qualedexBasket.GetComponent(typeof(Index)) as Index).varTransforms[0].position.x,timer2), animatedObject.transform.position.y, animatedObject.transform.position.z);
	  animatedObject.transform.position = new Vector3(animatedObject.transform.position.x , animatedObject.transform.position.y, Mathf.Lerp(tweenBegin.z,-0.2f, timer2));
	  timer += Time.deltaTime * 3;
	  timer2 += Time.deltaTime * 1.5f;
	}
	
	// Checks, if game is over, and if qualedex is finished animating
	public void  evaluateGame (){
		// After the last round the game moves straight to ending. Otherwise it waits until the
		// animation object reports canChange.
		if(gameCount == games.length)
				state = "ending";
		else
			if((aniObject.GetComponent(typeof(QualedexAni)) as QualedexAni).canChange)
	      		state = "changing";
	}
	
	public void  changeGame (){
	  // The old scene is destroyed before createScene builds the round that gameCount now points
	  // to.
	  destroyScene();
	  createScene();
	}
	
	public void  endGame (){
		// The ending runs over several frames once canChange is set. The first frame spawns the
		// stars with their rating. Once the stars allow ending and the fade is not yet showing,
		// the fade starts. Every other frame waits for the fade to become fully opaque, then
		// leaves.
		if((aniObject.GetComponent(typeof(QualedexAni)) as QualedexAni).canChange)
		if(starObject == null)
		{
			starObject = GameObject.Instantiate(starObjectFab, new Vector3(0, 4.7f, -2), Quaternion.identity) as GameObject;
			(starObject.GetComponent(typeof(Stars)) as Stars).numberOfStars = masterObject.GetComponent<Masterfunctions>().setStars(totalTime, totalWrongClicks);
		}
		else
	      	if((starObject.GetComponent(typeof(Stars)) as Stars).canEnd && (fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show != true)
			{
		  (starObject.GetComponent(typeof(Stars)) as Stars).canEnd = false;
		fadeObj.renderer.enabled = true;
          (fadeObj.GetComponent(typeof(Fadetoblack)) as Fadetoblack).show = true;
	    	}
			else
			{
		// Leaving only at full opacity means the scene switch happens behind a black screen.
		if(fadeObj.renderer.material.color.a >= 1)
		{
			// back to the map or the level
			if(container.fromMap)
				Masterfunctions.enterMap();
			else
				Masterfunctions.enterLevel();
	    	}
			}
	}
}
