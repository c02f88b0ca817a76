/*
 * After a trigger is entered, waits WaitTime seconds, asks Home to show help, then destroys
 * itself. It also self-destructs ten seconds after it starts.
 */
using UnityEngine;

public class IntroHelpEnable : MonoBehaviour {

	bool triggered = false;
	public float WaitTime = 2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(triggered)
		{
			if(WaitTime > 0)
			{
				WaitTime -= Time.deltaTime;
			}
			else
			{
				GameObject.Find ("Home").SendMessage("showHelponly", SendMessageOptions.RequireReceiver);
				Destroy (gameObject);
			}
		}

		// This countdown runs even after triggering, so a trigger at 9 seconds with WaitTime 2
		// never reaches Home.
		destroytime -= Time.deltaTime;
		if(destroytime <= 0)
		{
			Destroy(gameObject);
		}
	}

	float destroytime = 10;

	void OnTriggerEnter() {
		triggered = true;
	}
	
	void OnTriggerStay() {
		
	}
	
	void OnTriggerExit() {
		
	}
}
