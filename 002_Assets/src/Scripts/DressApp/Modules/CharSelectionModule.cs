/*
 * Handles taps on "charButton" objects: switching happens only for a different character whose
 * button isn't locked (state 0). The old button drops to state 1, the new one becomes 2, and the
 * controller is told through "setCharacter". initButtons selects character 0 and sets the others
 * from their unlock flags.
 */
using UnityEngine;

public class CharSelectionModule : MonoBehaviour {
	public GameObject[] charSelectionButtons;
	
	public int currentCharIndex;
	
	private GameObject controller;
	
	public AudioClip selectCharAudio;
	
	// Update is called once per frame
	void Update () {
		if(StoreGameController.mouseDownObject != null && StoreGameController.mouseDownObject.tag == "charButton"){
			int index = StoreGameController.mouseDownObject.GetComponent<CharSelectionButton>().charIndex;
			
			if(index != currentCharIndex){
				if(charSelectionButtons[index].GetComponent<CharSelectionButton>().currentState != 0){
					charSelectionButtons[currentCharIndex].SendMessage("setButtonState", 1);
					
					charSelectionButtons[index].SendMessage("setButtonState", 2);
					
					currentCharIndex = index;
					
					controller.SendMessage("setCharacter", currentCharIndex);
					
					audio.PlayOneShot(selectCharAudio);
				}
			}
		}
	}
	
	void setController(GameObject ctrl){
		controller = ctrl;
	}
	
	void initButtons(bool[] characterUnlocks){
		currentCharIndex = 0;
		charSelectionButtons[0].SendMessage("setButtonState", 2);
		// Starts at 1 because character 0 was already set to selected above.
		for(int i = 1; i < characterUnlocks.Length; i++){
			charSelectionButtons[i].SendMessage("setButtonState", (characterUnlocks[i]==true ? 1 : 0));
		}
	}
}
