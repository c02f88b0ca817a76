/*
 * Moves the camera rightward toward a point between the Qualedex and BlackDude objects, and shifts
 * two middleground tiles by a fraction of that motion. Start works out the level from
 * BlackDudeMovementMiddleScene and container. It then chooses which pair of MiddleGrounds entries
 * and which of three Backgrounds to show; levels 3 and 6 also queue a second pair. Update moves
 * the camera and shifts the active pair and any queued pair. It swaps in the queued pair once the
 * camera passes CaveBackgroundChangePos, and leapfrogs the trailing tile ahead. toggleeRenderers
 * and setBg are the shared helpers for showing layers and enabling their scripts.
 */
using UnityEngine;

/// <summary>
/// This class drives the movment of the camera and the background movement.
/// </summary>
public class MiddleSceneCameraMovement : MonoBehaviour 
{
	public GameObject BlackDude;
	public GameObject Qualedex;
	
	public GameObject MiddlegroundOne;
	public GameObject MiddlegroundTwo;
	/// <summary>
	/// Queued pair, assigned only for levels 3 and 6; it moves with the active pair until Update
	/// swaps it in.
	/// </summary>
	private GameObject ChangeBackgroundOne;
	private GameObject ChangeBackgroundTwo;
	/// <summary>
	/// Camera distance moved since the last tile leapfrog.
	/// </summary>
	private float accumulatedDistance;
	
	/// <summary>
	/// Added to the camera's target x, so it shifts where the camera stops relative to the two
	/// characters.
	/// </summary>
	public float offset;
	
	/// <summary>
	/// With 0.9, a camera step of 1 moves the tiles 0.9, so they drift back 0.1 on screen.
	/// </summary>
	public float BackgroundSpeed = 0.9f;
	
	public GameObject CaveEntrance;
	public GameObject CaveExit;
	
	public float CaveBackgroundChangePos;
	public float DesertBackgroundChangePos;
	
	/// <summary>
	/// Needs six entries: indices 0–1, 2–3 and 4–5 are the three tile pairs that Start and setBg
	/// index directly.
	/// </summary>
	public GameObject[] MiddleGrounds;
	
	private GameObject transStartObject;
	public GameObject TheSun;
	/// <summary>
	/// One entry for each setBg number 1, 2 and 3.
	/// </summary>
	public GameObject[] Backgrounds;
	
	public int Level = 1;
	/// <summary>
	/// Starts true so Update never touches the ChangeBackground fields unless Start assigned them;
	/// it is false only while a queued pair waits.
	/// </summary>
	private bool movedOnce = true;
	
	/// <summary>
	/// Camera speed in units per second.
	/// </summary>
	public float speed = 3;

	/*
	 * This script will set the level location of the camera, change the backgrounds at spefic points, and define clamps where the background should not have any movement with respect to the dudes
	 */
	void Start () 
	{
		// The + 1 and - 1 cancel. For example, testVal 0 and levelReached 3 give level 3.
		Level = GameObject.Find ("BlackDudeParent").GetComponent<BlackDudeMovementMiddleScene>().testVal + 1 + container.levelReached - 1;
		
		if( Level <= 0)
		{
			Level = 1;
		}
		
		// Hide every pair first, so that after the branches only the chosen pair is visible.
		foreach(GameObject go in MiddleGrounds)
		{
			toggleeRenderers( go, false );
		}
		
		toggleeRenderers( CaveEntrance, false );
		toggleeRenderers( CaveExit, false );
		
		// Levels 1–2 use pair 0–1; 3 adds pair 2–3 in queue; 4–5 use 2–3; 6 adds 4–5 in queue; 7
		// and above use 4–5.
		if(Level < 3)
		{
			MiddlegroundOne = MiddleGrounds[0];
			MiddlegroundTwo = MiddleGrounds[1];
			setBg(1);
		}
		else if( Level == 3)
		{	
			//disable all things in Background Two and change Bg
			
			MiddlegroundOne = MiddleGrounds[0];
			MiddlegroundTwo = MiddleGrounds[1];
			
			ChangeBackgroundOne = MiddleGrounds[2];
			ChangeBackgroundTwo = MiddleGrounds[3];
			
			toggleeRenderers( CaveEntrance, true );
			
			movedOnce = false;
			setBg(1);
		}
		else if(Level < 6)
		{
			//disable all things in Background One and change Bg
			
			MiddlegroundOne = MiddleGrounds[2];
			MiddlegroundTwo = MiddleGrounds[3];
			TheSun.renderer.enabled = false;
			setBg(2);
		}
		else if( Level == 6)
		{
			toggleeRenderers( CaveExit, true );
			MiddlegroundOne = MiddleGrounds[2];
			MiddlegroundTwo = MiddleGrounds[3];
			ChangeBackgroundOne = MiddleGrounds[4];
			ChangeBackgroundTwo = MiddleGrounds[5];
			TheSun.renderer.enabled = false;
			movedOnce = false;
			setBg(2);
		}
		else
		{
			MiddlegroundOne = MiddleGrounds[4];
			MiddlegroundTwo = MiddleGrounds[5];
			setBg(3);
		}
		
		toggleeRenderers( MiddlegroundOne, true );
		toggleeRenderers( MiddlegroundTwo, true );
	}
	
	void Update () 
	{
		if(Qualedex != null && BlackDude != null) // if part of the multi layer background, then add this class to the object and attach the CameraBackgroundMovements where the movement should occur
		{
			float originalpos = this.transform.position.x;
			// Qualedex at 0, BlackDude at 4 and offset 1 give 0 + 2 + 1 = 3; a gap above 6.85 adds
			// only 3.425.
			float x = Qualedex.transform.position.x + Mathf.Clamp((BlackDude.transform.position.x - Qualedex.transform.position.x), 0, 6.85f)/2 + offset;
			// The camera only advances rightward and never moves back toward a smaller target.
			if(this.transform.position.x < x)// if greater it will stop and we need Left and Right walking animations
			{
				Vector3 pos = this.transform.position;
				
				Vector3 velocity = new Vector3(speed, 0, 0);
				
				Vector3 newPos = velocity * Time.deltaTime;
				
				// Stop exactly at the target instead of overshooting on a large frame step.
				if(pos.x + newPos.x > x)
				{
					newPos.x = x;
					pos.x = newPos.x;
				}
				else
				{
					pos.x = pos.x + newPos.x;
				}
				
				transform.position = pos;
				
				// Actual distance moved this frame, after the clamp.
				float movedX = (this.transform.position.x - originalpos);
				
				Vector3 tmp = MiddlegroundOne.transform.position;
				tmp.x += (movedX * BackgroundSpeed);
				MiddlegroundOne.transform.position = tmp;
				
				Vector3 tmp2 = MiddlegroundTwo.transform.position;
				tmp2.x += (movedX * BackgroundSpeed);
				MiddlegroundTwo.transform.position = tmp2;
								
				if(!movedOnce)
				{
					Vector3 tmp3 = ChangeBackgroundOne.transform.position;
					tmp3.x += (movedX * BackgroundSpeed);
					ChangeBackgroundOne.transform.position = tmp3;
					
					Vector3 tmp4 = ChangeBackgroundTwo.transform.position;
					tmp4.x += (movedX * BackgroundSpeed);
					ChangeBackgroundTwo.transform.position = tmp4;
					
					// Past the switch point, the queued pair replaces the active one and movedOnce
					// ends the swap checks.
					if(this.transform.position.x > CaveBackgroundChangePos && Level == 3)
					{
						Debug.Log("Destroying !");
						toggleeRenderers( MiddlegroundOne, false );
						toggleeRenderers( MiddlegroundTwo, false );
						
						Destroy(MiddlegroundOne);
						Destroy(MiddlegroundTwo);
						
						MiddlegroundOne = ChangeBackgroundOne;
						MiddlegroundTwo = ChangeBackgroundTwo;
						
						toggleeRenderers( MiddlegroundOne, true );
						toggleeRenderers( MiddlegroundTwo, true );
						
						TheSun.renderer.enabled = false;
						setBg(2);
						movedOnce = true;
					}
					
					// Same swap for level 6, but this one shows the sun again and selects
					// background 3.
					if(this.transform.position.x > CaveBackgroundChangePos && Level == 6)
					{
						Debug.Log("Destroying !");
						toggleeRenderers( MiddlegroundOne, false );
						toggleeRenderers( MiddlegroundTwo, false );
						
						Destroy(MiddlegroundOne);
						Destroy(MiddlegroundTwo);
						
						MiddlegroundOne = ChangeBackgroundOne;
						MiddlegroundTwo = ChangeBackgroundTwo;
						
						toggleeRenderers( MiddlegroundOne, true );
						toggleeRenderers( MiddlegroundTwo, true );
						
						TheSun.renderer.enabled = true;
						setBg(3);
						movedOnce = true;
					}
					
				}
				
				accumulatedDistance += movedX;
				
				// Tiles 20 apart give width 40, so after 400 units of camera travel the leftmost
				// tile jumps 40 ahead, to 20 past the other.
				float width = (Mathf.Abs(MiddlegroundOne.transform.position.x - MiddlegroundTwo.transform.position.x)) * 2;
				
				if( accumulatedDistance >= width * 10)
				{
					if( MiddlegroundOne.transform.position.x < MiddlegroundTwo.transform.position.x)
					{
						MiddlegroundOne.transform.position = MiddlegroundOne.transform.position + new Vector3(width, 0, 0);
					}
					else
					{
						MiddlegroundTwo.transform.position = MiddlegroundTwo.transform.position + new Vector3(width, 0, 0);
					}
					
					// Subtract rather than reset, to keep the remainder past the threshold.
					accumulatedDistance -= width * 10;
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles whether or not the renderers are turned on or off
	/// </summary>
	private void toggleeRenderers( GameObject input, bool state)
	{
		if(input.renderer != null)
		{
			input.renderer.enabled = state;
		}
		
		// GetComponentsInChildren also returns the root's own MeshRenderer, and it skips inactive
		// children.
		foreach( MeshRenderer renderer in input.GetComponentsInChildren<MeshRenderer>() )
		{
			renderer.enabled = state;
		}
	}
	
	/// <summary>
	/// Sets all background items that match the input and disables all others.
	/// </summary>
	private void setBg(int number)
	{
		Backgrounds[0].renderer.enabled = false;
		Backgrounds[1].renderer.enabled = false;
		Backgrounds[2].renderer.enabled = false;
		Debug.Log("Setting to " + number);
		
		// Turns off scripts on the root of every tile only; scripts on children are left as they
		// are.
		for(int i = 0; i < MiddleGrounds.Length; i++)
		{
			foreach( MonoBehaviour a in MiddleGrounds[i].GetComponents<MonoBehaviour>() )
			{
				a.enabled = false;
			}
		}
		
		// A number outside 1–3 leaves every background and tile script off.
		switch(number)
		{
			case 1:
					Backgrounds[0].renderer.enabled = true;
					for(int i=0; i < 2; i++ )
					{
						foreach( MonoBehaviour a in MiddleGrounds[i].GetComponents<MonoBehaviour>() )
						{
							a.enabled = true;
						}
					}
					break;
					
			case 2:
					Backgrounds[1].renderer.enabled = true;
					for(int i=2; i < 4; i++ )
					{
						foreach( MonoBehaviour a in MiddleGrounds[i].GetComponents<MonoBehaviour>() )
						{
							a.enabled = true;
						}
					}
					break;
					
			case 3:
					Backgrounds[2].renderer.enabled = true;
					for(int i=4; i < 6; i++ )
					{
						foreach( MonoBehaviour a in MiddleGrounds[i].GetComponents<MonoBehaviour>() )
						{
							a.enabled = true;
						}
					}
					break;
		}
	}
	 
}
