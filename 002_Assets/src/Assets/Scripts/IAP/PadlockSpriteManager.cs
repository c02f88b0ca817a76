/*
 * Plays a one-shot padlock-opening animation from a horizontal strip of ten frames in the
 * PadlockOpen texture by moving the material's texture offset. Start shows the first frame,
 * PlayAnim sets play, and Update then advances one frame each 1/15 s until the last frame is
 * reached.
 */
using UnityEngine;

public class PadlockSpriteManager : MonoBehaviour
	{
	private int xCount = 10;
	
	public Texture2D PadlockOpen;
	
	private int FPS = 15;
	private float tileX=1;
	private float offsetX=0;
	
	private float curTime =0;
	
	public bool play = false;
	
	// Use this for initialization
	void Start ()
	{
		tileX = 1f/xCount;
		renderer.material.mainTexture = PadlockOpen;
		animate();
		setSprite();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(play)
		{
		curTime += Time.deltaTime;
		animate();
		setSprite();
		}
	}
	
	
	/// <summary>
	/// Advances at most one frame per call and keeps leftover time. With tileX = 0.1 the offset
	/// goes 0, 0.1 … 0.9; at 0.9 the test 0.1 + 0.9 &lt; 0.99 fails, so play stops on the tenth
	/// frame. The 0.99 factor keeps float error in the summed offsets from allowing a step to 1.0,
	/// which is past the strip.
	/// </summary>
	void animate()
		{
		if(curTime >= 1f/FPS)
			{
			curTime -= 1f/FPS;
			if(tileX+offsetX < xCount*tileX*.99)
				{
				offsetX += tileX;
				}
			else
				{
				play = false;
				}
			}
		}
		
	void setSprite()
		{
		renderer.material.mainTextureOffset = new Vector2(offsetX,0);
		renderer.material.mainTextureScale = new Vector2(tileX, 1);
		}
		
	public void PlayAnim()
		{
		play = true;
		} 
	}
