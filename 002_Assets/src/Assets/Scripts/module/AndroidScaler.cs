/*
 * Rescales this object once at Start to fit the screen size.
 */
using UnityEngine;

public class AndroidScaler : MonoBehaviour {

	public bool matchScreen;
	public bool scaleHeightAndWidth;
	
	private int height;
	private int width;
	private float ratio;
	
	public int currentWidth = 1024;
	public int currentHeight = 600;
	
	// Use this for initialization
	void Start () {
		height = Screen.height;
		width = Screen.width;
		ratio =  (float)width / height;
		
		float scaleY = transform.localScale.y;
		float scaleX = transform.localScale.x;
		
		if(matchScreen) {
			
			// Sets the x scale to the screen aspect ratio times the y scale; for example, 1280 by
			// 720 with y 1 gives x of about 1.78.
			scaleX = ratio * scaleY;
			transform.localScale = new Vector3(scaleX, scaleY, transform.localScale.z);
		}
		
		if(scaleHeightAndWidth) {
			// After any aspect match, both axes then scale by screen width over currentWidth, so
			// 2048/1024 doubles them.
			float widthFactor = (float)width/currentWidth;
			scaleX *= widthFactor;
			scaleY *= widthFactor;
			transform.localScale = new Vector3(scaleX, scaleY, transform.localScale.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
