/*
 * Scrolls a picture strip sideways with the mouse and lets it coast after release. Update runs a
 * string state machine: waiting turns to dragging when StoreGameController reports a mouse-down on
 * an object tagged "box". Dragging moves the pivot by the mouse delta, clamped to [minPivotX, 0],
 * and averages recent speeds. Releasing switches to sliding, which decays that speed, bounces off
 * either end and returns to waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageModule : MonoBehaviour {
	public GameObject imagePivot;
	
	public float minPivotX;
	
	private List<float> movAvg;
	private float avgSpeed;
	
	public float decelleration;
	
	private string state;
	
	public GameObject[] scenePictures;
	
	// Use this for initialization
	void Awake () {
		imagePivot = GameObject.Find("PicturePivot");
		
		state = "waiting";
		movAvg = new List<float>();
	}
	
	
	public float testTimer;
	// Update is called once per frame
	void Update () {
		switch(state){
			case "waiting":
				if(StoreGameController.mouseDownObject != null){
					if(StoreGameController.mouseDownObject.tag == "box"){
						state = "dragging";
					}
				}
				break;
			case "sliding":
				onSlide();
				break;
			case "dragging":
				onDrag();
				break;
			default:
				state = "waiting";
				break;
		}
	}
	
	void onDrag(){
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			// Points the deceleration against the release speed so sliding slows down; only its
			// sign changes, not its magnitude.
			decelleration = -(Mathf.Sign(avgSpeed)*Mathf.Abs(decelleration));
			movAvg.Clear();
			
			avgSpeed = Mathf.Clamp(avgSpeed, -10, 10);
			
			testTimer = 0f;
			state = "sliding";
		}else{
			imagePivot.transform.position += new Vector3(StoreGameController.deltaMousePosition.x, 0, 0);
			imagePivot.transform.position = new Vector3(Mathf.Clamp(imagePivot.transform.position.x, minPivotX, 0), imagePivot.transform.position.y, imagePivot.transform.position.z);
			
			if(movAvg.Count > 4){
				movAvg.RemoveAt(0);
			}
			// A frame pinned at either limit counts as zero speed, so pushing against an end adds
			// no fling.
			if(imagePivot.transform.position.x > minPivotX && imagePivot.transform.position.x < 0){
				movAvg.Add(StoreGameController.deltaMousePosition.x/Time.deltaTime);
			}else{
				movAvg.Add(0);
			}
			avgSpeed=0;
			
			foreach(float f in movAvg){
				avgSpeed += f;
			}
			avgSpeed /= movAvg.Count;
		}
	}
	
	void onSlide(){
		if(StoreGameController.mouseDownObject != null){
			if(StoreGameController.mouseDownObject.tag == "box"){
				state = "dragging";
				return;
			}
		}
		testTimer += Time.deltaTime;
		
		imagePivot.transform.position += new Vector3(avgSpeed*Time.deltaTime, 0, 0);
		
		if(imagePivot.transform.position.x <= minPivotX || imagePivot.transform.position.x >= 0){
			imagePivot.transform.position = new Vector3(Mathf.Clamp(imagePivot.transform.position.x, minPivotX, 0), imagePivot.transform.position.y, imagePivot.transform.position.z);
			// Hitting an end reverses the motion at half speed, and the deceleration flips to keep
			// opposing it.
			avgSpeed = -avgSpeed/2f;
			decelleration = -decelleration;
		}
		
		avgSpeed += decelleration*Time.deltaTime;
		
		// Stops within two frames' worth of deceleration, e.g. 5 at deltaTime 0.02 gives a 0.2
		// threshold, so speed does not overshoot past zero.
		if(Mathf.Abs(avgSpeed) <= Mathf.Abs(decelleration*Time.deltaTime)*2){
			avgSpeed = 0;
			state = "waiting";
		}
	}
	
	public void RecieveAllImages(Texture2D[] images){
		Debug.Log("Recieving images: "+images.Length);
		for(int i=0; i < images.Length; i++){
			scenePictures[i].transform.FindChild("Picture").renderer.material.mainTexture = images[i];
		}
	}
	
	public void RecieveOneImage(Texture2D image, int number){
		scenePictures[number].transform.FindChild("Picture").renderer.material.mainTexture = image;
	}
}
