/*
 * Frame holding one clothes item, parented just in front of it, and showing the frame visual
 * selected by buttonState.
 */
using UnityEngine;

public class StoreFrame : MonoBehaviour {
	public int buttonState;
	
	public GameObject clothesItem;
	
	public int index;
	
	public GameObject[] frames;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void changeState(int s){
		// Switching from state 0 to state 2 removes the item's price tag, if one exists.
		if(buttonState == 0 && s == 2){
			if(clothesItem.GetComponent<ItemContainer>().priceTag != null){
				Destroy(clothesItem.GetComponent<ItemContainer>().priceTag);
				clothesItem.GetComponent<ItemContainer>().priceTag = null;
			}
		}
		// Only the visual for the current state stays enabled.
		frames[buttonState].renderer.enabled = false;
		
		buttonState = s;
		
		frames[buttonState].renderer.enabled = true;
	}
	
	void setItem(GameObject item){
		clothesItem = item;
		clothesItem.transform.position = transform.position + new Vector3(0f, 0f, -0.05f);
		clothesItem.transform.parent = transform;
	}
	void setIndex(int i){
		index = i;
	}
}
