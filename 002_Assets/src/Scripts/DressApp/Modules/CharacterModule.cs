using UnityEngine;

public class CharacterModule : MonoBehaviour {
	public GameObject[] items;
	// Use this for initialization
	void Awake () {
		// Six slots, one per clothes category 0 to 5.
		items = new GameObject[6];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setItem(GameObject item, int slot){
		items[slot] = item;
		items[slot].transform.parent = this.transform;
	}
}
