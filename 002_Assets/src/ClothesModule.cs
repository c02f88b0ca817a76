/*
 * Builds a vertically scrolling store column for one of six clothing categories, and runs a
 * string-keyed state machine in Update that turns StoreGameController's shared mouse-down and
 * mouse-up objects into dragging, inertial sliding, tapping and purchase confirmation. Every item
 * container is parented to one pivot object, so scrolling moves only that pivot and clamps its y.
 * setController must run before rebuildStoreSelection or outfitCharacter, because both read the
 * controller's current outfit. A tap on a locked item shows a half-transparent preview and a
 * confirm prefab, and onBuying then either commits with "itemBought" or restores the earlier
 * clothes with "itemSelected".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a freshly instantiated clothes object with its index in the active category array; this is
/// the payload sent to the controller with "itemSelected" and "itemBought".
/// </summary>
public struct ClothesItem{
	public GameObject item;
	public int itemIndex;
	public ClothesItem(GameObject itemObject, int index){
		item = itemObject;
		itemIndex = index;
	}
}

public class ClothesModule : MonoBehaviour {
	
	//Clothes arrays
	public GameObject[] accessories;
	public GameObject[] headPieces;
	public GameObject[] bodyPieces;
	public GameObject[] legPieces;
	public GameObject[] dresses;
	public GameObject[] swagPieces;
	
	/// <summary>
	/// The array picked by the last rebuildStoreSelection; each StoreFrame.index is read as an
	/// index into it, so it must match the containers currently on screen.
	/// </summary>
	private GameObject[] categoryItems;
	
	private GameObject storePivot;
	
	/// <summary>
	/// Clamp range for the pivot's y. maxPivot stays 0, and minPivot is zero or negative, so
	/// lowering the pivot reveals the items stacked above the screen.
	/// </summary>
	private float minPivot;
	private float maxPivot;
	
	private List<GameObject> currentShopLayout;
	public GameObject yesNoFab;
	public GameObject cantBuyFab;
	private GameObject yesNoObject;
	
	public GameObject itemContainerFab;
	public GameObject[] priceTagFabs;
	private GameObject tempClothes;
	private GameObject selectedStoreItem;
	private GameObject tempBuyObject;
	
	public float margin;
	
	/// <summary>
	/// distanceMoved against distanceTHold separates a tap from a drag; timer against timeTHold
	/// separates a tap from a long press.
	/// </summary>
	public float distanceMoved;
	public float distanceTHold;
	public float timer;
	public float timeTHold;
	
	private bool doTime;
	
	/// <summary>
	/// Holds at most five recent drag speeds, in units per second, which are averaged into avgSpeed
	/// for the fling.
	/// </summary>
	private List<float> movAvg;
	private float avgSpeed;
	
	/// <summary>
	/// Only its magnitude comes from the inspector; its sign is reset on every release so that it
	/// always opposes the slide.
	/// </summary>
	public float decelleration;
	
	/// <summary>
	/// One of "waiting", "dragging", "sliding", "onButton" or "buying"; Update turns any other
	/// value into "waiting".
	/// </summary>
	public string state;
	
	private GameObject controller;
	
	public AudioClip clickButtonAudio;
	public AudioClip confirmBuyItemAudio;
	public AudioClip cancelBuyAudio;
	public AudioClip rebuildStoreAudio;
	public AudioClip storeBounceAudio;
	public AudioClip notEnoughCoinsSpeak;
	public AudioClip getMoreCoinsSpeak;
	
	// Use this for initialization
	void Awake () {
		storePivot = new GameObject("StorePivot");
		storePivot.transform.position = new Vector3(transform.position.x, 0, 0);
		storePivot.transform.parent = transform;
		maxPivot = 0f;
		movAvg = new List<float>();
		
		currentShopLayout = new List<GameObject>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch (state){
			case "waiting":
				// distanceMoved is reset here so that onButton measures movement from this press
				// only.
				if(StoreGameController.mouseDownObject != null){
					distanceMoved = 0;
					if(StoreGameController.mouseDownObject.tag == "store"){
						state = "dragging";
					}else if(StoreGameController.mouseDownObject.tag == "storeItem"){
						state = "onButton";
						doTime = true;
					}
				}
				break;
			case "dragging":
				onDrag();
				break;
			case "sliding":
				onSlide();
				break;
			case "onButton":
				onButton();
				break;
			case "buying":
				onBuying();
				break;
			default:
				state = "waiting";
				break;
		}
		
		if(doTime){
			timer += Time.deltaTime;
		}else{
			timer = 0;
		}
	}
	
	/// <summary>
	/// unlockedItems needs at least as many entries as the chosen category array. A category
	/// outside 0–5 shows accessories.
	/// </summary>
	public void rebuildStoreSelection(bool[] unlockedItems, int category){
		deleteCurrentSelection();

		// Putting y back to 0 (maxPivot) starts each new list at the top of its scroll range.
		storePivot.transform.position = new Vector3(storePivot.transform.position.x, 0, storePivot.transform.position.z);
		// Centre of the first container, placed so its bottom edge sits margin above y =
		// -orthographicSize.
		float offsetY = -Camera.main.orthographicSize + itemContainerFab.transform.localScale.y*0.5f + margin;
		switch(category){
		case 0:
			categoryItems = accessories;
			break;
		case 1:
			categoryItems = headPieces;
			break;
		case 2:
			categoryItems = bodyPieces;
			break;
		case 3:
			categoryItems = legPieces;
			break;
		case 4:
			categoryItems = dresses;
			break;
		case 5:
			categoryItems = swagPieces;
			break;
		default:
			categoryItems = accessories;
			break;
		}
		
		for(int i=0; i < categoryItems.Length; i++){
			GameObject itemContainer = (GameObject)Instantiate(itemContainerFab);
			itemContainer.transform.position = new Vector3(transform.position.x, offsetY, transform.position.z - 0.05f);
				
			GameObject item = (GameObject) Instantiate(categoryItems[i]);
			// Sprite items are re-centred and scaled from their ItemContainer.itemScale, so such
			// prefabs must also carry an ItemContainer.
			if(item.GetComponent<PackedSprite>() != null){
				item.GetComponent<PackedSprite>().anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER;	
				item.transform.localScale = item.GetComponent<ItemContainer>().itemScale;
			}
			// Locked items get the price-tag prefab chosen by their itemPriceIndex; setPriceTag
			// parents it slightly in front of the item.
			if(unlockedItems[i] == false){
				item.SendMessage("setPriceTag", (GameObject)Instantiate(priceTagFabs[item.GetComponent<ItemContainer>().itemPriceIndex]));
			}
			
			itemContainer.SendMessage("setItem", item);
			
			itemContainer.transform.parent = storePivot.transform;
			
			// Button states: 0 is locked (a tap starts buying), 1 is owned (a tap switches
			// clothes), and 2 marks the item being worn.
			itemContainer.SendMessage("changeState", (unlockedItems[i] ? 1 : 0));
			itemContainer.SendMessage("setIndex", i);
			
			currentShopLayout.Add(itemContainer);
			
			offsetY += margin + itemContainerFab.transform.localScale.y;
			
			if(i==0){
				selectedStoreItem = itemContainer;
			}
		}
		setButtonToCharacterOutfit(category);
		// Drops the last half height, so offsetY is the top edge plus one margin. Example:
		// orthographicSize 5, height 2, margin 0.5 and six items give a start of -3.5 and an end
		// of 11.5 - 1 = 10.5, so minPivot = -5.5.
		offsetY -= (itemContainerFab.transform.localScale.y*0.5f);
		minPivot = Camera.main.orthographicSize - offsetY;
		
		// A list shorter than the screen would produce minPivot above 0; clamping it to 0 disables
		// scrolling.
		if(minPivot > maxPivot){
			minPivot = maxPivot;
		}
	}
	
	private void deleteCurrentSelection(){
		foreach(GameObject item in currentShopLayout){
			if(item != null){
				Destroy(item);
			}
		}
		currentShopLayout.Clear();
	}
	
	/// <summary>
	/// Demotes the previously worn button to owned, then marks as worn the container at the index
	/// the controller reports for this category. That index must lie within currentShopLayout.
	/// </summary>
	private void setButtonToCharacterOutfit(int cat){
		if(selectedStoreItem != null && selectedStoreItem.GetComponent<StoreFrame>().buttonState == 2){
			selectedStoreItem.SendMessage("changeState", 1);			
		}
		selectedStoreItem = currentShopLayout[controller.GetComponent<StoreGameController>().getCurrentCharacterOutfits()[cat]];
		selectedStoreItem.SendMessage("changeState",2);
	}
	
	/// <summary>
	/// outfit holds six indices in slot order 0–5; each slot gets a new instance, which
	/// CharacterModule.setItem parents to the character.
	/// </summary>
	public void outfitCharacter(GameObject character, int[] outfit){
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(accessories[outfit[0]]),0);
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(headPieces[outfit[1]]),1);
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(bodyPieces[outfit[2]]),2);
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(legPieces[outfit[3]]),3);
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(dresses[outfit[4]]),4);
		character.GetComponent<CharacterModule>().setItem((GameObject)Instantiate(swagPieces[outfit[5]]),5);
		setButtonToCharacterOutfit(controller.GetComponent<StoreGameController>().selectedCategory);
	}
	
	void setController(GameObject ctrl){
		controller = ctrl;
	}
	
	void onDrag(){
		if(StoreGameController.mouseUpObject != null){
			// The deceleration gets the sign opposite to avgSpeed, so a fling at 8 with a
			// magnitude of 20 uses -20. Clearing movAvg keeps old samples out of the next drag.
			decelleration = -(Mathf.Sign(avgSpeed)*Mathf.Abs(decelleration));
			movAvg.Clear();
			state = "sliding";
		}else{
			storePivot.transform.position += new Vector3(0, StoreGameController.deltaMousePosition.y, 0);
			storePivot.transform.position = new Vector3(storePivot.transform.position.x, Mathf.Clamp(storePivot.transform.position.y, minPivot, maxPivot), storePivot.transform.position.z);
			
			if(movAvg.Count > 4){
				movAvg.RemoveAt(0);
			}
			// At a clamp bound the sample is 0, so releasing against an edge gives little fling.
			if(storePivot.transform.position.y > minPivot && storePivot.transform.position.y < maxPivot){
				// The frame delta divided by deltaTime gives units per second; for example, 0.1 /
				// 0.02 = 5.
				movAvg.Add(StoreGameController.deltaMousePosition.y/Time.deltaTime);
			}else{
				movAvg.Add(0);
			}
			avgSpeed=0;
			
			foreach(float f in movAvg){
				avgSpeed+= f;
			}
			avgSpeed /= movAvg.Count;
		}
	} 
	
	void onSlide(){
		// A new press interrupts the slide and is routed by tag, just as in "waiting".
		if(StoreGameController.mouseDownObject != null){
			if(StoreGameController.mouseDownObject.tag == "store"){
				state = "dragging";
				return;
			}else if(StoreGameController.mouseDownObject.tag == "storeItem"){
				state = "onButton";
				doTime = true;
				return;
			}
		}
			
		
		storePivot.transform.position += new Vector3(0, avgSpeed*Time.deltaTime, 0);
		
		// At a bound the speed reverses at 2% (-10 becomes 0.2) and the deceleration flips, so the
		// small rebound also decays.
		if(storePivot.transform.position.y <= minPivot || storePivot.transform.position.y >= maxPivot){
			storePivot.transform.position = new Vector3(storePivot.transform.position.x, Mathf.Clamp(storePivot.transform.position.y, minPivot, maxPivot), storePivot.transform.position.z);
			avgSpeed = -avgSpeed*0.02f;
			decelleration = -decelleration;
			audio.PlayOneShot(storeBounceAudio);
		}
		
		avgSpeed += decelleration*Time.deltaTime;
		
		// Sliding stops once the speed falls within ten frames' worth of deceleration; with 20 and
		// 0.02, any |speed| ≤ 4 stops.
		if(Mathf.Abs(avgSpeed) <= Mathf.Abs(decelleration*Time.deltaTime)*10){
			avgSpeed = 0;
			state = "waiting";
		}
	
	}
	
	void onButton(){
		distanceMoved += StoreGameController.deltaMousePosition.y;
		storePivot.transform.position += new Vector3(0, StoreGameController.deltaMousePosition.y, 0);
		storePivot.transform.position = new Vector3(storePivot.transform.position.x, Mathf.Clamp(storePivot.transform.position.y, minPivot, maxPivot), storePivot.transform.position.z);
		
		// Moving more than distanceTHold in either direction while held turns the press into a
		// drag and stops the tap timer.
		if((distanceMoved > distanceTHold || distanceMoved < -distanceTHold)){
			state = "dragging";
			doTime = false;
		}
		
		
		if(StoreGameController.mouseUpObject != null){
			doTime = false;
			state = "waiting";
			// Only a release within timeTHold counts as a tap; a longer hold just returns to
			// waiting.
			if(timer < timeTHold){
				if(StoreGameController.mouseUpObject.tag == "storeItem"){
					if(selectedStoreItem != null){
						print("setting State");
						selectedStoreItem.SendMessage("changeState", 1);
					}
					// Locked item: the worn clothes are hidden when they carry an ItemContainer,
					// and the price at itemPriceIndex is compared with remainingCoins to choose
					// between the confirm prefab and the can't-buy prefab.
					if(StoreGameController.mouseUpObject.GetComponent<StoreFrame>().buttonState == 0){
						bool playAudio = false;
						//Buying Clothes
						
						tempClothes = controller.GetComponent<StoreGameController>().getCurrentClothesItem();
						
						if(tempClothes.GetComponent<ItemContainer>() != null){
							tempClothes.renderer.material.color = new Color(1f, 1f, 1f, 0f); //Setting clothestoTransparent
						}
						
						if(controller.GetComponent<StoreGameController>().itemPrices[StoreGameController.mouseUpObject.GetComponent<StoreFrame>().clothesItem.GetComponent<ItemContainer>().itemPriceIndex] <= StoreGameController.remainingCoins){
							//Create YES NO which allows it to buy item
							yesNoObject = (GameObject)Instantiate(yesNoFab);
						}else{
							// Plays the not-enough-coins clip now; playAudio schedules the
							// get-more-coins clip three seconds later.
							audio.clip = notEnoughCoinsSpeak;
							audio.Play();
							playAudio = true;
							//Create CANT BUY
							yesNoObject = (GameObject)Instantiate(cantBuyFab);
						}
						
						GameObject item = (GameObject) Instantiate(categoryItems[StoreGameController.mouseUpObject.GetComponent<StoreFrame>().index]);
						
						// The half-alpha instance is sent as a preview through "itemSelected".
						item.renderer.material.color = new Color(1f, 1f, 1f, 0.5f);
						ClothesItem tempClothesItem = new ClothesItem(item, StoreGameController.mouseUpObject.GetComponent<StoreFrame>().index);
						
						controller.SendMessage("itemSelected", tempClothesItem);
						
						state = "buying";
						
						// Remembers the tapped container so that onBuying can commit or cancel
						// against it.
						tempBuyObject = StoreGameController.mouseUpObject;
						
						if(playAudio){
							Invoke("playAudioDelayed", 3);
						}
						
					}else if(StoreGameController.mouseUpObject.GetComponent<StoreFrame>().buttonState == 1){
						//Switching Clothes
						selectedStoreItem = StoreGameController.mouseUpObject;
						
						GameObject item = (GameObject) Instantiate(categoryItems[selectedStoreItem.GetComponent<StoreFrame>().index]);
						
						ClothesItem tempClothesItem = new ClothesItem(item, selectedStoreItem.GetComponent<StoreFrame>().index);
						
						Destroy(controller.GetComponent<StoreGameController>().getCurrentClothesItem());
						
						controller.SendMessage("itemSelected", tempClothesItem);
						
						selectedStoreItem.SendMessage("changeState", 2);
						
						audio.PlayOneShot(clickButtonAudio);
					}
				}
			}else{
				state = "waiting";
			}
		}
	}
	
	/// <summary>
	/// Waits for the next press. "yes" commits, any press not on a "storeItem" cancels, and a press
	/// on a store item leaves the dialog open.
	/// </summary>
	void onBuying(){
		if(StoreGameController.mouseDownObject != null){
			if(StoreGameController.mouseDownObject.tag == "yes"){
				if(yesNoObject != null){
					Destroy(yesNoObject);
				}
				// The hidden earlier clothes are dropped for good once the purchase is confirmed.
				Destroy(tempClothes);
				tempClothes = null;
				yesNoObject = null;
				
				selectedStoreItem = tempBuyObject;
				tempBuyObject = null;
				
				GameObject item = (GameObject) Instantiate(categoryItems[selectedStoreItem.GetComponent<StoreFrame>().index]);
						
				ClothesItem tempClothesItem = new ClothesItem(item, selectedStoreItem.GetComponent<StoreFrame>().index);
				
				Destroy(controller.GetComponent<StoreGameController>().getCurrentClothesItem());
				
				controller.SendMessage("itemBought", tempClothesItem);
				
				selectedStoreItem.SendMessage("changeState",2);
				
				state = "waiting";
				audio.PlayOneShot(confirmBuyItemAudio);
		
			}else if(StoreGameController.mouseDownObject.tag != "storeItem"){
				Destroy(yesNoObject);
				yesNoObject = null;
				// Cancelling makes the earlier clothes opaque again and sends them back to the
				// controller in place of the preview.
				if(tempClothes.renderer != null){
					tempClothes.renderer.material.color = new Color(1f, 1f, 1f, 1f);
				}
				Destroy(controller.GetComponent<StoreGameController>().getCurrentClothesItem());
				ClothesItem tempClothesItem = new ClothesItem(tempClothes, tempBuyObject.GetComponent<StoreFrame>().index);
				
				controller.SendMessage("itemSelected", tempClothesItem);
				
				tempClothes = null;
				tempBuyObject = null;
				// Re-marks the button that onButton demoted before the purchase attempt.
				if(selectedStoreItem != null){
					selectedStoreItem.SendMessage("changeState", 2);
				}
				
				state = "waiting";
				audio.PlayOneShot(cancelBuyAudio);
			}
		}
	}
	
	/// <summary>
	/// Runs through Invoke three seconds after a can't-buy tap, and replaces whatever clip is set.
	/// </summary>
	void playAudioDelayed(){
		audio.clip = getMoreCoinsSpeak;
		audio.Play();
	}
}
