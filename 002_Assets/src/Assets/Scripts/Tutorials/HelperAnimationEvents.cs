/*
 * Drives the tutorial helper hand: it plays the hand's click and hold animations and the narration
 * clips, and it turns the hand's simulated mouse state into input packets. The mouse fields are
 * set from outside, for example by the hand's animation events. Each sendData call packs those
 * fields with the click circle's screen position and passes the packet to the QualedexHelp input
 * sender. Packets go out every frame while SendData is on, and once more on the frame after
 * ResetData.
 */
using UnityEngine;

public class HelperAnimationEvents : MonoBehaviour {
	
	public Animation HandAnimationComponent;
	public int MouseButton;
	public int MouseButtonDown;
	public int MouseButtonUp;
	public float MousePositionX;
	public float MousePositionY;
	public bool SendData;
	public GameObject ClickCircle;
	
	private bool reset;
	private bool firstDown;
	
	//sounds
	public AudioClip Intro;
	public AudioClip Walking;
	public AudioClip Jumping;
	public AudioClip JumpingArrow;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetKeyDown("p"))
		{
			PlayClickAndHold();
		}
		
		if(Input.GetKeyDown("l"))
		{
			PlayReleaseHold();	
		}
		
		if(Input.GetKeyDown("k"))
		{
			PlayClick();
		}
	
		if(reset)
		{
			sendData();
			reset = false;
		}
		else if(SendData)
		{
			sendData();
		}
	}
	
	public void PlayClickAndHold()
	{		
		// Half speed stretches the hold and release clips to twice their length.
		HandAnimationComponent["TutorialClickAndHold"].speed = 0.5f;
		HandAnimationComponent.Play("TutorialClickAndHold");
	}
	
	public void PlayReleaseHold()
	{
		HandAnimationComponent["ReleaseHold"].speed = 0.5f;
		HandAnimationComponent.Play("ReleaseHold");
	}
	
	public void PlayClick()
	{
		HandAnimationComponent.Play("TutorialClickCircle");
	}
	
	/// <summary>
	/// A held button that arrives without a preceding down is sent first as a press. With
	/// MouseButton 1 and firstDown false the packet is (0,1,0,x,y); the fields then become button 1
	/// and down 0, so the next packet is (1,0,0,x,y). An up clears firstDown, so the next hold
	/// starts with a press again, and MouseButtonUp lasts for only one packet.
	/// </summary>
	void sendData()
	{

		float[] data = new float[5];
	
		if(MouseButtonDown == 1)
		{
			firstDown = true;
		}
		
		if(!firstDown && MouseButton == 1)
		{
			MouseButton = 0;
			MouseButtonDown = 1;
			firstDown = true;
		}
		
		data[0] = MouseButton;
		data[1] = MouseButtonDown;
		data[2] = MouseButtonUp;
		data[3] = GameObject.Find("HelpCamera").camera.WorldToScreenPoint(ClickCircle.transform.position).x;
		data[4] = GameObject.Find("HelpCamera").camera.WorldToScreenPoint(ClickCircle.transform.position).y;
		
		GameObject.Find("QualedexHelp").GetComponent<TutorialInputSender>().SendData(data);
		
		if(firstDown && MouseButtonDown == 1)
		{
			MouseButtonDown = 0;
			MouseButton = 1;
		}
		
		if(MouseButtonUp == 1)
		{
			firstDown = false;
		}
		
		MouseButtonUp = 0;
	}
	
	/// <summary>
	/// Sends a release packet now and sets reset so that Update sends one more on the next frame,
	/// even when SendData is off.
	/// </summary>
	public void ResetData()
	{
		MouseButton = 0;
		MouseButtonDown = 0;
		MouseButtonUp = 1;
		reset = true;
		sendData();
	}
	
	public void IntroAudio()
	{
		audio.clip = Intro;
		audio.Play();
	}
	
	public void WalkingAudio()
	{
		audio.clip = Walking;
		audio.Play();
	}
	
	public void JumpingAudio()
	{
		audio.clip = Jumping;
		audio.Play();
	}
	
	public void JumpingArrowAudio()
	{
		audio.clip = JumpingArrow;
		audio.Play();
	}
}
