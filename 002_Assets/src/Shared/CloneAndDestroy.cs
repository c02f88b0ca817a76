/*
 * While an object named XXXJXXX exists, moves this object one unit ahead of the main camera on z
 * and swaps it for a copy that lacks this script.
 */
using UnityEngine;

public class CloneAndDestroy : MonoBehaviour {
	
	private Vector3 localPos;

	// Use this for initialization
	void Start () {
		if(GameObject.Find ("XXXJXXX") != null)
		{
			transform.position = (Camera.main.transform.position + new Vector3 (0, 0, 1));
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(GameObject.Find ("XXXJXXX") != null) 
		{
			transform.position = (Camera.main.transform.position + new Vector3(0, 0, 1));
		}
		
		if(GameObject.Find ("XXXJXXX") != null) 
		{
			GameObject objClone;
			objClone = Instantiate (gameObject, transform.position, Quaternion.identity) as GameObject;
			// Removing the script from the clone stops the copy from cloning itself again on the
			// next frame.
			Destroy(objClone.GetComponent<CloneAndDestroy>());
			Destroy(gameObject);
		}
	}
}
