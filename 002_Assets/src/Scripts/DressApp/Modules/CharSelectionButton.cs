using UnityEngine;

public class CharSelectionButton : MonoBehaviour {
	public GameObject[] buttonStates;
	
	public int currentState;
	
	public int charIndex;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Shows only the renderer for state, which must be a valid index into buttonStates.
	/// </summary>
	void setButtonState(int state){
		buttonStates[currentState].renderer.enabled = false;
		
		buttonStates[state].renderer.enabled = true;
		
		currentState = state;
	}
}
