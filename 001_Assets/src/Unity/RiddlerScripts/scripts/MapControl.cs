/*
 * Runs the world map as a string-keyed state machine polled in Update. Clicks in "waiting" zoom a
 * world in ("tweenout"), zoom it back out ("tweenin") or start "entering". Entering tweens the map
 * back, fades to black, shows a load picture and loads the "Unloader" scene with the chosen level
 * name in container.levelTransition. Start builds the map once through initMap, which dims or
 * lights the sky stars per reached level; setEntrances and setDiplomas then spawn the entrance,
 * star, lock and diploma prefabs. One timer field is shared by every animated state: each state
 * change resets it to 0, and tweenMap, lightStar and enterLevel advance it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public partial class Mapcontrol : MonoBehaviour {
	public GameObject masterObject;
	/// <summary>
	/// Holds "waiting", "tweenout", "tweenin", "lightstar" or "entering"; Update sends any other
	/// value back to "waiting".
	/// </summary>
	public string state;
	/// <summary>
	/// The world that is zoomed in or being zoomed; null in the overview, which is what onClick and
	/// enterLevel branch on.
	/// </summary>
	public GameObject activeMap;
	public Vector3 originalPosition;
	public Quaternion originalRotation;
	public Vector3 originalScale;
	public Vector3 targetScale;
	/// <summary>
	/// Shared progress value: 0 to 1 for tweens and star lighting, 0 to 2 for entering.
	/// </summary>
	public float timer;
	public float aniSpeed;
	public GameObject[] smallEntranceFabs;
	public GameObject[] smallStarsFabs;
	public GameObject lockedEntranceFab;
	public GameObject diplomaFab;
	public GameObject[] maps;
	public GameObject[] skyStars;
	public GameObject fadeObj;
	public GameObject blackOutFab;
	public GameObject enterObject;
	public GameObject exitObject;
	public GameObject clickFlashFab;
	public GameObject audioTweenOut;
	public GameObject audioTweenIn;
	public GameObject audioEnter;
	public bool canClick;
	public string levelToEnter;
	public GameObject loadFab;
	public GameObject loadObject;
	/// <summary>
	/// Highest map index a click may zoom into; maps past it ask for an adult instead.
	/// </summary>
	public int levelsOpen;
	public GameObject PlayPreviousError;
	
	public virtual void Update()
	{
		// While the menu is open no state runs, and any running animation is dropped back to
		// "waiting".
		if (!container.menuOpen) {
			switch (state) {
				case "waiting":
				if (true == Input.GetKeyDown(KeyCode.Mouse0))
					onClick();
				break;
				case "tweenout":
				// Zooming in moves the map to the centre at z -2.3, removes its rotation and grows
				// it to targetScale, while its objects and the fade overlay appear along with
				// timer.
				fadeMap(true);
				((SubmapContainer)activeMap.GetComponent(typeof(SubmapContainer))).showObjects(timer);
				tweenMap(originalPosition, new Vector3(0, 0, -2.3f), originalRotation, Quaternion.identity, originalScale, targetScale);
				break;
				case "tweenin":
				fadeMap(false);
				((SubmapContainer)activeMap.GetComponent(typeof(SubmapContainer))).showObjects(1 - timer);
				tweenMap(new Vector3(0, 0, -2.3f), originalPosition, Quaternion.identity, originalRotation, targetScale, originalScale);
				break;
				case "lightstar":
				lightStar();
				break;
				case "entering":
				enterLevel();
				break;
				default:
				state = "waiting";
				break;
			}; //endswitch
		}
		else {
			state = "waiting";
			if (container.audioOn && !audio.isPlaying)
				audio.Play();
			else 
				if (!container.audioOn && audio.isPlaying)
					audio.Pause();
		}//endif
	}
	
	public virtual void initMap()
	{
		// Map i's sky star is skyStars[i - 1], so map 0 has none. Maps past levelReached get a
		// black-out cover 0.03 in front of them and a dim star at alpha 0.1.
		for (int i = 0; i < maps.Length; ++ i) {
			if (container.levelReached < i) {
				((SubmapContainer)maps[i].GetComponent(typeof(SubmapContainer))).blackOutObject = (GameObject)Instantiate(blackOutFab, maps[i].transform.position + new Vector3(0, 0, -0.03f), maps[i].transform.rotation);
				((SubmapContainer)maps[i].GetComponent(typeof(SubmapContainer))).blackOutObject.transform.localScale = Vector3.Scale(maps[i].transform.localScale, transform.localScale);
				//stuff for unlit stars on sky
				float starStatus = 0.1f;
				Color starHolder = skyStars[i - 1].renderer.material.color;
				starHolder.a = starStatus;
				skyStars[i - 1].renderer.material.color = starHolder;
			}
			else 
				if (container.levelReached == i && container.levelReached > 0) {
					//stuff for star shining when first reached
					float starStatus = 0.1f;
					Color starHolder = skyStars[i - 1].renderer.material.color;
					starHolder.a = starStatus;
					skyStars[i - 1].renderer.material.color = starHolder;
				}
				else 
					if (container.levelReached > i && i > 0) {
						// container.lightStar is cleared on the first passed map, so this branch
						// runs at most once per call; lightStar() then animates the star of map
						// levelReached - 1 from Update.
						if (container.lightStar) {
							//turning stars on in sky
							state = "lightstar";
							timer = 0;
							int starStatus = 0;
							Color starHolder = skyStars[container.levelReached - 2].renderer.material.color;
							starHolder.a = starStatus;
							skyStars[container.levelReached - 2].renderer.material.color = starHolder;
							//stop it from doing this again
							container.lightStar = false;
							//show character diploma if applicable
							GameObject.Find("CharacterDiplomas").SendMessage("ActivateDiploma");
							//show new level voice until joystick moved into a collider
							GameObject.Find("VoiceManager").SendMessage("PlayNewLevelVoice");
						}
						else {
							//If stars are on, move and lock them
							float starStatus = 1;
							Color starHolder = skyStars[i - 1].renderer.material.color;
							starHolder.a = starStatus;
							skyStars[i - 1].renderer.material.color = starHolder;
						}
					}
		}
		//setEntrances and diplomas
		setEntrances();
		setDiplomas();
	}
	
	public virtual void setEntrances()
	{
		for (int i = 0; i < maps.Length; ++ i) {
			// Per-map array of star values, one per entrance point in child order; 0 marks an
			// entrance not played yet.
			object starsEntry = ((container)masterObject.GetComponent(typeof(container))).stars[i];
			if (!(starsEntry is int[])) starsEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(starsEntry, typeof(int[]));
			int[] starArray = (int[]) starsEntry;
			int entIndex = 0;
			foreach (object child in maps[i].transform) {
				object current = child;
				if (!(current is Transform)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Transform));
				Transform entrancePoint = (Transform) current;
				GameObject newEntrance = null;
				// Children tagged "Untagged" or "mini" are not entrance points and are left in
				// place; every other child is replaced by a prefab and destroyed.
				if (entrancePoint.tag != "Untagged" && entrancePoint.tag != "mini") {
					if (i <= container.levelReached) {
						//seting up for entrance fabs
						int selector = UnityScript.Lang.UnityBuiltins.parseInt(entrancePoint.tag[0].ToString());
						// correcting for incorrect game types: game numbers are 0-11, entrance type indexes are 0-17
						if (i > 3) selector += 6;
						if (i > 6) selector += 6;
						// Only the tag's first character is parsed. A tag starting with "2" picks
						// 2 on maps 0 to 3, 8 on maps 4 to 6 and 14 from map 7 on.
						newEntrance = (GameObject)Instantiate(smallEntranceFabs[selector], entrancePoint.position, entrancePoint.rotation);
						newEntrance.transform.parent = maps[i].transform;
						//set the star type to this entrance
						if (starArray[entIndex] == 0) {
							// A value of 0 uses star prefab 4 for the unplayed look; otherwise the
							// value itself picks the prefab, so smallStarsFabs must cover index 4
							// and every stored value.
							setStars(entrancePoint, 4, maps[i].transform);
						}
						else {
							setStars(entrancePoint, starArray[entIndex], maps[i].transform);
						}
						//pass entrance info to new structure
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).canClick = true;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).tc = ((EntranceFromMap)entrancePoint.GetComponent(typeof(EntranceFromMap))).tc;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).ac = ((EntranceFromMap)entrancePoint.GetComponent(typeof(EntranceFromMap))).ac;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).gameType = ((EntranceFromMap)
							entrancePoint.GetComponent(typeof(EntranceFromMap))).gameType;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).gameString = ((EntranceFromMap)entrancePoint
							.GetComponent(typeof(EntranceFromMap))).gameString;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).nLength = ((EntranceFromMap)entrancePoint
							.GetComponent(typeof(EntranceFromMap))).nLength;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).tens = ((EntranceFromMap)entrancePoint.GetComponent(typeof(EntranceFromMap))).tens;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).level = i;
						((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).entranceNumber = entIndex;
						// Unplayed entrances stay visible but cannot be clicked; onClick shows
						// PlayPreviousError for them.
						if (starArray[entIndex] == 0)
							((EntranceFromMap)newEntrance.GetComponent(typeof(EntranceFromMap))).canClick = false;
						// entIndex advances only for entrances on reached maps, so it indexes
						// starArray in child order.
						++ entIndex;
					}
					else {
						//settup for locked entrances
						newEntrance = (GameObject)Instantiate(lockedEntranceFab, entrancePoint.position, entrancePoint.rotation);
						newEntrance.transform.parent = maps[i].transform;
					}
					// The point is removed after its settings were copied; the new prefab takes
					// its place as a child of the map.
					Destroy(entrancePoint.gameObject);
				}
			}
			maps[i].BroadcastMessage("disableLevelCollider");
		}
	}
	
	public virtual void setStars(Transform pos, int index, Transform map)
	{
		// The star keeps its prefab's z as an offset from the entrance position, then drops 0.05
		// in the map's local y.
		var starNew = (GameObject)Instantiate(smallStarsFabs[index], pos.position + new Vector3(0, 0, smallStarsFabs[index].transform.position.z), pos.rotation);
		starNew.transform.parent = map;
		float starDrop = starNew.transform.localPosition.y - 0.05f;
		Vector3 starMod = starNew.transform.localPosition;
		starMod.y = starDrop;
		starNew.transform.localPosition = starMod;
	}
	
	public virtual void setDiplomas()
	{
		for (int i = 0; i < maps.Length; ++ i) {
			// Completed worlds get a diploma at half x and y scale; the marker object is destroyed
			// for every map, diploma or not.
			if (container.coinCompleted[i]) {
				var newDiploma = (GameObject)Instantiate(diplomaFab, ((SubmapContainer)maps[i].GetComponent(typeof(SubmapContainer)))
					.diplomaPosition.position, ((SubmapContainer)maps[i].GetComponent(typeof(SubmapContainer))).diplomaPosition.rotation);
				newDiploma.transform.parent = maps[i].transform;
				//mod scale
				newDiploma.transform.localScale = Vector3.Scale(newDiploma.transform.localScale, new Vector3(0.5f, 0.5f, 1));
				//the point structure on the map can be deleted
			}
			Destroy(((SubmapContainer)maps[i].GetComponent(typeof(SubmapContainer))).diplomaPosition.gameObject);
		}
	}
	
	public virtual void lightStar()
	{
		//turning on one "earned" star
		if (!fadeObj.renderer.enabled) {
			// Runs only while the fade overlay is hidden. Timer grows by half of deltaTime, so the
			// star goes from alpha 0.1 to 1 in about two seconds.
			if (!(timer >= 1)) {
				Color starHolder = skyStars[container.levelReached - 2].renderer.material.color;
				skyStars[container.levelReached - 2].renderer
					.material.color = new Color(starHolder.r, starHolder.g, starHolder.b, Mathf.Lerp(0.1f, 1, timer));
				timer += Time.deltaTime * 0.5f;
			}
			else 
			{
				timer = 0;
				state = "waiting";
			}
		}
	}
	
	public virtual void fadeMap(bool dir)
	{
		float amt = 0;
		// Overlay alpha tops out at 0.8: timer 0.5 gives 0.4 either way, and timer 1 gives 0.8
		// when fading in and 0 when fading out.
		if (dir) {
			fadeObj.renderer.enabled = true;
			amt = timer * 0.8f;
		}
		else amt = (1 - timer) * 0.8f;
		float transparencyStatus = amt;
		Color fadeHolder = fadeObj.renderer.material.color;
		fadeHolder.a = transparencyStatus;
		fadeObj.renderer.material.color = fadeHolder;
	}
	
	public virtual void enterLevel()
	{
		bool cl = true;
		// Phase one: activeMap is still set, so the map tweens back while the enter and exit
		// objects slide from x ±2.5 to ±6.5. tweenMap clears activeMap once timer reaches 1.
		if (activeMap != null) {
			tweenMap(new Vector3(0, 0, -0.3f), originalPosition, Quaternion.identity, originalRotation, targetScale, originalScale);
			fadeMap(false);
			float x1 = Mathf.Lerp(2.5f, 6.5f, timer);
			Vector3 enterPos = enterObject.transform.position;
			enterPos.x = x1;
			enterObject.transform.position = enterPos;
			float x2 = Mathf.Lerp(-2.5f, -6.5f, timer);
			Vector3 exitPos = exitObject.transform.position;
			exitPos.x = x2;
			exitObject.transform.position = exitPos;
			if (enterObject.transform.position.x >= 6.5f)
				enterObject.renderer.enabled = false;
			if (exitObject.transform.position.x <= -6.5f)
				exitObject.renderer.enabled = false;
		}
		else 
		{
			// Phase two: timer runs on from 1 and alpha is timer - 1, clamped, so timer 1.5 gives
			// 0.5 and the overlay is fully black at 2.
			if (!(timer >= 2)) {
				timer += Time.deltaTime;
				float transparencyStatus = Mathf.Lerp(0, 1, timer - 1);
				Color fadeHolder = fadeObj.renderer.material.color;
				fadeHolder.a = transparencyStatus;
				fadeObj.renderer.material.color = fadeHolder;
				// Once the overlay is black, the camera and overlay are resized and a load object
				// is made: a framed picture if the Fadetoblack component asks for one. Checking
				// loadObject for null keeps it to one object.
				if (fadeObj.renderer.material.color.a >= 1 && loadObject == null) {
					Camera.main.orthographicSize = 4;
					float tempX = 10.67f;
					Vector3 fadeSupport = fadeObj.transform.localScale;
					fadeSupport.x = tempX;
					fadeObj.transform.localScale = fadeSupport;
					float tempY = 16 >> 1;
					Vector3 fadeSupport2 = fadeObj.transform.localScale;
					fadeSupport2.y = tempY;
					fadeObj.transform.localScale = fadeSupport2;
					if (((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).useImage == cl) {
						var imageFrame = ((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).imageFrame;
						var imageTex = ((Fadetoblack)fadeObj.GetComponent(typeof(Fadetoblack))).imageTex;
						loadObject = (GameObject)Instantiate(imageFrame, fadeObj.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
						((loadObject.transform).FindChild("Picture")).renderer.material.mainTexture = imageTex;
					}
					else 
					{
						loadObject = (GameObject)Instantiate(loadFab, fadeObj.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
					}
				}
			}
			else 
			{
				// The target level goes through container.levelTransition, and the load object is
				// kept across the switch to the Unloader scene.
				QualitySettings.antiAliasing = 0;
				DontDestroyOnLoad(loadObject);
				container.levelTransition = levelToEnter;
				Application.LoadLevel("Unloader");
			}
		}
		// Music fades with timer: 0.2 at 0, 0.1 at 1 and silent at 2.
		audio.volume = Mathf.Clamp(0.2f - timer * 0.1f, 0, 0.2f);
	}
	
	public virtual void IAPSetLevelsOpen(int val)
	{
		// Maps with index up to val become clickable, since onClick rejects only i > levelsOpen.
		levelsOpen = val;
	}
	
	public virtual void Start()
	{
		masterObject = GameObject.Find("Master");
		fadeObj = GameObject.Find("FTBObj");
		state = "waiting";
		//initMap may switch to "lightstar"
		initMap();
	}
	
	public virtual void onClick()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		bool hitObject = Physics.Raycast(ray, out hit);
		// The dress-up button is checked first, so it works in both the overview and the zoomed-in
		// view.
		if (hitObject && hit.transform.name == "DressUpGameBtn") {
			//the dress-up store, the button MapVoiceManager's VisitShop voice flashes
			levelToEnter = "DressUp";
			enterClicked(hit.transform);
		}
		else if (activeMap == null) {
			//overview: zoom into the clicked world (blacked out worlds have no collider, see SubmapContainer.disableLevelCollider)
			for (int i = 0; hitObject && i < maps.Length; ++ i) {
				if (hit.transform.gameObject == maps[i]) {
					// Example: with levelsOpen 2, maps 0 to 2 zoom in and map 3 asks for an adult.
					if (i > levelsOpen)
						//world not bought yet (IAP locks)
						GameObject.Find("VoiceManager").SendMessage("AskAnAdult");
					else {
						// The start transform is saved so that tweenin and entering can return the
						// map to it.
						activeMap = maps[i];
						originalPosition = activeMap.transform.position;
						originalRotation = activeMap.transform.rotation;
						originalScale = activeMap.transform.localScale;
						((SubmapContainer)activeMap.GetComponent(typeof(SubmapContainer))).activateObjects();
						enterObject.renderer.enabled = true;
						exitObject.renderer.enabled = true;
						audioTweenOut.audio.Play();
						GameObject.Find("VoiceManager").SendMessage("MapOpenVoice");
						timer = 0;
						state = "tweenout";
					}
				}
			}
		}
		else {
			//zoomed in: only the entrances of this world count
			EntranceFromMap entrance = null;
			// Only direct children of the zoomed map count as entrances; deeper hits leave
			// entrance null.
			if (hitObject && hit.transform.parent == activeMap.transform)
				entrance = (EntranceFromMap)hit.transform.GetComponent(typeof(EntranceFromMap));
			if (entrance != null && !entrance.canClick)
				//not played yet: it has to be played in the world first
				Instantiate(PlayPreviousError);
			else if (entrance != null || (hitObject && hit.transform.gameObject == enterObject)) {
				if (entrance != null) {
					//replay the entrance's game straight from the map
					entrance.setRules();
					levelToEnter = entrance.gameType;
				}
				else {
					//into the world's platform level
					for (int i = 0; i < maps.Length; ++ i)
						if (maps[i] == activeMap)
							((container)masterObject.GetComponent(typeof(container))).currentLevel = i;
					container.fromMap = false;
					levelToEnter = ((Masterfunctions)masterObject.GetComponent(typeof(Masterfunctions))).levelScenes[((container)masterObject.GetComponent(typeof(container))).currentLevel];
				}
				enterClicked(hit.transform);
			}
			else if (!hitObject || (hit.transform != activeMap.transform && hit.transform.parent != activeMap.transform)) {
				//clicked beside the world: zoom back out
				enterObject.renderer.enabled = false;
				exitObject.renderer.enabled = false;
				audioTweenIn.audio.Play();
				timer = 0;
				state = "tweenin";
			}
		}
	}
	
	//click flash on what was clicked, then "entering": fade, load screen, Unloader to levelToEnter
	public virtual void enterClicked(Transform clicked)
	{
		Instantiate(clickFlashFab, clicked.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		audioEnter.audio.Play();
		timer = 0;
		state = "entering";
	}
	
	public virtual void tweenMap(Vector3 fromPos, Vector3 toPos, Quaternion fromRot, Quaternion toRot, Vector3 fromScale, Vector3 toScale)
	{
		// aniSpeed sets the pace: at 2 a tween takes half a second. Lerp clamps, so overshooting 1
		// leaves the end values.
		timer += Time.deltaTime * aniSpeed;
		activeMap.transform.position = Vector3.Lerp(fromPos, toPos, timer);
		activeMap.transform.rotation = Quaternion.Lerp(fromRot, toRot, timer);
		activeMap.transform.localScale = Vector3.Lerp(fromScale, toScale, timer);
		if (timer >= 1) {
			if (state == "tweenout")
				state = "waiting";
			else {
				if (state == "tweenin") {
					((SubmapContainer)activeMap.GetComponent(typeof(SubmapContainer))).deactivateObjects();
					fadeObj.renderer.enabled = false;
					state = "waiting";
				}
				//"entering": timer runs on from 1 to 2 in enterLevel() (fade to black, load)
				activeMap = null;
			}
		}
	}
}
