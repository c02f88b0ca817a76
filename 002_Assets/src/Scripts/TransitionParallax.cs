/*
 * Moves this transform after the player with easing, keeps it inside fixed bounds and turns its
 * place within those bounds into 0-to-1 factors. Those factors slide the middle and back layers
 * against the main camera for parallax. Start fixes the spans and tints the sun and sky.
 */
using UnityEngine;

public class TransitionParallax : MonoBehaviour {
	
	public Transform player;
	public float camZ;
	public Transform middle;
	public Transform back;
	
	public float camPosMinX;
	public float camPosMaxX;
	public float camPosMinY;
	public float camPosMaxY;
	
	public float spanX;
	public float spanY;
	
	public float positionModX;
	public float positionModY;
	
	public float mgMinPosY;
	public float mgMaxPosY;
	
	public float bgMinPosY;
	public float bgMaxPosY;
	
	public float middleSize;
	public float backSize;
	
	public float middleDiff;
	public float backDiff;
	
	public bool paused = true;
	
	public GameObject sunObj;
	public GameObject skyObj;
	
	public Color sunColor;
	public Color skyColor;

	void Start () {
		
		if(sunObj != null){
			sunObj.renderer.material.color = sunColor;
		}
		if(skyObj != null){
			skyObj.renderer.material.color = skyColor;
		}
		// spanX and spanY are fixed here and serve as divisors every frame.
		paused = true;
		camZ = -9.0f;
		spanX = camPosMaxX - camPosMinX;
		spanY = camPosMaxY - camPosMinY;
		Vector3 temp = this.transform.position;
		temp.y = player.transform.position.y;
		temp.x = player.transform.position.x;
		this.transform.position = temp;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		// Each frame covers 20% of the remaining distance to a point 1 unit above the player, e.g.
		// 5 units away leaves 4. z is always camZ.
		transform.position = new Vector3(transform.position.x+(player.position.x-transform.position.x)*.2f, transform.position.y+(player.position.y+1-transform.position.y)*.2f, camZ);
	
			//stick to player if close, avoids weird parallaxing effect
		if((transform.position-player.transform.position).sqrMagnitude < 0.1){
			Vector3 temp = this.transform.position;
			temp.x = player.position.x;
			temp.y = player.position.y;
			this.transform.position = temp;
		}
		
		
		Vector3 temp2 = this.transform.position;
		if(transform.position.x < camPosMinX){
			temp2.x = camPosMinX;
		}
		
		if(transform.position.x > camPosMaxX){
			temp2.x = camPosMaxX;
		}
		
		if(transform.position.y < camPosMinY){
			temp2.y = camPosMinY;
		}
		
		if(transform.position.y > camPosMaxY){
			temp2.y = camPosMaxY;
		}
		
		this.transform.position = temp2;
		
		
		
		// 0 at the minimum bound and 1 at the maximum, e.g. min 0, max 20 and x 5 give 0.25.
		positionModX = (transform.position.x-camPosMinX)/spanX;
		positionModY = (transform.position.y-camPosMinY)/spanY;
		
		if(middle != null){
			positionMiddle();
		}
		
		if(back != null){
			positionBack();
		}
		
	}
	
	void positionMiddle(){
	
		float minX= 0, maxX = 0, minY = 0, maxY = 0, span = 0;
		
		// span is the layer width minus the main camera's visible width, minus 0.5. The layer runs
		// from camera x plus half span at factor 0 to minus half span at 1, so it moves against
		// the camera. y uses the mg offsets the same way.
		span = middle.localScale.x - Camera.main.orthographicSize * Camera.main.aspect*2 - 0.5f;
		
		minX = Camera.main.transform.position.x-span*.5f;
		maxX = Camera.main.transform.position.x+span*.5f;
		minY = Camera.main.transform.position.y + mgMinPosY;
		maxY = Camera.main.transform.position.y + mgMaxPosY;
		
		Vector3 temp = middle.transform.position;
		
		temp.x = Mathf.Lerp(maxX, minX, positionModX);
		temp.y = Mathf.Lerp(maxY, minY, positionModY);
		
		middle.transform.position = temp;
		
		
		
		
	}
	
	/// <summary>
	/// Same as positionMiddle for the back layer, with the bg y offsets.
	/// </summary>
	void positionBack(){
	
		float minX= 0, maxX = 0, minY = 0, maxY = 0, span = 0;
		span = back.localScale.x - Camera.main.orthographicSize * Camera.main.aspect*2 - 0.5f;
		
		minX = Camera.main.transform.position.x-span*.5f;
		maxX = Camera.main.transform.position.x+span*.5f;
		minY = Camera.main.transform.position.y + bgMinPosY;
		maxY = Camera.main.transform.position.y + bgMaxPosY;
		
		Vector3 temp = back.transform.position;
		
		temp.x = Mathf.Lerp(maxX, minX, positionModX);
		temp.y = Mathf.Lerp(maxY, minY, positionModY);
		
		back.transform.position = temp;
		
		
		
		
	}
	
}
