/*
 * Plays the help animation through a child ImprovedHelpingHandController and shows it through the
 * HelpRecorder camera and a Frame mask, both hidden until Play. Play stores the calling
 * HelpDisplay. Update then polls the main animation and calls that display's DonePlaying once,
 * when the animation stops.
 */
using UnityEngine;

public class HelpManager : MonoBehaviour {

	public GameObject Qualedex;
	public ImprovedHelpingHandController HelpAnimations;

	HelpDisplay _HelpDisplay;
	public Camera HelpRecorder;
	GameObject mask;
	bool isPlaying = false;

	// Use this for initialization
	void Start () {
		mask = transform.FindChild("Frame").gameObject;
		mask.renderer.enabled = false;
		HelpRecorder.camera.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		//if the state is done, stop all.
		if(isPlaying && !HelpAnimations.MainAnimationComponent.isPlaying)
		{
			// Clearing the flag first makes DonePlaying fire only once per Play.
			isPlaying = false;
			_HelpDisplay.DonePlaying();
		}
	}

	/// <summary>
	/// Runs after Update, keeping the recorder camera's x level with Qualedex while y and z stay as
	/// set.
	/// </summary>
	void LateUpdate()
	{
			Vector3 temp = HelpRecorder.transform.position;
			temp.x = Qualedex.transform.position.x;
			HelpRecorder.transform.position = temp;
	}

	public void Play(HelpDisplay input)
	{
		HelpRecorder.camera.enabled = true;
		mask.renderer.enabled = true;
		_HelpDisplay = input;

		// A reset before each play lets Replay restart from the beginning.
		GetComponentInChildren<ImprovedHelpingHandController>().ResetHelpSystem();
		GetComponentInChildren<ImprovedHelpingHandController>().PlayAllMoveHelp();
		isPlaying = true;
	}

	public void Stop()
	{
		HelpRecorder.camera.enabled = false;
		mask.renderer.enabled = false;
		GetComponentInChildren<ImprovedHelpingHandController>().ResetHelpSystem();
	}
}
