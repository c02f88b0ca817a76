/*
 * Plays this object's audio once, after a collider enters its trigger and Delay seconds pass. It
 * can also spawn click-circle highlights on a named scene object. On its first Update it destroys
 * itself if the player's progress has already passed the point it covers.
 */
using UnityEngine;

public class AudioTriggerScript : MonoBehaviour {
   
	bool didPlay = false;
	
    public int MinigamesComplete;
	public float Delay;
	bool INIT = false;
	
    public bool Highlight;
	public GameObject ClickCircleFab;
public enum clickObjects
    {
        CoinBar, HelpMapCornerIcon, Home, HelpArrow
    };
	
	public clickObjects OBJTo;
	bool highlighting = false;
	int highlightTimes = 0;
	float highligtTimer = 0;
	 
	
	// Use this for initialization
	void Start () {
	
	}
	
    void init()
    {
        // With MinigamesComplete 3, the object is removed once container.levelReached is above 0;
        // otherwise it is removed once stars[0] at that index is positive.
        if ( ( MinigamesComplete != 3 && GameObject.Find("Master").GetComponent<container>().stars[0][System.Math.Abs(MinigamesComplete)] > 0 ) || ( (MinigamesComplete == 3) && container.levelReached > 0 ))
        {
            Destroy(gameObject);
        }
    }
	// Update is called once per frame
	bool triggered = false;
	float triggerTimer = 0f;
	void Update () {
	   if (!INIT) {
		   init();
		   
			INIT = true;
	   }
		
		if(highlighting) {
			 
			highligtTimer += Time.deltaTime;
			if (highligtTimer >= 1) {
				// After the first circle, three more spawn at one-second intervals; the target is
				// found by the enum value's name.
				Instantiate(ClickCircleFab, GameObject.Find(OBJTo.ToString()).transform.position + new Vector3(0, 0, -1), Quaternion.identity);
				highlightTimes++;
				highligtTimer = 0;
				if (highlightTimes >= 3) {
					highlighting = false;
				}
			}
		}
		if (triggered &&  triggerTimer <= Delay) {
				triggerTimer += Time.deltaTime;
				if (triggerTimer >= Delay) {
					triggerEvent(); 
					 // Pushes the timer above Delay so the outer check fails afterwards and the
					 // event fires only once.
					 ++triggerTimer;
				}
			}
	}
	
	void OnTriggerEnter(Collider col) {
		if (!triggered) {
			triggered = true;
		}
	}
	
	void triggerEvent() {
		if(!didPlay) {
			
		// Plays only when MinigamesComplete is 0 or the star count for the previous minigame is
		// positive; didPlay stops it from repeating.
		if(MinigamesComplete == 0 || GameObject.Find("Master").GetComponent<container>().stars[0][System.Math.Abs(MinigamesComplete-1)] > 0) {
			audio.Play();
			didPlay = true;
			
			if(Highlight) {
				 highlighting = true;
				 var inst = Instantiate(ClickCircleFab, GameObject.Find(OBJTo.ToString()).transform.position + new Vector3(0, 0, -1), Quaternion.identity);
				 (inst as GameObject).transform.parent = GameObject.Find(OBJTo.ToString()).transform.parent; 
			}
		
		}
		}
	}
}
