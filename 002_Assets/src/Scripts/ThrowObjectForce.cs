/*
 * A thrown object that plays a clip on spawn, can grow for a short time, and stops moving on its
 * first hit with anything other than qualedex. A hit from above onto qualedex makes the two ignore
 * each other. The next stop then turns it into a trigger, and collision comes back when qualedex
 * leaves it.
 */
using UnityEngine;

public class ThrowObjectForce : MonoBehaviour {

	public bool trigger;
	private float scaleTime = 0.5f;
	public float scaleScale = 1;
	private float scaleRunner;
	private bool turnedOff;
	bool headShot;
	
	void Start() {
		GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayRandomClip(0,2);
	}

	void Update () {
		// Scale grows scaleScale per second until scaleRunner reaches 0.5 s, e.g. scaleScale 1
		// adds 0.5 to x and y.
		if(trigger){
			Vector3 tempScale = transform.localScale;
			tempScale.x += Time.deltaTime*scaleScale;
			tempScale.y += Time.deltaTime*scaleScale;
			transform.localScale = tempScale;
			scaleRunner+=Time.deltaTime;
			if(scaleRunner >= scaleTime){
				trigger = false;
			}
		}
	}
	
	void OnCollisionEnter(Collision col){
		//check for headshot
		if(!turnedOff && col.gameObject.tag == "qualedex"){
			//collisionCheck is slope ledge platform collisions
			bool collisionCheck = true;
			foreach(ContactPoint contact in col.contacts){
				if(Vector3.Angle(contact.normal,Vector3.up)>25){
					collisionCheck = false;
				}
			}
			
			if(collisionCheck){
				Physics.IgnoreCollision(collider, GameObject.FindWithTag("qualedex").collider);
				headShot = true;
			}
		}
		
		//end headshot check
		
		if(!turnedOff && col.gameObject.tag != "qualedex"){
		
			// Becoming a trigger lets OnTriggerExit restore the collision with qualedex once it
			// walks out.
			if(headShot){
				collider.isTrigger = true;
				headShot = false;
			}
			
			if(collider.enabled && GameObject.FindWithTag("qualedex").collider.enabled){
					Physics.IgnoreCollision(collider, GameObject.FindWithTag("qualedex").collider, false);
			}
			
			// Made kinematic and marked turned off, so later collisions do nothing.
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
			turnedOff = true;
			GameObject.Find("AudioManager").GetComponent<AudioManager>().PlayRandomClip(3,5);
		}
	}
	
	void OnTriggerExit(Collider col){
		if(col.gameObject.tag == "qualedex" && turnedOff){
			Physics.IgnoreCollision(collider, GameObject.FindWithTag("qualedex").collider, false);
			collider.isTrigger = false;
		}
	}
}
