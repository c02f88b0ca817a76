/*
 * Start points the material at the strip texture, scaled to one tile's width at offset 0. While
 * animate is set, each Update runs play, which adds frame time and, once 1/fps has passed, moves
 * the offset to frame × tileX. After frame xCount-1, the next interval destroys the object.
 */
using UnityEngine;

// Plays a balloon's popping sprite sheet once when animate is set, then removes the balloon.
[System.Serializable]
public class Oneshotsprite : MonoBehaviour {
	public Texture2D sprite;
	public float frames;
	public float playSpeed;
	public float offsetX;
	public int frame;
	
	public float curTime;
	public bool animate;
	
	public AnimationType currentAnimation;
	
	public void Start () {
		currentAnimation = new AnimationType(frames, playSpeed, sprite);
		frame = 0;
		offsetX = 0;
		curTime = 0;
		renderer.material.mainTexture = currentAnimation.tex;
		renderer.material.mainTextureOffset = new Vector2(offsetX,0);
		renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX,1);
	}
	
	public void Update () {
		if(animate)
			play();
	}
	
	public void play()
	{
		if(curTime >= 1f/currentAnimation.fps)
		{
			curTime -= 1f/currentAnimation.fps;
			if(frame < currentAnimation.xCount-1)
				frame++;
			else
				Destroy(gameObject);
			offsetX = frame*currentAnimation.tileX;
		}
		curTime += Time.deltaTime;
		
		renderer.material.mainTextureOffset = new Vector2(offsetX,0);
	}
}
