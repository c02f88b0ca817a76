/*
 * Mouse-driven movement with a drag-to-jump: holding the button walks the character toward the
 * pointer, pressing close under the character starts a crouch, and dragging sets an aim shown by
 * an arrow. Releasing while crouched launches the rigidbody. Update moves STATE from ASCENDING to
 * DESCENDING when height drops, and from LANDING back to IDLE. OnCollisionEnter supplies LANDING.
 * Each state change is mirrored on a MiddleSceneSpriteManager. The previous-frame positions saved
 * at the end of Update feed the fall checks in the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimplePlayerMovement : MonoBehaviour {
	/// <summary>
	/// Once Catch sets this, mouse press and release handling stops, though runningStart still
	/// enters the press branch.
	/// </summary>
	private bool catching=false;
	public float moveSpeed = 0.05f;
	public float runTime;
	public bool runningStart;
	public bool allowJump = true;
	public GameObject ArrowObject;
	public GameObject Qualedex;
	public Material arrowMatGreen;
	public Material arrowMatRed;
	
	public Vector3 jumpForce;
	public float addJumpForce;
	public float maxForce;
	public float minForce;
	
	public float jumpBarScale;
	public float jumpBarPos;
	
	public Vector3 beginDragPos;
	public Vector3 curDragPos;
	
	public bool lookRight;
	public Vector3 curPos = new Vector3(0,0,0);
	public Vector3 prevPos = new Vector3(0,0,0);
	
	public Vector3 curWorldPos = new Vector3(0,0,0);
	public Vector3 prevWorldPos = new Vector3(0,0,0);
	

	public enum CharStates{
		IDLE,
		WALKING,
		CROUCHING,
		ASCENDING,
		DESCENDING,
		LANDING,
		HANGING
	}
	
	
	public CharStates STATE;
	public CharStates StateLastFrame;
	
	/// <summary>
	/// World position of Qualedex when the crouch began; crouchLookDir re-projects it each frame so
	/// the drag is measured from that spot even if the camera moved.
	/// </summary>
	private Vector3 qualedexBeginDragPos;
	/// <summary>
	/// Tracks whether the arrow renderers are on, so showJumpArrow runs only on a change.
	/// </summary>
	private bool showJumpArrowEnabled;
	public List<GameObject> ThrownObjects = new List<GameObject>();
	
	
	
	void Start(){
		
	}
	public Vector3 anchor;
	
	public Vector3 moveVector;
	
	private bool enabledOnce;
	
	/// <summary>
	/// The first enable switches the component straight back off; from the second enable on it
	/// stays active.
	/// </summary>
	void OnEnable(){
		if(!enabledOnce){
			enabled = false;
			enabledOnce = true;
		}
	}
	
	void LateUpdate(){
		
	}
	
	void Update() {
		// While an animation plays and objects exist, allowJump starts false and turns true if any
		// object is right of Qualedex or the throw count on BlackDudeParent is under 3.
		if(GetComponent<Animation>().isPlaying && ThrownObjects.Count > 0){
			GameObject tempObject = null;
			allowJump = false;	
			foreach(GameObject item in ThrownObjects){
				if(item.transform.position.x > Qualedex.transform.position.x){
					allowJump=true;
				}
				else if(GameObject.Find("BlackDudeParent").GetComponent<BlackDudeMovementMiddleScene>().throwTimes < 3)
					allowJump=true;
				
				if(item.transform.position.x < Qualedex.transform.position.x - 5){
					tempObject = item;
				}
			}
		
			// At most one object is destroyed per frame, the last one found more than 5 units left
			// of Qualedex; removal happens after the loop, not during enumeration.
			if(tempObject != null){
				ThrownObjects.Remove(tempObject);
				Destroy(tempObject);
			}
		}
		
		
		curPos = this.transform.localPosition;
		curWorldPos = this.transform.position;
		
		MiddleSceneSpriteManager spriteManager = GetComponentInChildren<MiddleSceneSpriteManager>();
			
		
		// Precedence makes this (!catching && button held) || runningStart.
		if(!catching && Input.GetMouseButton(0) || runningStart){
			//crouch
			if(STATE == CharStates.IDLE && (spriteManager.currentState == MiddleSceneSpriteManager.state.idle) && crouchClickCheck()){
				//only crouch if targetting the character, no need for subroutines.

				if(allowJump) {
					crouchLookDir();
				}
			}
			else{
				//not crouching, check to move?
				if(STATE == CharStates.IDLE || STATE == CharStates.WALKING){
					// Walks right at moveSpeed units per second while the pointer is right of the
					// character on screen; equal x means no move.
					if(Input.mousePosition.x > Camera.main.WorldToScreenPoint(Qualedex.transform.position).x){
						Vector3 tempPos = transform.position;
						tempPos.x += moveSpeed * Time.deltaTime;
						transform.position = tempPos;
						if(spriteManager.currentState == MiddleSceneSpriteManager.state.idle){
							spriteManager.ChangeState(MiddleSceneSpriteManager.state.hunting);
							
						}
					}
					else if(Input.mousePosition.x < Camera.main.WorldToScreenPoint(Qualedex.transform.position).x){
						// Leftward walking happens only while the pointer x is above 0.
						if(Input.mousePosition.x > 0){
							Vector3 tempPos = transform.position;
							tempPos.x -= moveSpeed * Time.deltaTime;
							transform.position = tempPos;
							if(spriteManager.currentState == MiddleSceneSpriteManager.state.idle){
								spriteManager.ChangeState(MiddleSceneSpriteManager.state.hunting);
								
							}
						}
					}
				}
			}
			
			//special case to change look dir at the last second
			if(STATE == CharStates.CROUCHING && allowJump){
				// While crouched the drag point follows the mouse, so the aim keeps updating until
				// release.
				curDragPos = Input.mousePosition;
				crouchLookDir();
			}
			
			
		}
		
		// ASCENDING turns to DESCENDING on the first frame y falls. LANDING lasts one Update
		// before IDLE. DESCENDING waits for OnCollisionEnter.
		switch(STATE){
			case CharStates.ASCENDING:
				if(curPos.y < prevPos.y){
					STATE = CharStates.DESCENDING;
					spriteManager.ChangeState(MiddleSceneSpriteManager.state.DESCENDING);
				}
				break;
			
			case CharStates.DESCENDING:
				break;
			
			case CharStates.LANDING:
				STATE = CharStates.IDLE;
				spriteManager.ChangeState(MiddleSceneSpriteManager.state.idle);
				break;
			
		}
			
		
		
		if(!catching && Input.GetMouseButtonUp(0)){
			if(STATE == CharStates.CROUCHING){
				jumpCalc();
			}
			else
				spriteManager.ChangeState(MiddleSceneSpriteManager.state.idle);
		}
		// Saved last, so next frame's comparisons see a one-frame height change.
		prevPos = curPos;
		prevWorldPos = curWorldPos;
		StateLastFrame = STATE;
	}
	
	/// <summary>
	/// True when the pointer's world point is within 0.7 units of Qualedex and not above it, e.g.
	/// offset (0.3, -0.5) gives about 0.58. The crouch starts only if allowJump. True is returned
	/// either way, so Update does not walk.
	/// </summary>
	private bool crouchClickCheck(){
		Vector2 qualedexPos = new Vector2(Qualedex.transform.position.x, Qualedex.transform.position.y);
		Vector2 mousePos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
		
		if((qualedexPos - mousePos).magnitude < 0.7 && mousePos.y <= qualedexPos.y) {
			
			if(allowJump){
				beginDragPos = Camera.main.WorldToScreenPoint(Qualedex.transform.position);
				qualedexBeginDragPos = Qualedex.transform.position;
				curDragPos = Input.mousePosition;
				
				Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.crouch);
				STATE = CharStates.CROUCHING;
			}
			
			
			return true;
		}
		else return false;
	}
	
	/// <summary>
	/// A fall of more than 0.01 since last frame cancels the crouch. Otherwise the aim is drag
	/// start minus pointer in screen pixels, so pulling down aims up. It is kept only if the
	/// pointer is not above the character and the drag is under 400 px. The length is capped at 150
	/// px and scaled to maxForce, e.g. 75 px gives half maxForce.
	/// </summary>
	private void crouchLookDir(){
		
		
		//subtle this functions thru the animator. possible a jump reset check
		if(curPos.y - prevPos.y < -0.01){
			Debug.Log ("Reset 1"+(curPos.y-prevPos.y) + " < "+(-0.01));
			Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.idle);
			STATE = CharStates.IDLE;
		}
		else{
			beginDragPos = Camera.main.WorldToScreenPoint(qualedexBeginDragPos);
			Vector3 lookDirs = beginDragPos-curDragPos;
			jumpForce = new Vector3(beginDragPos.x-curDragPos.x, beginDragPos.y-curDragPos.y, 0);
			
			if(curDragPos.y <= Camera.main.WorldToScreenPoint(Qualedex.transform.position).y && jumpForce.magnitude < 400){
				
				float tempForce = 0;
				
				tempForce = Mathf.Clamp(jumpForce.magnitude, 0.0f, 150.0f);
				tempForce = tempForce/150.0f * maxForce;
				
				jumpForce = Vector3.Normalize(jumpForce) * tempForce;
				// Looks right when the pointer is left of the drag start or level with it.
				if(lookDirs.x >= 0)
					lookRight = true;
				else
					lookRight = false;
				
				calcJumpArrow();
			}
			else{
				Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.idle);
				STATE = CharStates.IDLE;
				showJumpArrow(false);
			}
		}
	}
	
	/// <summary>
	/// The tilt from up is capped at 50 degrees. It is negated when looking right, which turns the
	/// aim toward +x, and set to 0 otherwise, so left aims point straight up. jumpForce is rebuilt
	/// along that tilt with its length kept.
	/// </summary>
	private void calcJumpArrow(){
		ArrowObject.transform.position = new Vector3(Qualedex.transform.position.x, Qualedex.transform.position.y-0.15f, Qualedex.transform.position.z-0.2f);
		if(jumpForce.magnitude>0){
			float angle = Vector3.Angle(Vector3.up, jumpForce);
			angle = Mathf.Clamp(angle, 0.0f, 50.0f);
			if(lookRight)
				angle = -angle;
			else
				angle = 0;
			ArrowObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
			jumpForce = Quaternion.Euler(0, 0, angle) * Vector3.up * jumpForce.magnitude;
			if(jumpForce.magnitude> minForce){
				float power = 0;
				// Power is 0 at minForce and 1 at maxForce, e.g. min 2, max 10 and length 6 give
				// 0.5.
				power = (jumpForce.magnitude-minForce)/(maxForce-minForce);
				Vector3 temp = ArrowObject.transform.Find("Bar").localScale;
				
				temp.z = jumpBarScale*power;
				ArrowObject.transform.Find("Bar").localScale = temp;
				temp = ArrowObject.transform.Find("Bar").localPosition;
				// At power 0.5 the bar sits half of jumpBarScale below jumpBarPos; at power 1 it
				// sits at jumpBarPos.
				temp.y = jumpBarPos-(jumpBarScale-jumpBarScale*power);
				ArrowObject.transform.Find("Bar").localPosition = temp;
				
				ArrowObject.transform.Find("Bar").GetComponentInChildren<MeshRenderer>().renderer.material.Lerp(arrowMatGreen, arrowMatRed, power);
			}
			
			if(showJumpArrowEnabled == false){
				showJumpArrow(true);
			}
		}
	}
	
	/// <summary>
	/// Launches only if the aim exceeds minForce and the button is released below the arrow on
	/// screen. The body is nudged 0.1 units along the aim. Speed is 8 times length over maxForce,
	/// so full power gives 8.
	/// </summary>
	private void jumpCalc(){
		if(jumpForce.magnitude > minForce){
			if(Input.mousePosition.y < Camera.main.WorldToScreenPoint(ArrowObject.transform.position).y){
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.ASCENDING);
				STATE = CharStates.ASCENDING;
				Vector3 temp = this.transform.localPosition;
				temp += jumpForce.normalized*0.1f;
				this.transform.localPosition = temp;
				rigidbody.velocity = (jumpForce.normalized) * 8*(jumpForce.magnitude/maxForce);
				
			}
			else{
				Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.idle);
				STATE = CharStates.IDLE;
			}
		}
		else{
			Qualedex.GetComponent<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.idle);
			STATE = CharStates.IDLE;
		}
		
		if(showJumpArrowEnabled == true){
			showJumpArrow(false);
		}
		// The bar is emptied so the next aim starts from zero.
		Vector3 tempBar = ArrowObject.transform.Find("Bar").localScale;
		tempBar.z = 0;
		ArrowObject.transform.Find("Bar").localScale = tempBar;
	}
	
	public void Catch(){
		
		catching = true;
		// Plays the tackle clip whose name ends in the sprite manager's number; Update's
		// thrown-object check keys on an animation playing.
		GetComponent<Animation>().Play("qualedexTackleJump"+GetComponentInChildren<MiddleSceneSpriteManager>().catchingAnimationNumber);
		
	}
	
	public void showJumpArrow(bool show){
		if(show){
			foreach(MeshRenderer mr in ArrowObject.GetComponentsInChildren<MeshRenderer>()){
				 mr.enabled = true;	
			}
			showJumpArrowEnabled = true;
		}
		else if(!show){
			foreach(MeshRenderer mr in ArrowObject.GetComponentsInChildren<MeshRenderer>()){
				 mr.enabled = false;	
			}
			showJumpArrowEnabled = false;
		}
	}

	
	public void setTransformPositions(){
	}
	
	//Collision check to sync with spritemanager so we can do a cool jump thing
	void OnCollisionEnter (Collision col){
		// Descending onto a platform always lands. From other states a platform lands only if each
		// contact normal is within 25 degrees of up, so side hits do not count.
		if(STATE == CharStates.DESCENDING && col.collider.tag == "platform"){
			STATE = CharStates.LANDING;
			GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.LANDING);
		}
		else if(col.gameObject.tag == "platform"){
			
			
			//collisionCheck is slope ledge platform collisions
			bool collisionCheck = true;
			foreach(ContactPoint contact in col.contacts){
				if(Vector3.Angle(contact.normal,Vector3.up)>25){
					collisionCheck = false;
				}
			}
			
			if(collisionCheck){
				STATE = CharStates.LANDING;
				GetComponentInChildren<MiddleSceneSpriteManager>().ChangeState(MiddleSceneSpriteManager.state.LANDING);
			}
		}
	}
	
	
}
