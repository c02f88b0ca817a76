/*
 * Opens and closes an overlay map from a button and keeps a map icon at the position of the object
 * tagged "qualedex". Start sizes DummyMap to the map's aspect and hides the two level-corner
 * markers. It then either makes the map transparent for a fade or hides it and moves it up off
 * screen for a slide. A click on the button opens the map; any later click, on the button, on
 * something else or on nothing, starts closing it. Update runs the chosen animation and darkens
 * the FTBObj overlay toward ftbValue. container.menuOpen is shared: it stays set while the map is
 * open, and QualedexIAPManager ignores clicks while it is.
 */
using UnityEngine;

public class MapButton : MonoBehaviour
	{
	
		
	private bool mapEnabled;
	public GameObject MapObject;
	public GameObject MapButtonObj;
	private bool fadeIn;
	private bool fadeOut;
	private float fadeSpeed = 1f;
	public int MapHeight = 486;
	public int MapWidth = 964;
	public GameObject LevelLowerLeft;
	public GameObject LevelUpperRight;
	private GameObject qualedex;
	public GameObject QualedexMapIcon;
	private float xScale;
	private float yScale;
	public GameObject DummyMap;
	private GameObject ftbObj;
	/// <summary>
	/// Highest alpha the FTBObj overlay reaches while the map is open.
	/// </summary>
	private float ftbValue = 0.7f;
	/// <summary>
	/// mapEndPos is the on-screen local position and mapRestPos the off-screen one; the slide moves
	/// between the two.
	/// </summary>
	private Vector3 mapEndPos;
	private Vector3 mapRestPos;
	public bool DoFade = true;
	public AudioClip ClickSound;
	public AudioClip SlideSound;
	
	// Use this for initialization
	void Start ()
		{
		// This overrides the inspector value, so the slide branches run unless another script sets
		// DoFade later.
		DoFade = false;
		enableQualedex(false);
			
		ftbObj = GameObject.Find("FTBObj");
		
		if(LevelLowerLeft == null)
			LevelLowerLeft = GameObject.Find("MapLowerLeftMarker");
		
		if(LevelUpperRight == null)
			LevelUpperRight = GameObject.Find("MapUpperRightMarker");
		
		LevelLowerLeft.renderer.enabled = false;
		LevelUpperRight.renderer.enabled = false;
		
		// With the defaults 964×486: mapRatio = 0.964, cameraRatio = 0.486 and orthoWidth ≈ 0.941.
		// When 0.964 × the map's z scale ≥ 0.486, DummyMap's x scale is multiplied by 0.941 and z
		// becomes 0.486/0.964 ≈ 0.504 of x, which keeps the map's height-to-width ratio.
		float mapRatio = MapWidth/1000f ;
		float cameraRatio = MapHeight/1000f ;
		float orthoWidth = MapWidth/1024f;
		float orthoHeight = MapHeight/768f;
		float newOrtho = 0;
		
		if(mapRatio*MapObject.transform.localScale.z >= cameraRatio)
			{
			newOrtho = cameraRatio/mapRatio;
			Vector3 newScale = DummyMap.transform.localScale;
			newScale.x *= orthoWidth;
			newScale.z = newOrtho * newScale.x;
			DummyMap.transform.localScale = newScale;
			}
		else
			{
			newOrtho = mapRatio/cameraRatio;
			Vector3 newScale = DummyMap.transform.localScale;
			newScale.z *= orthoHeight;
			newScale.x = newOrtho * newScale.z;
			DummyMap.transform.localScale = newScale;
			}
	
		qualedex = GameObject.FindGameObjectWithTag("qualedex");
		
		container.menuOpen = false;
		
		if(DoFade)
			{
			Color tempColor = MapObject.renderer.material.color;
			tempColor.a = 0;
			MapObject.renderer.material.color = tempColor;
			QualedexMapIcon.renderer.material.color = tempColor;
			}
		else
			{
			MapObject.renderer.enabled = false;
			mapEndPos = MapObject.transform.localPosition;
			// Moves the map up by half the screen height in screen space, then by half its world
			// height (z scale × 10), so it rests just above the view.
			Vector3 temp = Camera.main.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(MapObject.transform.position) + new Vector3(0,(Screen.height/2),0));
			temp.y += MapObject.transform.localScale.z*10/2;
			MapObject.transform.position = temp;
			mapRestPos = MapObject.transform.localPosition;
			}

		// World units on the map per unit of level space; for example, a DummyMap x scale of 0.5
		// gives 5 units, and markers 50 apart give 0.1. The markers must differ in both x and y.
		xScale = 
			(DummyMap.transform.localScale.x*10)
				/
			(Mathf.Abs((LevelLowerLeft.transform.position.x - LevelUpperRight.transform.position.x)));
		
		yScale = 
			(DummyMap.transform.localScale.z*10)
				/
			(Mathf.Abs((LevelLowerLeft.transform.position.y - LevelUpperRight.transform.position.y)));
		}
	
	// Update is called once per frame
	void Update ()
	{
		// The button is looked up by name each frame until it exists.
		if(MapButtonObj == null && GameObject.Find("HelpMapCornerIcon") != null)
			MapButtonObj = GameObject.Find("HelpMapCornerIcon");
		
		repositionQualedex();
		
		if(Input.GetMouseButtonDown(0))
			{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray,out hit))
				{
					if(hit.collider.gameObject == MapButtonObj)
					{
						if(!mapEnabled && !container.menuOpen)
						{
						audio.PlayOneShot(ClickSound, container.Buttons);
						audio.PlayOneShot(SlideSound, container.Buttons);
						enableMap(true);
						}
						else if(!fadeOut && mapEnabled)
						{
							// Both branches end with fadeOut set and the icon hidden; clearing
							// fadeIn reverses an opening that is still running.
							if(fadeIn)
							{
								fadeIn = false;
								fadeOut = true;
								enableQualedex(false);
							}
							else
							{
								fadeOut = true;
								enableQualedex(false);
							}	
							audio.PlayOneShot(SlideSound, container.Buttons);
						}
					}
					else
					{
						// Clicking anything else while open also closes the map; the slide sound
						// plays even when it is already closing.
						if(mapEnabled)
						{
							if(!fadeOut)
							{
								if(fadeIn)
								{
									fadeIn = false;
									fadeOut = true;
									enableQualedex(false);
								}
								else
								{
									fadeOut = true;
									enableQualedex(false);
								}
							}
							audio.PlayOneShot(SlideSound, container.Buttons);
						}	
					}
				}
			else
				{
					if(mapEnabled)
						{
						if(!fadeOut)
							{
							if(fadeIn)
								{
								fadeIn = false;
								fadeOut = true;
								enableQualedex(false);
								}
							else
								{
								fadeOut = true;
								enableQualedex(false);
								}
							}
						audio.PlayOneShot(SlideSound, container.Buttons);
						}
				}
			}
	
		if(DoFade)
			{
			// The map alpha rises fadeSpeed per second and the overlay ftbValue per second,
			// clamped, so with fadeSpeed 1 both reach their targets in about one second.
			if(fadeIn)
				{
				Color tempColor = MapObject.renderer.material.color;
				tempColor.a += Time.deltaTime * fadeSpeed;
				
				Color tempColor2 = ftbObj.renderer.material.color;
				tempColor2.a += (Time.deltaTime * fadeSpeed)*ftbValue;
		
		
				if(tempColor2.a > ftbValue)
					tempColor2.a = ftbValue;
				
				ftbObj.renderer.material.color = tempColor2;
			
				if(tempColor.a >= 1)
					{
					tempColor.a = 1;
					fadeIn = false;
					// The icon is shown only once the map is fully opaque.
					enableQualedex(true);
					}
				
				MapObject.renderer.material.color = tempColor;
				QualedexMapIcon.renderer.material.color = tempColor;
				}
			
			if(fadeOut)
				{
				Color tempColor = MapObject.renderer.material.color;
				tempColor.a -= Time.deltaTime * fadeSpeed;
				
				Color tempColor2 = ftbObj.renderer.material.color;
				tempColor2.a -= (Time.deltaTime * fadeSpeed)*ftbValue;
		
		
				if(tempColor2.a < 0)
					tempColor2.a = 0;
				
				ftbObj.renderer.material.color = tempColor2;
		
				
				if(tempColor.a <= 0)
					{
					tempColor.a = 0;
					fadeOut = false;
					// Hiding everything happens only when the fade-out completes, which also
					// clears menuOpen.
					enableMap(false);
					}
				MapObject.renderer.material.color = tempColor;
				QualedexMapIcon.renderer.material.color = tempColor;
				}
			}
		else
			{
			if(fadeIn)
				{
				Vector3 tempPos = MapObject.transform.localPosition;
				// The step is per frame, not per second: (fadeSpeed/4) × texture height/359. A
				// texture 718 pixels high moves 0.5 units each frame.
				float tempAmount = (fadeSpeed/4)*(MapObject.renderer.material.mainTexture.height/(float)359);
				tempPos.y -= tempAmount;
				
				if(tempPos.y <= mapEndPos.y)
					{
					tempAmount = Mathf.Abs(tempPos.y - mapEndPos.y);
					tempPos.y = mapEndPos.y;
					fadeIn = false;
					enableQualedex(true);
					}
				
				MapObject.transform.localPosition = tempPos;
				
						
				Color tempColor2 = ftbObj.renderer.material.color;
				// The overlay darkens three times faster here than in the fade branch: 2.1 per
				// second, reaching 0.7 in about a third of a second.
				tempColor2.a += (Time.deltaTime * fadeSpeed) * ftbValue*3;
		
		
				if(tempColor2.a > ftbValue)
					tempColor2.a = ftbValue;
				
				ftbObj.renderer.material.color = tempColor2;
					
				}
			
			if(fadeOut)
				{
				Vector3 tempPos = MapObject.transform.localPosition;
				float tempAmount = (fadeSpeed/4)*(MapObject.renderer.material.mainTexture.height/(float)359);
				tempPos.y += tempAmount;
				
				if(tempPos.y >= mapRestPos.y)
					{
					tempAmount = Mathf.Abs(tempPos.y-mapRestPos.y);
					tempPos.y = mapRestPos.y;
					fadeOut = false;
					// The slide-out ends by hiding the map and releasing menuOpen, the same as the
					// fade-out.
					enableMap(false);
					}
				
				MapObject.transform.localPosition = tempPos;
				
						
				Color tempColor2 = ftbObj.renderer.material.color;
				tempColor2.a -= (Time.deltaTime * fadeSpeed)*ftbValue*3;
		
		
				if(tempColor2.a < 0)
					tempColor2.a = 0;
				
				ftbObj.renderer.material.color = tempColor2;
					
				}
			}
		
		}
	
	/// <summary>
	/// Maps the tagged object's distance from the lower-left marker onto the map. The distance is
	/// scaled and then offset from DummyMap's lower-left corner, which is its centre minus half of
	/// scale × 10. For example, 20 units right at xScale 0.1 places the icon 2 units from the map's
	/// left edge. Abs mirrors positions left of or below the marker.
	/// </summary>
	void repositionQualedex()
		{
		
		xScale = 
			(DummyMap.transform.localScale.x*10)
				/
			(Mathf.Abs((LevelLowerLeft.transform.position.x - LevelUpperRight.transform.position.x)));
		
		yScale = 
			(DummyMap.transform.localScale.z*10)
				/
			(Mathf.Abs((LevelLowerLeft.transform.position.y - LevelUpperRight.transform.position.y)));

		Vector3 qualedexPos = qualedex.transform.position;
		qualedexPos.x = Mathf.Abs(qualedexPos.x-LevelLowerLeft.transform.position.x);
		qualedexPos.y = Mathf.Abs(qualedexPos.y - LevelLowerLeft.transform.position.y);
		
		Vector3 convertedSpace = qualedexPos;
		convertedSpace.x *= xScale;
		convertedSpace.y *= yScale;

		Vector3 mapPos = DummyMap.transform.position;
		convertedSpace.x += mapPos.x - (DummyMap.transform.localScale.x/2*10);
		convertedSpace.y += mapPos.y - (DummyMap.transform.localScale.z/2*10);

		Vector3 iconPos = QualedexMapIcon.transform.position;
		iconPos.x = convertedSpace.x;
		iconPos.y = convertedSpace.y + .05f;
		QualedexMapIcon.transform.position = iconPos;
		}
		

	
	/// <summary>
	/// Calls must alternate between true and false, because each call shifts the button 0.2 in
	/// local z and the other undoes it. Opening turns off the Fadetoblack component so this script
	/// drives the overlay's alpha; closing turns it back on.
	/// </summary>
	void enableMap(bool state)
		{
		if(state)
			{
			mapEnabled = true;
			repositionQualedex();
			container.menuOpen = true;
			fadeIn = true;
			
			MapObject.renderer.enabled = true;
			ftbObj.GetComponent<Fadetoblack>().enabled = false;
			ftbObj.renderer.enabled = true;
			MapButtonObj.transform.localPosition = new Vector3(MapButtonObj.transform.localPosition.x,MapButtonObj.transform.localPosition.y,MapButtonObj.transform.localPosition.z-.2f);
			}
		else
			{
			mapEnabled = false;
			container.menuOpen = false;
			MapObject.renderer.enabled = false;
			ftbObj.renderer.enabled = false;
			ftbObj.GetComponent<Fadetoblack>().enabled = true;
			MapButtonObj.transform.localPosition = new Vector3(MapButtonObj.transform.localPosition.x,MapButtonObj.transform.localPosition.y,MapButtonObj.transform.localPosition.z+.2f);
			}
		}
	
	void enableQualedex(bool state)
		{
		if(state)
			{
			QualedexMapIcon.renderer.enabled = true;
			
			}
		else
			{
			QualedexMapIcon.renderer.enabled = false;
			}
		}
	}//end of class
