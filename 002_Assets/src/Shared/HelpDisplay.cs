/*
 * Runs the replay and close buttons of a help screen and hands playback to the HelpManager on the
 * object tagged helpPlatform. setActive or setActiveX must run before clicks are handled, since
 * only they set helpManager. Each button has an inactive twin, and renderer and collider are
 * switched together so only one of the pair shows and takes clicks. Replay stays greyed out while
 * the animation plays. HelpManager calls DonePlaying when the animation ends, and that call
 * restores both buttons and notifies Home.
 */
using UnityEngine;

public class HelpDisplay : MonoBehaviour {

	GameObject helpPlatform;
	HelpManager helpManager;

	public GameObject CloseButton;
	public GameObject ReplayButton;

	public GameObject CloseButtonInactive;
	public GameObject ReplayButtonInactive;

	// Use this for initialization
	void Start () {
		ReplayButton.renderer.enabled = false;
		ReplayButton.collider.enabled = false;

		ReplayButtonInactive.renderer.enabled = true;
		ReplayButtonInactive.collider.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit objectHit;					
			// One raycast returns the nearest collider, so only the frontmost object under the
			// pointer is tested against the buttons.
			if(Physics.Raycast(camRay, out objectHit)){
				//ReplayButton
				if(objectHit.collider.gameObject == ReplayButton)
				{
					// Replay restarts playback and greys itself out again until DonePlaying
					// restores it.
					helpManager.Play(this);

					ReplayButton.renderer.enabled = false;
					ReplayButton.collider.enabled = false;

					ReplayButtonInactive.renderer.enabled = true;
					ReplayButtonInactive.collider.enabled = true;
				}
				if(objectHit.collider.gameObject == CloseButton)
				{
					//render camera shouldn't render
					helpManager.Stop();
				}

				// Clicking anything named Home also stops playback, which turns off the help
				// camera and mask before leaving.
				if(objectHit.collider.gameObject.name == "Home")
				{
					helpManager.Stop();
				}
            }
        }
	}

	//on opening new screen...
	public void setActive()
	{
		ReplayButton.renderer.enabled = false;
		ReplayButton.collider.enabled = false;
		
		ReplayButtonInactive.renderer.enabled = true;
		ReplayButtonInactive.collider.enabled = true;

		helpPlatform = GameObject.FindWithTag("helpPlatform");
		helpManager = helpPlatform.GetComponent<HelpManager>();

		helpManager.Play(this);

		// ForceIdle is sent without requiring a receiver, so a Qualedex object lacking that method
		// raises no error.
		GameObject.Find ("Qualedex").SendMessage("ForceIdle", SendMessageOptions.DontRequireReceiver);
	}


	public void setActiveX(int didPlay)
	{
		ReplayButton.renderer.enabled = false;
		ReplayButton.collider.enabled = false;
		
		ReplayButtonInactive.renderer.enabled = true;
		ReplayButtonInactive.collider.enabled = true;
		
		helpPlatform = GameObject.FindWithTag("helpPlatform");
		helpManager = helpPlatform.GetComponent<HelpManager>();

		helpManager.Play(this);

		// On a first visit (didPlay 0 and levelReached 0), Close is greyed out too, so the player
		// must watch until DonePlaying re-enables it.
		if(didPlay == 0 && container.levelReached == 0)
		{
			CloseButton.renderer.enabled = false;
			CloseButton.collider.enabled = false;
			
			CloseButtonInactive.renderer.enabled = true;
			CloseButtonInactive.collider.enabled = true;
		}
		
		GameObject.Find ("Qualedex").SendMessage("ForceIdle", SendMessageOptions.DontRequireReceiver);
	}


	public void DonePlaying()
	{
		// When ReplayButton is null or destroyed, this skips all toggling and the Home
		// notification.
		if(ReplayButton != null)
		{
			ReplayButton.renderer.enabled = true;
			ReplayButton.collider.enabled = true;
			
			ReplayButtonInactive.renderer.enabled = false;
			ReplayButtonInactive.collider.enabled = false;
			
			CloseButton.renderer.enabled = true;
			CloseButton.collider.enabled = true;
			
			CloseButtonInactive.renderer.enabled = false;
			CloseButtonInactive.collider.enabled = false;
		
			GameObject.Find ("Home").SendMessage("finishedPlayingTutorial", SendMessageOptions.DontRequireReceiver);
		}
	}
}
