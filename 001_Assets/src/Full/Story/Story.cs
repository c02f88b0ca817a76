/*
 * Runs a comparison mini-game in rounds. Two boxes are shown side by side under a rule (size,
 * amount or equal) and a spoken prompt, and the player clicks the box whose Index flag matches
 * currentGameRule. Start reads the round count and rule limit from the master string, optionally
 * waits for first-visit help audio, then builds the first scene. Update drives a state machine:
 * waiting takes clicks and times the player, evaluating pauses after a correct answer, changing
 * rebuilds the boxes, and ending shows stars and fades out. The total time and the wrong clicks
 * decide the star count.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class Story : MonoBehaviour
{
	public GameObject sizeBGFab;
	public GameObject amountBGFab;
	public GameObject equalBGFab;
	public GameObject currentBGleft;
	public GameObject currentBGright;
	public Vector3[] positions;
	public int games;
	public int currentGame;
	public int gameLimit;
	public bool currentGameRule;
	public string prevRule;
	public GameObject[] tallFabs;
	public GameObject[] smallFabs;
	public GameObject[] itemFabs;
	public float itemScale;
	public float timer;
	public float waitTime;
	public AudioClip[] audioItems;
	public GameObject correctFab;
	public GameObject wrongFab;
	public string state;
	public GameObject tutorialSlides;
	public string masterstring;
	public GameObject masterObject;
	public GameObject fadeObj;
	public GameObject stopwatch;
	public int audioIndex;
	public float totalTime;
	public int totalWrongClicks;
	public GameObject aniObject;
	public GameObject starObjectFab;
	public GameObject starObject;
	public virtual IEnumerator Start()
	{
		GameObject audioObj = null;
		fadeObj = GameObject.Find("FTBObj");
		masterObject = GameObject.Find("Master");
		// Without the Master object, masterstring is never filled, and initData then has nothing
		// to parse.
		if (masterObject != null) {
			((Masterfunctions) masterObject.GetComponent(typeof(Masterfunctions))).setMiniBG();
			audioObj = GameObject.Find("helpAudio");
			if (audioObj != null) {
				audioObj.audio.clip = Masterfunctions.getAudio(audioIndex);
				// firstEntrance limits the help clip to the first visit for this audioIndex.
				if (audioObj.audio.clip != null && container.firstEntrance[audioIndex] == false) {
					container.firstEntrance[audioIndex] = true;
					audioObj.audio.Play(44100);
				}
			}
			masterstring = ((container) masterObject.GetComponent(typeof(container))).masterString;
		}
		((Menumaster) GameObject.Find("Home").GetComponent(typeof(Menumaster))).tutorialSlideFab = tutorialSlides;
		stopwatch = GameObject.Find("Stopwatch");
		stopwatch.SendMessage("setTargetVal", container.timeCriteria);
		// The first scene waits until the help clip has finished, plus one second, so the prompt
		// does not talk over it.
		if (audioObj != null && audioObj.audio.isPlaying) {
			yield return new WaitForSeconds(audioObj.audio.clip.length + 1);
		}
		initData();
		createScene();
		totalTime = 0;
	}
	public virtual void Update()
	{
		// Nothing advances, not even the timer, while the menu is open.
		if (!container.menuOpen) {
			string currentState = state;
			if (currentState == "waiting") {
				if (Input.GetKeyDown(KeyCode.Mouse0)) {
					onClick();
				}
				// Time is counted only in the waiting state, so pauses between rounds do not add
				// to totalTime.
				totalTime += Time.deltaTime;
				stopwatch.SendMessage("setFraction", totalTime);
			} else if (currentState == "evaluating") {
				evaluateScene();
			} else if (currentState == "ending") {
				endGame();
			} else if (currentState == "changing") {
				changeScene();
			} else {
				state = "waiting";
			}
		}
	}
	public virtual void initData()
	{
		// masterstring is read as two %-separated integers, the number of rounds and the rule
		// limit. For example, "5%3" gives 5 rounds with all three rules.
		games = UnityBuiltins.parseInt(masterstring.Split(new char[]{("%")[0]})[0]);
		gameLimit = UnityBuiltins.parseInt(masterstring.Split(new char[]{("%")[0]})[1]);
	}
	public virtual string createBoxes()
	{
		string result;
		result = prevRule;
		// A gameLimit of 1 always gives size. A limit of 2 picks between size and amount, and any
		// other value picks among all three: below 0.33 amount, 0.33 to 0.66 size, and 0.66 or
		// above equal. The loop redraws until the rule differs from the previous round, so two
		// kinds in a row never repeat except under limit 1.
		if (gameLimit == 1) {
			result = "size";
		} else {
			while (result == prevRule) {
				float val = UnityEngine.Random.value;
				if (gameLimit == 2) {
					result = val >= 0.5f ? "size" : "amount";
				} else {
					result = val >= 0.33f ? val >= 0.66f ? "equal" : "size" : "amount";
				}
			}
		}
		prevRule = result;
		string ruleSwitch = result;
		if (ruleSwitch == "amount") {
			currentBGleft = (GameObject) UnityEngine.Object.Instantiate(amountBGFab, positions[0], Quaternion.identity);
			currentBGright = (GameObject) UnityEngine.Object.Instantiate(amountBGFab, positions[1], Quaternion.identity);
		} else if (ruleSwitch == "size") {
			currentBGleft = (GameObject) UnityEngine.Object.Instantiate(sizeBGFab, positions[0], Quaternion.identity);
			currentBGright = (GameObject) UnityEngine.Object.Instantiate(sizeBGFab, positions[1], Quaternion.identity);
		} else if (ruleSwitch == "equal") {
			currentBGleft = (GameObject) UnityEngine.Object.Instantiate(equalBGFab, positions[0], Quaternion.identity);
			currentBGright = (GameObject) UnityEngine.Object.Instantiate(equalBGFab, positions[1], Quaternion.identity);
		}
		return result;
	}
	public virtual void createScene()
	{
		if (audio.isPlaying) {
			audio.Stop();
		}
		// currentGameRule chooses which box is correct, true or false. Together with the rule, it
		// also chooses the prompt: 0 or 1 for size, 2 or 3 for amount, and 4 for equal.
		currentGameRule = UnityEngine.Random.value > 0.5f;
		int clipIndex;
		clipIndex = default(int);
		if (currentGameRule == false) {
			clipIndex = 0;
		} else {
			clipIndex = 1;
		}
		string rule = createBoxes();
		if (rule == "amount") {
			fillItemBoxes();
			clipIndex += 2;
		} else if (rule == "size") {
			fillSizeBoxes();
		} else if (rule == "equal") {
			fillEqualBoxes();
			clipIndex = 4;
		}
		// Equal rounds have one prompt only, so the rule is forced to true, matching the box
		// fillEqualBoxes flags as true.
		if (clipIndex == 4) {
			currentGameRule = true;
			if (audioItems.Length >= clipIndex + 1) {
				audio.clip = audioItems[clipIndex];
				audio.Play();
			}
		} else if (audioItems.Length >= clipIndex + 1) {
			audio.clip = audioItems[clipIndex];
			audio.Play();
		}
		// currentGame counts rounds already built. onClick and evaluateScene compare it with games
		// to detect the last round.
		currentGame++;
		state = "waiting";
	}
	public virtual void destroyScene()
	{
		UnityEngine.Object.Destroy(currentBGleft);
		UnityEngine.Object.Destroy(currentBGright);
		currentBGleft = null;
		currentBGright = null;
	}
	public virtual void fillItemBoxes()
	{
		// upperLim ranges from 4 to 14 and count from 1 to upperLim - 2, so the sparse box always
		// holds fewer items. For upperLim 9, count is between 1 and 7. Each box needs at least 14
		// entries in varTransforms.
		int randItem = UnityEngine.Random.Range(0, itemFabs.Length);
		int upperLim = UnityEngine.Random.Range(4, 15);
		int count = UnityEngine.Random.Range(1, upperLim - 1);
		bool side = UnityEngine.Random.value > 0.5f;
		UnityScript.Lang.Array current = new UnityScript.Lang.Array();
		GameObject holderObj = null;
		for (int i = 0; i < count; i++) {
			if (side) {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(itemFabs[randItem], ((Index) currentBGleft.GetComponent(typeof(Index))).varTransforms[i].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.3f;
				current.Add(holderObj);
			} else {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(itemFabs[randItem], ((Index) currentBGright.GetComponent(typeof(Index))).varTransforms[i].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.3f;
				current.Add(holderObj);
			}
		}
		// The sparse box is flagged false and the full box true, so rule true means "click the box
		// with more".
		if (side) {
			((Index) currentBGleft.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) current.ToBuiltin(typeof(GameObject));
			((Index) currentBGleft.GetComponent(typeof(Index))).varBool = false;
		} else {
			((Index) currentBGright.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) current.ToBuiltin(typeof(GameObject));
			((Index) currentBGright.GetComponent(typeof(Index))).varBool = false;
		}
		current.Clear();
		for (int j = 0; j < upperLim; j++) {
			if (!side) {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(itemFabs[randItem], ((Index) currentBGleft.GetComponent(typeof(Index))).varTransforms[j].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.3f;
				current.Add(holderObj);
			} else {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(itemFabs[randItem], ((Index) currentBGright.GetComponent(typeof(Index))).varTransforms[j].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.3f;
				current.Add(holderObj);
			}
		}
		if (!side) {
			((Index) currentBGleft.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) current.ToBuiltin(typeof(GameObject));
			((Index) currentBGleft.GetComponent(typeof(Index))).varBool = true;
		} else {
			((Index) currentBGright.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) current.ToBuiltin(typeof(GameObject));
			((Index) currentBGright.GetComponent(typeof(Index))).varBool = true;
		}
	}
	public virtual void fillEqualBoxes()
	{
		// Each box's slots form two rows of rowLength. The three counts are drawn from 1 to
		// rowLength - 2 and must all differ, so rowLength must be at least 5 for the loops to
		// finish.
		int rowLength = ((Index) currentBGleft.GetComponent(typeof(Index))).varTransforms.Length / 2;
		bool side = UnityEngine.Random.value > 0.5f;
		GameObject current = null;
		GameObject oppositeBox = null;
		int itemsPerRow;
		itemsPerRow = default(int);
		int equalInt;
		equalInt = default(int);
		int oppositeEqualInt;
		oppositeEqualInt = default(int);
		int randomFab;
		randomFab = default(int);
		UnityScript.Lang.Array currArray = new UnityScript.Lang.Array();
		GameObject holderObj = null;
		current = !side ? currentBGleft : currentBGright;
		oppositeBox = !side ? currentBGright : currentBGleft;
		randomFab = UnityEngine.Random.Range(0, smallFabs.Length);
		itemsPerRow = UnityEngine.Random.Range(1, rowLength - 1);
		equalInt = itemsPerRow;
		oppositeEqualInt = itemsPerRow;
		while (equalInt == itemsPerRow) {
			equalInt = UnityEngine.Random.Range(1, rowLength - 1);
		}
		while (oppositeEqualInt == itemsPerRow || oppositeEqualInt == equalInt) {
			oppositeEqualInt = UnityEngine.Random.Range(1, rowLength - 1);
		}
		// The target box gets itemsPerRow items in each row, so its rows are equal.
		for (int i = 0; i < itemsPerRow; i++) {
			holderObj = (GameObject) UnityEngine.Object.Instantiate(smallFabs[randomFab], ((Index) current.GetComponent(typeof(Index))).varTransforms[i].position, Quaternion.identity);
			holderObj.transform.localScale = holderObj.transform.localScale * 0.27f;
			currArray.Add(holderObj);
			holderObj = (GameObject) UnityEngine.Object.Instantiate(smallFabs[randomFab], ((Index) current.GetComponent(typeof(Index))).varTransforms[i + rowLength].position, Quaternion.identity);
			holderObj.transform.localScale = holderObj.transform.localScale * 0.27f;
			currArray.Add(holderObj);
		}
		((Index) current.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) currArray.ToBuiltin(typeof(GameObject));
		currArray.Clear();
		// The opposite box gets equalInt + 1 items on top and oppositeEqualInt + 1 below, because
		// the tests use <=. With rowLength 6, itemsPerRow 2, equalInt 4 and oppositeEqualInt 1,
		// the target shows 2 and 2, and the other box shows 5 and 2.
		for (int i = 0; i < rowLength; i++) {
			if (i <= equalInt) {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(smallFabs[randomFab], ((Index) oppositeBox.GetComponent(typeof(Index))).varTransforms[i].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.27f;
				currArray.Add(holderObj);
			}
			if (i <= oppositeEqualInt) {
				holderObj = (GameObject) UnityEngine.Object.Instantiate(smallFabs[randomFab], ((Index) oppositeBox.GetComponent(typeof(Index))).varTransforms[i + rowLength].position, Quaternion.identity);
				holderObj.transform.localScale = holderObj.transform.localScale * 0.27f;
				currArray.Add(holderObj);
			}
		}
		((Index) oppositeBox.GetComponent(typeof(Index))).varObjectArr = (GameObject[]) currArray.ToBuiltin(typeof(GameObject));
		((Index) current.GetComponent(typeof(Index))).varBool = true;
	}
	public virtual void onClick()
	{
		RaycastHit hit;
		hit = default(RaycastHit);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only hits on objects tagged field count. The hit box's Index flag is compared with the
		// round's rule.
		if (Physics.Raycast(ray, out hit) && hit.transform.tag == "field") {
			GameObject marker = null;
			if (((Index) hit.transform.gameObject.GetComponent(typeof(Index))).varBool == currentGameRule) {
				marker = (GameObject) UnityEngine.Object.Instantiate(correctFab, ray.origin, Quaternion.identity);
				Vector3 checkPos = marker.transform.position;
				// The marker is placed at z = -1 so it draws in front of the boxes.
				checkPos.z = -1;
				marker.transform.position = checkPos;
				state = "evaluating";
				// The animation flag tells the character whether this was the final correct answer
				// (0), a correct answer before more rounds (1) or a wrong click (2). A wrong click
				// leaves the state at waiting.
				if (currentGame == games) {
					QualedexAni.setAnimationFlag(aniObject, 0);
				} else {
					QualedexAni.setAnimationFlag(aniObject, 1);
				}
			} else {
				marker = (GameObject) UnityEngine.Object.Instantiate(wrongFab, ray.origin, Quaternion.identity);
				Vector3 checkPos = marker.transform.position;
				checkPos.z = -1;
				marker.transform.position = checkPos;
				totalWrongClicks++;
				QualedexAni.setAnimationFlag(aniObject, 2);
			}
		}
	}
	public virtual void evaluateScene()
	{
		// After the last round, the game goes straight to ending. Otherwise it waits waitTime
		// seconds before rebuilding.
		if (currentGame == games) {
			state = "ending";
		} else {
			timer += Time.deltaTime;
			if (timer >= waitTime) {
				timer = 0;
				state = "changing";
			}
		}
	}
	public virtual void changeScene()
	{
		destroyScene();
		createScene();
	}
	public virtual void endGame()
	{
		// Each step waits for the character animation to allow a change. The branches run on
		// successive frames: spawn the stars once, then start the fade when the stars report
		// canEnd, then leave once the fade is opaque.
		if (((QualedexAni) aniObject.GetComponent(typeof(QualedexAni))).canChange) {
			if (starObject == null) {
				// The star object spawns at y 4.7, the same height from which Stars slides its
				// field down. Its star count comes from the time and wrong-click totals.
				starObject = (GameObject) UnityEngine.Object.Instantiate(starObjectFab, new Vector3(0, 4.7f, -2), Quaternion.identity);
				((Stars) starObject.GetComponent(typeof(Stars))).numberOfStars = ((Masterfunctions) masterObject.GetComponent(typeof(Masterfunctions))).setStars(totalTime, totalWrongClicks);
			} else if (((Stars) starObject.GetComponent(typeof(Stars))).canEnd && ((Fadetoblack) fadeObj.GetComponent(typeof(Fadetoblack))).show == false) {
				((Stars) starObject.GetComponent(typeof(Stars))).canEnd = false;
				fadeObj.renderer.enabled = true;
				((Fadetoblack) fadeObj.GetComponent(typeof(Fadetoblack))).show = true;
			} else if (fadeObj.renderer.material.color.a >= 1) {
				// The exit returns to the map or to the level, depending on where the player
				// entered from.
				if (container.fromMap) {
					Masterfunctions.enterMap();
				} else {
					Masterfunctions.enterLevel();
				}
			}
		}
	}
	public virtual void fillSizeBoxes()
	{
		// The tall and small prefabs share one index, so smallFabs must be at least as long as
		// tallFabs. The tall box is flagged true, so rule true means "click the bigger item".
		int randItem = UnityEngine.Random.Range(0, tallFabs.Length);
		bool side = UnityEngine.Random.value > 0.5f;
		GameObject tallBox = side ? currentBGleft : currentBGright;
		GameObject smallBox = side ? currentBGright : currentBGleft;
		GameObject holderObj = (GameObject) UnityEngine.Object.Instantiate(tallFabs[randItem], tallBox.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		holderObj.transform.localScale = holderObj.transform.localScale * itemScale;
		((Index) tallBox.GetComponent(typeof(Index))).varObject = holderObj;
		((Index) tallBox.GetComponent(typeof(Index))).varBool = true;
		holderObj = (GameObject) UnityEngine.Object.Instantiate(smallFabs[randItem], smallBox.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		holderObj.transform.localScale = holderObj.transform.localScale * itemScale;
		((Index) smallBox.GetComponent(typeof(Index))).varObject = holderObj;
		((Index) smallBox.GetComponent(typeof(Index))).varBool = false;
	}
}
