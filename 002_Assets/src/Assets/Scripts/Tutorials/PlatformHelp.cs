/*
 * Watches the player's jumps and offers a help prompt when recent jumps look weak. Jumped opens a
 * jump record only if none is open. Landed closes it, appends it to the history, computes its
 * stats and runs the quality check. If the averages fall below the public thresholds, a prompt is
 * spawned under the main camera and the history is cleared. Update then waits for a click on the
 * prompt's Accept or Decline child.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformHelp : MonoBehaviour {

	int jumpAttempts;
	float minJumpDistance;
	
	bool inJump;
	jump currentJump;
	
	
	float avarageJumpTotalDistance;
	float avarageJumpHeight;
	float avarageJumpLength;
	
	public float MagnitudeBeforeHelp = 5f;
	public float DistanceBeforeHelp = 0.5f;
	public float StartMoveBeforeHelp = 0.3f;
	public int jumpAttemptsBeforeHelp = 3;
	
	List<jump> jumps = new List<jump>();
	
	public GameObject HelpOfferPrefab;
	GameObject HelpOffer;
	bool offeringHelp;
	
	public AudioClip AcceptSound;
	public AudioClip DeclineSound;
	
	class jump
	{
		public Vector3 JumpPosition;
		public Vector3 Velocity;
		public float Magnitde;
		public Vector3 LandPosition;
		
		public float TotalDisance;
		public float Height;
		public float Length;
		public float StartDistanceFromPrevious;
		
		public jump(Vector3 _JumpPosition, Vector3 _Velocity, Vector3 _LandPosition, float _Magnitde)
		{
			JumpPosition = _JumpPosition;
			Velocity = _Velocity;
			LandPosition = _LandPosition;
			Magnitde = _Magnitde;
		}
		
		public void CalculateJumpStats(List<jump> jumps)
		{
			// Stats are measured from take-off to landing. For example, take-off at (0,0,0) and
			// landing at (3,4,0) give a total of 5, a height of 4 and a length of 3.
			TotalDisance = (JumpPosition - LandPosition).magnitude;
			Height = Mathf.Abs(JumpPosition.y - LandPosition.y);
			Length = Mathf.Abs(JumpPosition.x - LandPosition.x);
			// The first jump since the history was cleared has no predecessor, so it gets
			// Infinity.
			if(jumps.Contains(this) && jumps.IndexOf(this) > 0)
			{
				StartDistanceFromPrevious = (JumpPosition - jumps[jumps.IndexOf(this) - 1].JumpPosition).magnitude;
			}
			else
			{
				StartDistanceFromPrevious = Mathf.Infinity;
			}
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(offeringHelp && Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit))
			{
				// Only clicks on the Accept or Decline child close the prompt. Any other hit
				// leaves it open.
				if(hit.collider.gameObject == HelpOffer.transform.FindChild("Accept").gameObject)
				{
					GameObject.Find("Home").SendMessage("showPlatformHelpOnly");
					Destroy(HelpOffer);
					offeringHelp = false;
					// Accept keeps menuOpen true while Home shows the help. Decline clears it.
					container.menuOpen = true;
					audio.PlayOneShot(AcceptSound, 0.5f);
				}
				else if(hit.collider.gameObject == HelpOffer.transform.FindChild("Decline").gameObject)
				{
					Destroy(HelpOffer);
					offeringHelp = false;
					container.menuOpen = false;
					audio.PlayOneShot(DeclineSound, 0.5f);
				}
			}
		}
	}
	
	public void Jumped(Vector3 jumpVelocity)
	{		
		if(!inJump)
		{
			// The landing position starts at zero and is filled in by Landed.
			currentJump = new jump(transform.position, jumpVelocity, Vector3.zero, jumpVelocity.magnitude);		
			inJump = true;
		}
	}
	
	public void Landed()
	{
		if(inJump)
		{
			currentJump.LandPosition = transform.position;
			jumps.Add(currentJump);
			// Stats are computed after Add so the jump can find its predecessor in the list.
			currentJump.CalculateJumpStats(jumps);
			checkJumpQuality();
			
			inJump = false;
		}
	}
	 
	public void MovedLeft(Vector3 moveVelocity)
	{
		
	}
	
	public void MovedRight(Vector3 moveVelocity)
	{
		
	}
	void checkJumpQuality()
	{		
		// CAP ON SILLY JUMPS
		if(jumps.Count > jumpAttemptsBeforeHelp + 1)
		{
			for(int i = 0; i < jumps.Count - (jumpAttemptsBeforeHelp + 1); i++)
			{
				jumps.RemoveAt(0);
			}

		}
		
		//Average Start Distance
		
		float avStartDistance = 0;
		float avTotalDistance = 0;
		float avMagnitude = 0;
		
		// This starts at 1 because entry 0's start distance may be Infinity. All three sums skip
		// it, which is why they divide by Count - 1.
		for(int i = 1; i < jumps.Count; i++)
		{
			avStartDistance += jumps[i].StartDistanceFromPrevious;
			avTotalDistance += jumps[i].TotalDisance;
			avMagnitude += jumps[i].Magnitde;
		}
		
		avStartDistance /= jumps.Count - 1;
		avTotalDistance /= jumps.Count - 1;
		avMagnitude /= jumps.Count - 1;

		// With the default of 3, help is considered only once at least 4 jumps are stored. The
		// first failing test triggers the offer.
		if(jumps.Count >= jumpAttemptsBeforeHelp + 1)
		{
			if(avMagnitude < MagnitudeBeforeHelp)
			{
				offerHelp();
			}
			else if(avTotalDistance < DistanceBeforeHelp)
			{
				offerHelp();
			}
			else if(avStartDistance < StartMoveBeforeHelp)
			{
				offerHelp();
			}
		}
	}
	
	void resetSystem()
	{
		jumps.Clear();
	}
	
	void offerHelp()
	{
		// A z of -7 puts the prompt at a fixed depth, and parenting it to the camera keeps it in
		// view.
		HelpOffer = Instantiate(HelpOfferPrefab, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -7), Quaternion.identity) as GameObject;
		HelpOffer.transform.parent = Camera.main.transform;
		
		container.menuOpen = true;
		offeringHelp = true;
		resetSystem();
	}
}
