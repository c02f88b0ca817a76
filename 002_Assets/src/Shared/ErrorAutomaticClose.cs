using UnityEngine;

public class ErrorAutomaticClose : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
				if (Input.GetMouseButtonDown (0)) {
			 Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);	
			 RaycastHit objectHit;					
			 if (Physics.Raycast (camRay, out objectHit)) {
				if(objectHit.collider.gameObject == gameObject)
					{
							Destroy(transform.parent.gameObject);
					}
					}
				}
	}
}
