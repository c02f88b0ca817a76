using UnityEngine;
// AnimationType is an smaller custom class that holds animation details


[System.Serializable]
public class AnimationType {
	/*	the number of sprites (sprite pictures) that make up the animation
	*	the tile size that the character should shift each 1/fps seconds
	* 	the animation frame rate in seconds
	*	the texture image that is applied to the 3d model */
	public float xCount;
	public float tileX;
	public float fps;
	public Texture2D tex;
	
	public AnimationType(float count, float framesPerSecond, Texture2D texture) {
		tex = texture;
		xCount = count;
		// Width of one frame as a fraction of the texture, e.g. 20 frames gives 0.05. A count of
		// zero makes this infinite.
		tileX = 1 / xCount;
		fps = framesPerSecond;
	}
	
}

[System.Serializable]
public class CharSprites : MonoBehaviour {
// This is a behaviour script responsible for animating the 2D and 2.5D character.
// Using a tileset map, the script determines the size of the sprite and moves the texture offset value 
// to show a specific range on the above tileset for certain time interval.

	// The character starts with an idle animation
	public bool animating = true;
	
	// Animation details, such as: width of each spritesheet in tileset, and spriteset index
	public float offsetX = 0;

	
	// Used for animation sync (e.g. like global timer)
	public float curTime = 0;
	
	// Keeps track of which state the game is on (IDLE, WALK, SPRINT, etc.)
	public CharStates prevState;
	
	// Allows the 2d_sheep to have the idle animation play both ways
	public bool idleDir = true;
	
	// holds the list of all available animations and textures (spritesheets)
	public Texture2D walk;
	public Texture2D crouch;
	public Texture2D ascend;
	public Texture2D descend;
	public Texture2D land;
	public Texture2D idling;
	public Texture2D climb;
	
	// prefab jump arrow
	public GameObject jumpArrowPrefab;
	public GameObject jumpArrow;
	
	public bool transitionScene = false; // "true" if last level

	// store a list of all stored animations
	public AnimationType walking;
	public AnimationType crouching;
	public AnimationType ascending;
	public AnimationType descending;
	public AnimationType landing;
	public AnimationType idle;
	public AnimationType climbing;
	
	// holds the current animation being animated upon
	public AnimationType currentAnimation;

	public void Start () {
		// Save the current configuration (x-coordinates, tileset row)
		// into the current animations array to store for later
		walking = new AnimationType(20, 30.0f, walk);
		crouching = new AnimationType(3, 20.0f, crouch);
		ascending = new AnimationType(4, 20.0f, ascend);
		descending = new AnimationType(3, 20.0f, descend);
		landing = new AnimationType(3, 20.0f, land);
		climbing = new AnimationType(12, 24.0f, climb);
		idle = new AnimationType(10, 15.0f, idling);
		
		// initialize starting animation, animate the idle, 
		// and keep track of the tileset offset (for texture offseting)
		currentAnimation = idle;
		// In the transition scene the scale is left as set on the object.
		if (!transitionScene) {
			Vector3 scale = transform.localScale;
			// Width-to-height ratio of one frame, so the quad keeps that frame's proportions. E.g.
			// a 2000x100 sheet with 20 frames gives (2000 / 20) / 100 = 1.0. The integer width is
			// divided by the float count, so the result is not truncated.
			scale.x = (currentAnimation.tex.width / currentAnimation.xCount) / currentAnimation.tex.height;
			transform.localScale = scale;
		}
		
		renderer.material.mainTexture = currentAnimation.tex;
		
		// Instantiate the jump arrow gameobject
		jumpArrow = Instantiate(jumpArrowPrefab) as GameObject;
		
		idleDir = true;
	}	
	
	public void Update () {
		// Check to see if the state changed, change animation to new state
		if(GetComponent<PlayerControl>().currentState != prevState) {
			changeState();
		}
		
		// Enable the jump arrow when the character is crouching
		if(GetComponent<PlayerControl>().currentState == CharStates.CROUCHING && prevState != CharStates.CROUCHING) {
			foreach(MeshRenderer r in jumpArrow.GetComponentsInChildren(typeof(MeshRenderer))) {
				r.renderer.enabled = true;
			}
		}
		
		// Disable the jump arrow when the character is NO longer crouching
		if(GetComponent<PlayerControl>().currentState != CharStates.CROUCHING && prevState == CharStates.CROUCHING) {
			foreach(MeshRenderer r in jumpArrow.GetComponentsInChildren(typeof(MeshRenderer))) {
				r.renderer.enabled = false;
			}
		}
		
		// Check if the game is currently in a walking state, animate accordingly
		if (GetComponent<PlayerControl>().currentState == CharStates.WALKING) {
			animateWalking();
		
		// Check if games is currently in a jump state (speed*1f for scripted animations)
		} else if (curTime >= (1f / (currentAnimation.fps))
			&& GetComponent<PlayerControl>().currentState != CharStates.IDLE) {
			animateOther();
		
		// default to idling
		} else if (curTime >= (1f / (currentAnimation.fps))
			&& GetComponent<PlayerControl>().currentState == CharStates.IDLE) {
			animateIdle();
		}
		
		// update the texture offset to produce the correct animation
		setSprite();
		
		// Timer for animation synchronization, set the starting point back to zero
		// and let the idle animation take over (if animatying is false)
		if (!animating) {
			// setSprite has already run with this frame's offset, so the reset only shows on the
			// next frame.
			offsetX = 0;
			curTime = 0;
		} else {
			curTime += Time.deltaTime;
		}
		
		// Log the previous state, which may be used to check if a state transition happened
		prevState = GetComponent<PlayerControl>().currentState;
		
		// if in a LANDING animation, play the landing animation, and then
		// return to an idling state
		if (GetComponent<PlayerControl>().currentState == CharStates.LANDING) {
			// Reached once offsetX is on the last frame, (xCount - 1) * tileX. Setting IDLE here
			// makes the next Update's changeState switch to the idle animation.
			if (currentAnimation.tileX + offsetX >= currentAnimation.xCount * currentAnimation.tileX) {
				GetComponent<PlayerControl>().currentState = CharStates.IDLE;
			}
		}
	}
	
	public void setSprite() {
		// If the character is facing right (looking right), then flip the character
		if (gameObject.GetComponent<PlayerControl>().lookRight) {
			renderer.material.mainTextureOffset = new Vector2 (offsetX, 0);
			renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX, 1);
		} else {
			// Starting at the frame's right edge with a negative scale mirrors the frame. E.g.
			// offsetX 0.10 and tileX 0.05 sample from 0.15 back to 0.10.
			renderer.material.mainTextureOffset = new Vector2 (offsetX + currentAnimation.tileX, 0);
			renderer.material.mainTextureScale = new Vector2(-currentAnimation.tileX, 1);
		}
	}
	
	// Handle walking animation
	public void animateWalking() {
		// If the game speed is normal, then let animation play normally
		if (curTime >= (1f / (currentAnimation.fps) * Mathf.Clamp(GetComponent<PlayerControl>().speedModifier,.7f,1.2f))) {
			// Start animation from the start once finished with this animation
			curTime -= (1f / ((currentAnimation.fps) * Mathf.Clamp(GetComponent<PlayerControl>().speedModifier,.7f,1.2f)));
		
			// If the texture offset is NOT on the last animation, then move the texture offset
			// to the next frame. Otherwise, start at the beginning of the frame
			if (currentAnimation.tileX + offsetX < currentAnimation.xCount * currentAnimation.tileX) {
				offsetX += currentAnimation.tileX;
			}else {
				offsetX = 0;
			}
		}
	}
	
	// Animate the idle state, since the idle animation seems strange when looped, this counts forwards
	// and backwards instead
	public void animateIdle() {
		// Subtracting one frame's time instead of zeroing keeps the leftover. E.g. at 15 fps with
		// curTime 0.08, 0.0133 carries into the next frame.
		curTime -= (1f / (currentAnimation.fps));

		// If the animation is counting up, and the end point has NOT been met, then continue
		// the animation. If the end point was met, then change the counting direction
		if (idleDir) {
			if (currentAnimation.tileX + offsetX < currentAnimation.xCount * currentAnimation.tileX) {
				offsetX += currentAnimation.tileX;
			}else {
				// At either end, one tick only flips direction, so the end frame is shown for two
				// ticks.
				idleDir = false;
			}
		// else if the animation is NOT counting up, continue backwards counting
		} else {
			if (!idleDir) {
				if(offsetX - currentAnimation.tileX >= 0) {
					offsetX -= currentAnimation.tileX;
				}else {
					idleDir = true;
				}
			}
		}
	}
	
	// Animate any other state, play that animation once
	public void animateOther() {
		curTime -= (1f / (currentAnimation.fps));
		
		// Stops on the last frame, so the animation plays once and holds. curTime is still drained
		// each tick.
		if (currentAnimation.tileX + offsetX < currentAnimation.xCount * currentAnimation.tileX) {
			offsetX += currentAnimation.tileX;
		}
	}
	
	// Change the current animation based on the current state of the game
	public void changeState () {
		// A state with no match here keeps the previous animation, but offsetX is still reset to 0
		// below.
		if (GetComponent<PlayerControl>().currentState == CharStates.IDLE) {
			currentAnimation = idle;
			idleDir = true;
		} 
		if (GetComponent<PlayerControl>().currentState == CharStates.WALKING) { 
			currentAnimation = walking;
		} 
		if (GetComponent<PlayerControl>().currentState == CharStates.CROUCHING) {
			currentAnimation = crouching;
		}
		if (GetComponent<PlayerControl>().currentState == CharStates.ASCENDING) {
			currentAnimation = ascending;
		}
		if (GetComponent<PlayerControl>().currentState == CharStates.DESCENDING) {
			currentAnimation = descending;
		}
		if (GetComponent<PlayerControl>().currentState == CharStates.LANDING) {
			currentAnimation = landing;
		}
		if (GetComponent<PlayerControl>().currentState == CharStates.HANGING) {
			currentAnimation = climbing;
		}
		
		renderer.material.mainTexture = currentAnimation.tex;
		
		if (!transitionScene) {
			Vector3 scale = transform.localScale;
			scale.x = (currentAnimation.tex.width / currentAnimation.xCount) / currentAnimation.tex.height;
			transform.localScale = scale;
		}
		
		// Every switch restarts the new sheet at its first frame, since offsets from the old sheet
		// don't fit the new tile width.
		offsetX = 0;
	}
	
}
