/*
 * Runs the dress-up store scene. It loads the player's unlocks, outfits, image records and coin
 * count from a save string, spawns the selected character and gives the other scene objects a
 * reference to itself. A string state machine in Update polls mouse clicks. A camera click hides
 * the UI for one frame, captures an image and then restores the UI. A map click saves, fades to
 * black and loads the transition scene. Purchases and selections arrive as itemBought and
 * itemSelected, which change the shared unlock and outfit arrays that saveSceneVariables writes
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreGameController : MonoBehaviour {
	public GameObject Foreground;
	/// <summary>
	/// Static, so other scripts share the coin count; it is read from and written to PlayerPrefs
	/// under the profile name plus "remainingCoins".
	/// </summary>
	public static int remainingCoins;
	private static bool transaction;
	public GameObject[] characterFabs;
	private int currentCharacterIndex;
	public int[] itemPrices;
	
	private GameObject store;
	private GameObject categoryWheel;
	private GameObject currentCharacter;
	private GameObject characterSelection;
	private GameObject walletObject;
	private GameObject cameraButton;
	public GameObject toMapButton;
	
	/// <summary>
	/// One bool per piece in each category, true once that piece is unlocked; piece 0 of each
	/// category starts unlocked.
	/// </summary>
	private List<bool[]> categoryUnlocks;
	public int[] categoryPieces;
	private bool[] characterUnlocks;
	/// <summary>
	/// One entry per character prefab, each holding the chosen item index for each of the six
	/// categories.
	/// </summary>
	private List<int[]> characterOutfits;
	public int selectedCategory;
	private string[] imageStrings;
	private GameObject[] imageFrames;
	
	private GameObject masterObject;
	/// <summary>
	/// One of "waiting", "changing", "hidegfx", "snap" or "showgfx"; Update switches on it every
	/// frame.
	/// </summary>
	private string state;
	
	public GameObject clickFlashFab;
	public AudioClip pictureAudio;
	public AudioClip introSpeak;
	
	/// <summary>
	/// Static and cleared at the start of each input poll, so a value lasts only for the frame in
	/// which the button went down or up.
	/// </summary>
	public static GameObject mouseDownObject;
	public static GameObject mouseUpObject;
	public static Vector2 deltaMousePosition;
	private Vector2 prevMousePosition;
	
	void Start () {
		initContainers();
	}
	
	void Update () {
		switch(state) {
		// Only this state polls input, so clicks during the fade or the capture sequence are
		// ignored.
		case "waiting":
			updateInput();
			if (mouseDownObject != null) {
				// A click on a "map"-tagged collider starts the exit and spawns a flash just in
				// front of it; a "camera"-tagged one starts the three-frame capture sequence.
				if (mouseDownObject.tag == "map") {
					state = "changing";
					Instantiate(clickFlashFab, mouseDownObject.transform.position + new Vector3(0, 0, -0.5f), Quaternion.identity);
				} else if (mouseDownObject.tag == "camera") {
					state = "hidegfx";
				}
			}
			break;
			
		case "changing":
			// The first frame in this state turns the fade on and saves; later frames wait until
			// the fade is opaque and the capture component allows a level change before loading.
			GameObject fadeObject = GameObject.Find("FTBObj");
			if (!fadeObject.GetComponent<Fadetoblack>().show) {
				fadeObject.renderer.enabled = true;
				fadeObject.GetComponent<Fadetoblack>().show = true;
				saveSceneVariables();
				masterObject.GetComponent<container>().saveGame();
			} else if (fadeObject.renderer.material.color.a >= 1) {
				if (GameObject.Find("CameraButton").GetComponent<CaptureImageIONew>().allowLevelChange) {
					// The fade's load object is marked to survive the scene change.
					DontDestroyOnLoad(fadeObject.GetComponent<Fadetoblack>().loadObject);
					container.levelTransition = "Map";
					Application.LoadLevel("Unloader");
				} else {
					Debug.Log("Waiting for images to finish before load...");
				}
			}
			break;
			
		// hidegfx, snap and showgfx each run for one frame in that order, so the UI moves
		// off-screen a frame before CaptureImage and moves back the frame after.
		case "hidegfx":
			hideObjects();
			state = "snap";
			break;
			
		case "snap":
			audio.PlayOneShot(pictureAudio);
			cameraButton.GetComponent<CaptureImageIONew>().CaptureImage();
			state = "showgfx";
			break;
			
		case "showgfx":
			showObjects();
			state = "waiting";
			break;
		}
	}
	
	/// <summary>
	/// Order matters: masterObject must be found before loadSceneVariables reads the profile from
	/// it, and the data must be loaded before setScene builds the store and character from it.
	/// </summary>
	void initContainers() {
		state = "waiting";
		masterObject = GameObject.Find("Master");
		
		categoryUnlocks = new List<bool[]>();
		characterOutfits = new List<int[]>();
		characterUnlocks = new bool[5];
		imageStrings = new string[15];
		selectedCategory = 0;
		currentCharacterIndex = 0;
		
		store = GameObject.Find("StoreModuleFrame");
		categoryWheel = GameObject.Find("CategoryWheel");
		characterSelection = GameObject.Find("CharSelectionBar");
		walletObject = GameObject.Find("CoinBar");
		cameraButton = GameObject.Find("CameraButton");
		
		// Each of these objects receives this controller through a setController message.
		store.SendMessage("setController", gameObject);
		categoryWheel.SendMessage("setController", gameObject);
		characterSelection.SendMessage("setController", gameObject);
		
		loadSceneVariables();
		
		print(container.levelReached);
		// Characters 2, 3 and 4 unlock once container.levelReached reaches 4, 7 and 10. For
		// example, levelReached 8 unlocks 2 and 3 but not 4. These unlocks are written out only at
		// the next saveSceneVariables call.
		if (container.levelReached >= 4 && !characterUnlocks[2]) {
			characterUnlocks[2] = true;
		}
		if (container.levelReached >= 7 && !characterUnlocks[3]) {
			characterUnlocks[3] = true;
		}
		if (container.levelReached >= 10 && !characterUnlocks[4]) {
			characterUnlocks[4] = true;
		}
		
		setScene();
	}
	
	/// <summary>
	/// Builds fresh-game data: six categories sized from categoryPieces with piece 0 unlocked,
	/// characters 0 and 1 unlocked, and an all-zero six-slot outfit per character prefab.
	/// categoryPieces needs at least six entries, each at least 1.
	/// </summary>
	void setDefaultValues() {
		for(int i = 0; i < imageStrings.Length; i++) {
			imageStrings[i] = string.Empty;
		}
		
		for(int category = 0; category < 6; category++) {
			bool[] unlocks = new bool[categoryPieces[category]];
			unlocks[0] = true;
			categoryUnlocks.Add(unlocks);
		}
		
		characterUnlocks[0] = true;
		characterUnlocks[1] = true;
		
		for(int i = 0; i < characterFabs.Length; i++) {
			int[] outfit = new int[6];
			characterOutfits.Add(outfit);
		}
	}
	
	/// <summary>
	/// With no saved string, the intro clip plays and defaults are built. Otherwise the four
	/// space-separated sections are parsed back into categories, characters, outfits and images.
	/// PlayerPrefs.GetInt returns 0 for a missing key, so a new profile starts with no coins.
	/// </summary>
	void loadSceneVariables() {
		remainingCoins = PlayerPrefs.GetInt(masterObject.GetComponent<container>().profile + "remainingCoins");
		
		if (container.dressGameSaveString.Length > 0) {
			string[] parts = container.dressGameSaveString.Split(' ');
			string categoryString = parts[0];
			string characterString = parts[1];
			string outfitString = parts[2];
			string imageString = parts[3];
			
			foreach(string category in categoryString.Split('&')) {
				categoryUnlocks.Add(stringToBoolArr(category));
			}
			characterUnlocks = stringToBoolArr(characterString);
			foreach(string outfit in outfitString.Split('&')) {
				characterOutfits.Add(stringToIntArr(outfit));
			}
			imageStrings = imageString.Split('&');
		} else {
			audio.PlayOneShot(introSpeak);
			setDefaultValues();
		}
	}
	
	/// <summary>
	/// Builds the save string in the layout loadSceneVariables reads: sections joined by spaces,
	/// arrays by '&amp;' and values by '%'. For example, category unlocks [[true,false],[true]]
	/// become "1%0&amp;1". It then stores the string through container.saveGame and writes the coin
	/// count to PlayerPrefs.
	/// </summary>
	void saveSceneVariables() {
		string categoryString = string.Empty;
		string characterString = string.Empty;
		string outfitString = string.Empty;
		string imageString = string.Empty;
		
		foreach(bool[] category in categoryUnlocks) {
			categoryString += arrayToString(category);
			categoryString += "&";
		}
		// TrimEnd drops the trailing separator that the loop leaves behind.
		categoryString = categoryString.TrimEnd('&');
		
		characterString = arrayToString(characterUnlocks);
		
		foreach(int[] outfit in characterOutfits) {
			outfitString += arrayToString(outfit);
			outfitString += "&";
		}
		outfitString = outfitString.TrimEnd('&');
		
		foreach(string image in imageStrings) {
			imageString += image;
			imageString += "&";
		}
		imageString = imageString.TrimEnd('&');
		
		container.dressGameSaveString = categoryString + " " + characterString + " " + outfitString + " " + imageString;
		masterObject.GetComponent<container>().saveGame();
		PlayerPrefs.SetInt(masterObject.GetComponent<container>().profile + "remainingCoins", remainingCoins);
	}
	
	/// <summary>
	/// Joins values with '%', so {2,0,5} gives "2%0%5"; stringToIntArr reverses this.
	/// </summary>
	string arrayToString(int[] intArr) {
		string result = string.Empty;
		foreach(int value in intArr) {
			result += value.ToString();
			result += "%";
		}
		result = result.TrimEnd('%');
		return result;
	}
	
	/// <summary>
	/// Writes true as "1" and false as "0", so {true,false} gives "1%0".
	/// </summary>
	string arrayToString(bool[] boolArr) {
		string result = string.Empty;
		foreach(bool value in boolArr) {
			result += value ? "1" : "0";
			result += "%";
		}
		result = result.TrimEnd('%');
		return result;
	}
	
	int[] stringToIntArr(string arr) {
		List<int> result = new List<int>();
		foreach(string value in arr.Split('%')) {
			// int.Parse throws if a piece is not a number, such as the single empty string that an
			// empty array produces.
			result.Add(int.Parse(value));
		}
		return result.ToArray();
	}
	
	bool[] stringToBoolArr(string arr) {
		List<bool> result = new List<bool>();
		foreach(string value in arr.Split('%')) {
			// Anything other than "1" reads as false.
			result.Add(value == "1");
		}
		return result.ToArray();
	}
	
	/// <summary>
	/// Always opens on category 0 and character 0, then sends the coin count and the character
	/// unlocks to the wallet and the selection bar.
	/// </summary>
	void setScene() {
		setCategory(0);
		setCharacter(0);
		walletObject.SendMessage("recalculateCoins", remainingCoins);
		characterSelection.SendMessage("initButtons", characterUnlocks);
	}
	
	void setCategory(int category) {
		selectedCategory = category;
		store.GetComponent<ClothesModule>().rebuildStoreSelection(categoryUnlocks[category], category);
	}
	
	/// <summary>
	/// Categories 3 and 4 form a pair. If the selected slot is empty, or holds an object without an
	/// ItemContainer while the partner slot is filled, the partner's item is returned instead. For
	/// example, with category 4 selected and only slot 3 filled, slot 3's item comes back.
	/// </summary>
	public GameObject getCurrentClothesItem() {
		CharacterModule character = currentCharacter.GetComponent<CharacterModule>();
		
		if (selectedCategory == 3 || selectedCategory == 4) {
			int partner = selectedCategory == 3 ? selectedCategory + 1 : selectedCategory - 1;
			if (character.items[selectedCategory] != null) {
				if (character.items[selectedCategory].GetComponent<ItemContainer>() == null && character.items[partner] != null) {
					return character.items[partner];
				}
			} else if (character.items[partner] != null) {
				return character.items[partner];
			}
		}
		return character.items[selectedCategory];
	}
	
	public int[] getCurrentCharacterOutfits() {
		return characterOutfits[currentCharacterIndex];
	}
	
	void itemBought(ClothesItem item) {
		bool[] unlocks = categoryUnlocks[selectedCategory];
		int[] outfit = characterOutfits[currentCharacterIndex];
		
		// The price is looked up through the item's ItemContainer.itemPriceIndex into itemPrices.
		remainingCoins -= itemPrices[item.item.GetComponent<ItemContainer>().itemPriceIndex];
		unlocks[item.itemIndex] = true;
		outfit[selectedCategory] = item.itemIndex;
		// Categories 3 and 4 exclude each other: choosing one resets the other's outfit entry to
		// 0.
		if (selectedCategory == 3) {
			outfit[selectedCategory + 1] = 0;
		}
		if (selectedCategory == 4) {
			outfit[selectedCategory - 1] = 0;
		}
		categoryUnlocks[selectedCategory] = unlocks;
		
		currentCharacter.GetComponent<CharacterModule>().setItem(item.item, selectedCategory);
		walletObject.SendMessage("recalculateCoins", remainingCoins);
		// Writes the new coin count and unlock to the save string and PlayerPrefs right after the
		// purchase.
		saveSceneVariables();
	}
	
	/// <summary>
	/// The item is always put on the character as a preview, but the outfit records it only when
	/// that piece is unlocked.
	/// </summary>
	void itemSelected(ClothesItem item) {
		currentCharacter.GetComponent<CharacterModule>().setItem(item.item, selectedCategory);
		bool[] unlocks = categoryUnlocks[selectedCategory];
		if (unlocks[item.itemIndex]) {
			int[] outfit = characterOutfits[currentCharacterIndex];
			outfit[selectedCategory] = item.itemIndex;
			if (selectedCategory == 3) {
				outfit[selectedCategory + 1] = 0;
			}
			if (selectedCategory == 4) {
				outfit[selectedCategory - 1] = 0;
			}
			characterOutfits[currentCharacterIndex] = outfit;
		}
	}
	
	/// <summary>
	/// Replaces any existing character instance with a fresh one from characterFabs[index] and
	/// dresses it from that character's stored outfit.
	/// </summary>
	void setCharacter(int index) {
		if (currentCharacter != null) {
			Destroy(currentCharacter);
			currentCharacter = null;
		}
		currentCharacterIndex = index;
		currentCharacter = Instantiate(characterFabs[currentCharacterIndex]) as GameObject;
		store.GetComponent<ClothesModule>().outfitCharacter(currentCharacter, characterOutfits[currentCharacterIndex]);
	}
	
	void updateInput() {
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		mouseDownObject = null;
		mouseUpObject = null;
		
		// While the button is held, the delta holds the world-space movement since the last frame.
		// On the press frame the next block resets it to zero, so a new drag does not jump.
		if (Input.GetKey(KeyCode.Mouse0)) {
			deltaMousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - prevMousePosition;
			prevMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		// Raycasts against colliders from the mouse position; a press or release over nothing
		// leaves the object null.
		if (Input.GetKeyDown(KeyCode.Mouse0) && Physics.Raycast(ray, out hit)) {
			mouseDownObject = hit.transform.gameObject;
			deltaMousePosition = Vector2.zero;
			prevMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		if (Input.GetKeyUp(KeyCode.Mouse0) && Physics.Raycast(ray, out hit)) {
			mouseUpObject = hit.transform.gameObject;
		}
	}
	
	/// <summary>
	/// Shifts the store UI 16 units along x and the image pivot 16 units along y. showObjects
	/// applies the exact reverse, so the two must stay paired.
	/// </summary>
	void hideObjects() {
		Vector3 offset = new Vector3(16, 0, 0);
		store.transform.position += offset;
		categoryWheel.transform.position += offset;
		characterSelection.transform.position += offset;
		walletObject.transform.position += offset;
		transform.position += offset;
		cameraButton.GetComponent<ImageModule>().imagePivot.transform.position += new Vector3(0, 16, 0);
		if (Foreground != null) {
			Foreground.transform.position += offset;
		}
	}
	
	void showObjects() {
		Vector3 offset = new Vector3(16, 0, 0);
		store.transform.position -= offset;
		categoryWheel.transform.position -= offset;
		characterSelection.transform.position -= offset;
		walletObject.transform.position -= offset;
		transform.position -= offset;
		cameraButton.GetComponent<ImageModule>().imagePivot.transform.position -= new Vector3(0, 16, 0);
		if (Foreground != null) {
			Foreground.transform.position -= offset;
		}
	}
	
	string writeObjectToSave() {
		return string.Empty;
	}
}
