/*
 * Drives a tutorial helper hand that follows the Qualedex object along x and plays the help
 * animations. Start records Qualedex's local start position, lines the helper up with it and
 * blocks tutorial input. ResetHelpSystem later stops any running help and moves Qualedex back to
 * that start x.
 */
using UnityEngine;

public class ImprovedHelpingHandController : MonoBehaviour {

	public GameObject Qualedex;
	public Animation MainAnimationComponent;
	public Animation HandAnimationComponent;

	float stateChangeTimer = 0.0f;
	bool stateChangeAllowed = false;
	public enum state {JUMP, WALKLEFT, WALKRIGHT, ENTRANCE, DONE, ALL}
	public state currentState = state.WALKRIGHT;

	public GameObject HandMoverObject;

	string MoveRightAnim = "MoveHelpRight";
	string MoveLeftAnim = "MoveHelpLeft";
	string JumpAnim = "CombinedHelp";
	string HelpStop = "HelpStop";

	public float StateChangeDelay = 0.5f;

	/// <summary>
	/// Kept so ResetHelpSystem can return Qualedex to its starting x.
	/// </summary>
	Vector3 QualedexStartPos;

	// Use this for initialization
	void Start () {
		QualedexStartPos = Qualedex.transform.localPosition;
		transform.position = new Vector3(Qualedex.transform.position.x,Qualedex.transform.position.y,transform.position.z);

		//block the player's application of the inputs.
		GameObject.Find("QualedexHelp").GetComponent<TutorialInputSender>().BlockInput(true);
		transform.GetComponentInChildren<HelperAnimationEvents>().SendData = true;
	}
	
	// Update is called once per frame
	void Update () {
		//move with qualedex => always behind him on the z-axis.
		transform.position = new Vector3(Qualedex.transform.position.x, transform.position.y, transform.position.z);
	}

	public void PlayWalkHelp()
	{
		MainAnimationComponent.Play(MoveRightAnim);
		// The left walk is queued to run after the right walk ends.
		MainAnimationComponent.PlayQueued(MoveLeftAnim);
	}
	
	public void PlayJumpHelp()
	{
		MainAnimationComponent.Play(JumpAnim);
	}

	public void PlayAllMoveHelp()
	{
		MainAnimationComponent.Play(JumpAnim);
	}
	
	/// <summary>
	/// Works as a delay only when called once per frame. stateChangeAllowed is set just before the
	/// check, so each call either adds Time.deltaTime or switches to nextState once the sum reaches
	/// StateChangeDelay, then resets the timer. With 0.5 s at 60 fps, that takes about 31 calls.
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
				stateChangeAllowed = false;
				stateChangeTimer = 0.0f;
			}
			else
			{
				stateChangeTimer += Time.deltaTime;
			}
		} 
	}

	void enableHand(bool state)
	{
		foreach(MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
		{
			m.enabled = state;
		}
	}

	public void ResetHelpSystem()
	{
		//if its playing, play, reset.
		if(MainAnimationComponent.isPlaying)
		{
			MainAnimationComponent.Stop();
			MainAnimationComponent.Play(HelpStop);
			// HelpStop is played after the stop and blended to full weight over 0.5 s.
			MainAnimationComponent.Blend (HelpStop, 1, 0.5f);
			transform.GetComponentInChildren<HelperAnimationEvents>().PlayReleaseHold();
		}
		else
		{
			//if its not playing, dont do that
		}

		// Only x is restored; Qualedex keeps its current y and z.
		Vector3 pos = Qualedex.transform.localPosition;
		pos.x = QualedexStartPos.x;
		Qualedex.transform.localPosition = pos;
	}
}
