/*
 * Turns a drag on the "wheel"-tagged object into z rotation of the categories object, snaps it to
 * the nearest 60° step on release, and reports the category to the controller with "setCategory".
 * The flow is waiting → dragging → onrelease → animate → change → waiting. audioTimer adds up the
 * degrees turned, so the tick sound plays about every 10°.
 */
using UnityEngine;

public class CategoryModule : MonoBehaviour {
	public GameObject categories;
	
	private float currentAngle;
	private float targetAngle;
	
	private Vector2 guideVec;
	private Vector2 startVec;
	
	private string state;
	private float timer;
	
	private float speed;
	
	private int currentCategory;
	
	private GameObject controller;
	
	// audio related
	private float audioTimer;
	public AudioClip tickAudio;
	
	// Use this for initialization
	void Start () {
		audio.clip = tickAudio;
	}
	
	// Update is called once per frame
	void Update () {
		switch(state){
		case "waiting":
			if(StoreGameController.mouseDownObject != null && StoreGameController.mouseDownObject.tag == "wheel"){
				state = "dragging";
				audioTimer = 0;
				startVec = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
			}
			break;
		case "dragging":
			onDrag();
			break;
		case "animate":
			onAnimate();
			break;
		case "onrelease":
			onRelease();
			break;
		case "change":
			onChange();
			break;
		default:
			state = "waiting";
			break;
		}
		
		if(audioTimer >= 10){
			audioTimer = 0;
			if(!audio.isPlaying){
				audio.Play();
			}
		}
	}
	
	void setController(GameObject ctrl){
		controller = ctrl;
	}
	
	void onDrag(){	
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			state = "onrelease";
		}else{
			guideVec = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
				
			float angle = Vector2.Angle(startVec, guideVec);
			
			// Vector2.Angle has no sign, so the sign of the 2D cross product sets the turn
			// direction.
			if(startVec.x*guideVec.y - startVec.y*guideVec.x < 0){
				angle = -angle;
			}
			
			audioTimer += Mathf.Abs(angle);
			
			currentAngle += angle;
			
			// Keeps currentAngle within (0, 360].
			if(currentAngle > 360){
				currentAngle -= 360;
			}
			if(currentAngle <= 0){
				currentAngle += 360;
			}
			
			startVec = guideVec;
		}
		categories.transform.rotation = Quaternion.Euler(0, 0, currentAngle);
	}
	
	void onRelease(){
		// Example: 100° leaves a remainder of 40, which snaps up to 120 with speed 60/20 = 3,
		// finishing in 1/3 s. 70° snaps down to 60 with speed 6. Either way the wheel turns at 60°
		// per second.
		if(currentAngle%60 > 30){
			targetAngle = Mathf.Floor(currentAngle/60)*60 + 60;
			speed = 60/(targetAngle - currentAngle);
		}else{
			targetAngle = Mathf.Floor(currentAngle/60)*60;
			speed = 60/(currentAngle - targetAngle);
		}
		timer = 0;
		state = "animate";
	}
	
	void onAnimate(){
		Quaternion lastRotation = categories.transform.rotation;
		if(timer < 1){
			categories.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(currentAngle, targetAngle, timer));
		}else{
			state = "change";
			currentAngle = targetAngle;
		}
		
		audioTimer += Quaternion.Angle(lastRotation, categories.transform.rotation);
		
		timer += Time.deltaTime*speed;
	}
	
	void onChange(){
		if(currentAngle > 360){
			currentAngle -= 360;
		}
		if(currentAngle <= 0){
			currentAngle += 360;
		}
		// Snapped angles 60…360 map to categories 5…0; a target of 0 is wrapped to 360 first,
		// giving category 0.
		currentCategory = 6-(int)(currentAngle/60);
		controller.SendMessage("setCategory", currentCategory);
		state = "waiting";
	}
}
