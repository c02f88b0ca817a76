using UnityEngine;

public class HelpCameraMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

				if (Input.GetMouseButton (0)) {
						if (Input.mousePosition.x > 60f) {
								Vector3 temp = transform.position;
								temp.x += (Input.mousePosition.x - Screen.width / 2) / 1000.0f;
								temp.y += (Input.mousePosition.y - Screen.height / 2) / 1000.0f;
								transform.position = temp;
						}
				}
	}
}
