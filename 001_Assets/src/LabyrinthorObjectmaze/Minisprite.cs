/*
 * Each frame, scrolls a sprite-sheet texture offset while animate is true, with looping audio;
 * otherwise stops audio and shows the second animation's first tile.
 */
using UnityEngine;

[System.Serializable]
public class Minisprite : MonoBehaviour {
	public AnimationType[] ani;
	public Texture2D[] sprite;
	public float[] frames;
	public float[] playSpeed;
	public float offsetX;
	
	public float curTime;
	public bool animate;
	
	public AnimationType currentAnimation;
	
	public void Start () {
		animate = false;
		
		ani = new AnimationType[sprite.Length];
		for (int i=0; i<sprite.Length; i++) {
   			// frames and playSpeed must be at least as long as sprite, or this indexing throws.
   			ani[i] = new AnimationType(frames[i], playSpeed[i],sprite[i]);
		}
	
		if(ani.Length>0)
			currentAnimation = ani[0];
		offsetX = 0;
		curTime = 0;
	}
	
	public void Update () {
		play();
	}
	
	public void play()
	{
		if(animate)
		{
			if(!audio.isPlaying)
				audio.Play();
			if(curTime >= 1f/currentAnimation.fps)
			{
				// Subtracting the period keeps leftover time, so the frame rate holds despite
				// uneven deltas.
				curTime -= 1f/currentAnimation.fps;
				// With tileX 0.25 and xCount 4, offsets run 0, 0.25, 0.5, 0.75, then wrap to 0.
				if(currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX)
					offsetX+= currentAnimation.tileX;
				else
					offsetX = 0;
			}
			curTime += Time.deltaTime;
		}
		else
		{
			if((audio.isPlaying))
				audio.Stop();
			// Needs at least two animations.
			currentAnimation = ani[1];
			offsetX = 0;
			curTime = 0;
		}
		
		renderer.material.mainTexture = currentAnimation.tex;
		renderer.material.mainTextureOffset = new Vector2(offsetX,0);
		renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX,1);
	}
}
