using UnityEngine;

public class CustomCursor : MonoBehaviour {

	public GameObject cursor;
	private int X;
	private int Y;

	// Use this for initialization
	void Start () {
		Screen.showCursor = false;
	}
	
	// Update is called once per frame
	void Update () {
		cursor.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y,(Camera.main.transform.position.z + 0.3f));
	}
}
