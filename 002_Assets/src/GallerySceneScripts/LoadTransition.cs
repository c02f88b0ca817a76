using UnityEngine;

public class LoadTransition : MonoBehaviour {
	
	bool oneFrame;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Skips the first Update so one frame renders before loading.
		if(oneFrame){
			Application.LoadLevel(container.levelTransition);
		}
		oneFrame = true;
	}
}
