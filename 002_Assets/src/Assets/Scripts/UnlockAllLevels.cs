using UnityEngine;

public class UnlockAllLevels : MonoBehaviour {
	
	bool init;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!init)
		{
			GameObject.Find("MapMaster").SendMessage("IAPSetLevelsOpen",9,SendMessageOptions.DontRequireReceiver);
			init = true;
		}
	}
}
