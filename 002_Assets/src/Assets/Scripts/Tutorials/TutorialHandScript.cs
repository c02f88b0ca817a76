/*
 * Runs a step-by-step movement tutorial whose hand follows the player object: walk right, walk
 * left, jump, then the entrance. Each step first plays a help animation while player input is
 * blocked and helper packets stream. It then shows that step's coin and waits until the coin is
 * collected or gone. After StateChangeDelay it moves to the next step. CoinReciever must run
 * before any coin phase, because those phases use the coins it stores.
 */
using UnityEngine;

public class TutorialHandScript : MonoBehaviour {
	
	public GameObject Qualedex;
	public Animation MainAnimationComponent;
	public Animation HandAnimationComponent;
	
	private bool animationStarted;
	
	public enum state {JUMP, WALKLEFT, WALKRIGHT, ENTRANCE, DONE};
	/// <summary>
	/// Steps advance WALKRIGHT, WALKLEFT, JUMP, ENTRANCE, always through stateCompleteAction.
	/// </summary>
	public state currentState = state.WALKRIGHT;
	
	string MoveRightAnim = "MoveHelpRight";
	string MoveLeftAnim = "MoveHelpLeft";
	string JumpAnim = "JumpHelp";
	
	/// <summary>
	/// True while the current step's help animation still has to be shown. endHelpSequence clears
	/// it, and a step change sets it again.
	/// </summary>
	bool helpingHand = true;
	
	/// <summary>
	/// Set once the step's coin is collected; stateChangeTimer then counts seconds toward
	/// StateChangeDelay.
	/// </summary>
	bool stateComplete = false;
	float stateChangeTimer;
	bool stateChangeAllowed;
	public float StateChangeDelay = 0.5f;
	
	/// <summary>
	/// Stays at x 0 until EntranceColliderTrigger sets it; this class and EntranceTutorialCollider
	/// both read x 0 as not yet known.
	/// </summary>
	public Vector3 EntranceIconPosition;
	public GameObject HandMoverObject;
	bool entranceHandMoved;
	
	/// <summary>
	/// Index 0 is the right-walk coin, 1 the left-walk coin and 2 the jump coin, so the array needs
	/// at least three entries.
	/// </summary>
	public bool[] CoinCollection;
	
	GameObject LeftCoin;
	GameObject RightCoin;
	GameObject JumpCoin;
	/// <summary>
	/// Where each coin reappears when its step starts; CoinReciever records these before lifting
	/// the coins out of view.
	/// </summary>
	Vector3 leftCoinPosition;
	Vector3 rightCoinPosition;
	Vector3 jumpCoinPosition;
	
	public Transform leftCoinPositionT;
	public Transform rightCoinPositionT;
	public Transform jumpCoinPositionT;
	public GameObject CoinSpawnParticles;
	
	bool stateCoinSpawned;
	
	Vector3 HelpArrowScale;
	Vector3 QualedexStartPos;
	
	public GameObject PauseIcon;
	public GameObject DisablePauseSelectPrefab;
	GameObject DisablePauseSelect;
	
	public GameObject emptyCoin;
	
	// Use this for initialization
	void Start () {
		// Kept so that the Enable Help button can put the player back at the start.
		QualedexStartPos = Qualedex.transform.position;
		
		transform.position = new Vector3(Qualedex.transform.position.x, Qualedex.transform.position.y, transform.position.z);
	}
	
	void LateUpdate()
	{
	}
	// Update is called once per frame
	void Update () {
		
		// The diploma screen also sets menuOpen. A speed of 0 freezes each child animation where
		// it is instead of stopping it, so the animations resume once the flag clears.
		if(container.menuOpen)
		{
			foreach(Animation a in GetComponentsInChildren<Animation>())
			{
				foreach(AnimationState s in a)
				{
					s.speed = 0;
				}
			}
		}
		else
		{
			foreach(Animation a in GetComponentsInChildren<Animation>())
			{
				foreach(AnimationState s in a)
				{
					s.speed = 1;
				}
			}
		}
		
		// The hand follows the player in x and y and keeps its own depth.
		transform.position = new Vector3(Qualedex.transform.position.x, Qualedex.transform.position.y, transform.position.z);
		
		switch (currentState)
		{
			case state.WALKRIGHT :
			
			if(helpingHand)
			{
				// Starts the help animation once nothing is playing. When that animation has
				// finished, control passes to the coin phase.
				if(!MainAnimationComponent.isPlaying && !animationStarted)
				{		
					startHelpSequence(MoveRightAnim);
				}
				else if(animationStarted && !MainAnimationComponent.IsPlaying(MoveRightAnim))
				{
					endHelpSequence();
				}
			}
			else
			{				
				// Brings the coin back down from its hidden spot with particles and an x scale of
				// 0.6, once per step.
				if(!stateCoinSpawned)
				{
					RightCoin.transform.position = rightCoinPosition;
					Instantiate(CoinSpawnParticles, RightCoin.transform.position, Quaternion.identity);
					RightCoin.transform.localScale = new Vector3(0.6f, RightCoin.transform.localScale.y, RightCoin.transform.localScale.z);
					stateCoinSpawned = true;
				}
				
				// The step is marked complete on one frame. From the next frame on,
				// stateCompleteAction runs every frame until the delay has passed.
				if(stateComplete)
				{
					stateCompleteAction(state.WALKLEFT, true);
				}
				else if(CoinCollection[0] || RightCoin == null)
				{
					stateComplete = true;
				}
			}
			
			break;
			
			
			case state.WALKLEFT :
			
			if(helpingHand)
			{
				if(!MainAnimationComponent.isPlaying && !animationStarted)
				{		
					startHelpSequence(MoveLeftAnim);		
				}
				else if(animationStarted && !MainAnimationComponent.IsPlaying(MoveLeftAnim))
				{
					endHelpSequence();
				}
			}
			else
			{				
				if(!stateCoinSpawned)
				{
					LeftCoin.transform.position = leftCoinPosition;
					Instantiate(CoinSpawnParticles, LeftCoin.transform.position, Quaternion.identity);
					LeftCoin.transform.localScale = new Vector3(0.6f, LeftCoin.transform.localScale.y, LeftCoin.transform.localScale.z);
					stateCoinSpawned = true;
				}
				
				if(stateComplete)
				{
					stateCompleteAction(state.JUMP, true);
				}
				else if(CoinCollection[1] || LeftCoin == null)
				{
					stateComplete = true;
				}
			}
			break;
			
			
			case state.JUMP :
			
			if(helpingHand)
			{
				
				if(!MainAnimationComponent.isPlaying && !animationStarted)
				{			
					startHelpSequence(JumpAnim);
				}
				else if(animationStarted && !MainAnimationComponent.IsPlaying(JumpAnim))
				{
					endHelpSequence();
				}
			}
			else
			{				
				if(!stateCoinSpawned)
				{
					JumpCoin.transform.position = jumpCoinPosition;
					Instantiate(CoinSpawnParticles, JumpCoin.transform.position, Quaternion.identity);
					JumpCoin.transform.localScale = new Vector3(0.6f, JumpCoin.transform.localScale.y, JumpCoin.transform.localScale.z);
					stateCoinSpawned = true;
				}
				
				if(stateComplete)
				{
					// Passes false, so input is not blocked or reset here; EntranceColliderTrigger
					// does that later.
					stateCompleteAction(state.ENTRANCE, false);
				}
				else if(CoinCollection[2] || JumpCoin == null)
				{
					stateComplete = true;
				}
			}
			break;
			
			case state.ENTRANCE:
			
			if(helpingHand)
			{
				// Moves the hand toward the icon at 2.3 units per second, so 1.15 units takes half
				// a second. Within 0.3 units it starts the click circle and stops moving after
				// that frame's step.
				if(EntranceIconPosition.x != 0 && !HandAnimationComponent.IsPlaying("TutorialClickCircle") && !entranceHandMoved)
				{
					var handpos = EntranceIconPosition;
					handpos.z = HandMoverObject.transform.position.z;
					var handdir = (handpos) - HandMoverObject.transform.position;
					
					if((handdir).magnitude < 0.3f)
					{
						HandAnimationComponent.Play("TutorialClickCircle");
						entranceHandMoved = true;
					}
					
					handdir = handdir.normalized * Time.deltaTime * 2.3f;
					
					HandMoverObject.transform.position += handdir;
				}
				else if(entranceHandMoved)
				{
					// Swaps between the click circle and the idle clip once a clip's time passes
					// just under three lengths; for a 1-second clip that is after 2.9 seconds.
					if(HandAnimationComponent["TutorialClickCircle"].time > HandAnimationComponent["TutorialClickCircle"].length * 3 - 0.1f)
					{
						HandAnimationComponent.CrossFade("HandIdle", 0.1f);
					}
					
					if(HandAnimationComponent["HandIdle"].time > HandAnimationComponent["HandIdle"].length * 3 - 0.1f)
					{
						HandAnimationComponent.CrossFade("TutorialClickCircle", 0.1f);
					}
				}
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Blocks input on QualedexHelp, turns on the helper's packet stream, and then plays the clip.
	/// animationStarted keeps the clip from being restarted on later frames.
	/// </summary>
	void startHelpSequence(string animation)
	{
		GameObject.Find("QualedexHelp").GetComponent<TutorialInputSender>().BlockInput(true);
		transform.GetComponentInChildren<HelperAnimationEvents>().SendData = true;
		
		MainAnimationComponent.Play(animation);
		animationStarted = true;
	}
	
	/// <summary>
	/// Moves the step to its coin phase and unblocks input on the object named Qualedex.
	/// </summary>
	void endHelpSequence()
	{
		helpingHand = false;
		animationStarted = false;
		GameObject.Find("Qualedex").GetComponent<TutorialInputSender>().BlockInput(false);
		transform.GetComponentInChildren<HelperAnimationEvents>().SendData = false;
	}
	
	/// <summary>
	/// Runs every frame of the wait. With a StateChangeDelay of 0.5 at 60 fps the timer grows by
	/// about 0.0167 per call, so the switch comes on roughly the 31st call. When block is true,
	/// input is blocked and the helper data is reset on each of those calls. The switch clears the
	/// step flags so the next step starts with its help animation.
	/// </summary>
	void stateCompleteAction(state nextState, bool block)
	{
		if(block)
		{
			GameObject.Find("Qualedex").GetComponent<TutorialInputSender>().BlockInput(true);
			transform.GetComponentInChildren<HelperAnimationEvents>().ResetData();
		}
		
		stateChangeAllowed = true;
		
		if(stateChangeAllowed)
		{
			if(stateChangeTimer >= StateChangeDelay)
			{
				currentState = nextState;
				helpingHand = true;
				stateChangeAllowed = false;
				stateChangeTimer = 0;
				stateComplete = false;
				stateCoinSpawned = false;
			}
			else 
			{
				stateChangeTimer += Time.deltaTime;
			}
		}
	}
	
	void enableHand(bool state)
	{
		foreach(MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>())
		{
			mesh.enabled = state;
		}
	}
	
	/// <summary>
	/// num maps 0 to slot 0, 2 to slot 1 and 1 to slot 2, following CoinReciever's array order.
	/// Whatever num is, the current step's slot is also marked, so any coin collected during a walk
	/// or jump step completes that step.
	/// </summary>
	public void CoinCollected(int num)
	{
		if(num == 0)
			CoinCollection[0] = true;
		if(num == 2)
			CoinCollection[1] = true;
		if(num == 1)
			CoinCollection[2] = true;
		
		if(currentState == state.WALKRIGHT)
			CoinCollection[0] = true;
		if(currentState == state.WALKLEFT)
			CoinCollection[1] = true;
		if(currentState == state.JUMP)
			CoinCollection[2] = true;
	}
	
	/// <summary>
	/// Expects at least three entries: 0 for the right coin, 1 for the jump coin and 2 for the left
	/// coin. Each coin is lifted 10 units up until its step shows it. A null entry is replaced by
	/// an emptyCoin placed from the matching fallback transform.
	/// </summary>
	public void CoinReciever(GameObject[] coins)
	{
		LeftCoin = coins[2];
		RightCoin = coins[0];
		JumpCoin = coins[1];
		
		if(LeftCoin != null)
		{
			leftCoinPosition = LeftCoin.transform.position;		
			LeftCoin.transform.position = leftCoinPosition + new Vector3(0, 10, 0);
		}
		else
		{
			LeftCoin = Instantiate(emptyCoin, Vector3.zero, Quaternion.identity) as GameObject;
			leftCoinPosition = leftCoinPositionT.position;		
			LeftCoin.transform.position = leftCoinPosition + new Vector3(0, 10, 0);
		}

		if(RightCoin != null)
		{
			rightCoinPosition = RightCoin.transform.position;		
			RightCoin.transform.position = rightCoinPosition + new Vector3(0, 10, 0);
		}
		else
		{	RightCoin = Instantiate(emptyCoin, Vector3.zero, Quaternion.identity) as GameObject;
			rightCoinPosition = rightCoinPositionT.position;		
			RightCoin.transform.position = rightCoinPosition + new Vector3(0, 10, 0);
		}
		
		if(JumpCoin != null)
		{
			jumpCoinPosition = JumpCoin.transform.position;		
			JumpCoin.transform.position = jumpCoinPosition + new Vector3(0, 10, 0);
		}
		else
		{
			JumpCoin = Instantiate(emptyCoin, Vector3.zero, Quaternion.identity) as GameObject;
			jumpCoinPosition = jumpCoinPositionT.position;		
			JumpCoin.transform.position = jumpCoinPosition + new Vector3(0, 10, 0);
		}
	}
	
	/// <summary>
	/// Acts only in the entrance step. It aims the hand at a point offset (0.3, -0.1) from the
	/// enter object, then blocks input and resets the helper data so the hand can demonstrate the
	/// click.
	/// </summary>
	public void EntranceColliderTrigger()
	{
		if(currentState == state.ENTRANCE)
		{			
			EntranceIconPosition = GameObject.Find("EnterObject(Clone)").transform.position + new Vector3(0.3f, -0.1f, 0);
			
			GameObject.Find("Qualedex").GetComponent<TutorialInputSender>().BlockInput(true);
			transform.GetComponentInChildren<HelperAnimationEvents>().ResetData();
		}
	}
	
	void OnGUI()
	{
		// The button appears only in DONE and only while all three coins exist. It restarts at
		// WALKRIGHT, shows the hand meshes again and moves the player back to its start.
		if(currentState == state.DONE && RightCoin != null && LeftCoin != null && JumpCoin != null)
		{
			if(GUI.Button(new Rect(100, 100, 100, 100),"Enable Help"))
			{
				currentState = state.WALKRIGHT;
				enableHand(true);
				Qualedex.transform.position = QualedexStartPos;
			}
		}
	}
}
